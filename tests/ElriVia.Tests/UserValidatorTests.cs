/*
 * Tests the sign-up validator one field at a time. Each case starts from a user that passes,
 * breaks one field, and expects only that property to be reported.
 */
using System.Linq;
using ElriVia.Models;
using Xunit;

namespace ElriVia.Tests
{
    public class UserValidatorTests
    {
        static UserInfo Valid() => new UserInfo
        {
            UserName = "reader01",
            Name = "Minh Anh",
            Password = "secret1",
            ConfirmPassword = "secret1",
            PhoneNumber = "0901234567",
            Email = "reader@example.com",
        };

        /// <summary>
        /// Distinct merges several rules failing on one property into a single name.
        /// </summary>
        static string[] Failing(UserInfo user) =>
            new UserValidator().Validate(user).Errors.Select(e => e.PropertyName).Distinct().ToArray();

        [Fact]
        public void SignUpRulesRejectEachBadFieldAndAcceptAGoodOne()
        {
            Assert.Empty(Failing(Valid()));

            // Five letters fail; the next two cases set the upper limit: 20 passes, 21 fails.
            var user = Valid(); user.UserName = "abcde";
            Assert.Equal(new[] { "UserName" }, Failing(user));
            user.UserName = new string('a', 21);
            Assert.Equal(new[] { "UserName" }, Failing(user));
            user.UserName = new string('a', 20);
            Assert.Empty(Failing(user));

            // Nine digits, one fewer than the valid number.
            user = Valid(); user.PhoneNumber = "090123456";
            Assert.Equal(new[] { "PhoneNumber" }, Failing(user));

            user = Valid(); user.Email = "reader.example.com";
            // Keeps the whole result so the message text can be checked; Assert.Single requires
            // exactly one error.
            var result = new UserValidator().Validate(user);
            Assert.Equal("Invalid Email.", Assert.Single(result.Errors).ErrorMessage);

            // Differs only in letter case, so the match must be case-sensitive.
            user = Valid(); user.ConfirmPassword = "Secret1";
            Assert.Equal(new[] { "ConfirmPassword" }, Failing(user));

            // Both fields get the same value, so only the length of "12345" fails, not the match.
            user = Valid(); user.Password = user.ConfirmPassword = "12345";
            Assert.Equal(new[] { "Password" }, Failing(user));

            user = Valid(); user.Name = "Anh";
            Assert.Equal(new[] { "Name" }, Failing(user));

            user = Valid(); user.Name = null;
            Assert.Equal(new[] { "Name" }, Failing(user));
        }
    }
}
