/*
 * Defines the user and device fields sent to the server, plus a FluentValidation validator for
 * registration input. UpdateUserInformationService fills only the customer ID, username,
 * registration code and device fields.
 */
using FluentValidation;
using System;

namespace ElriVia.Models
{
    class UserInfo
    {
        public string UserName { get; set; }
        public string PhoneNumber { get; set; }
        public string Email { get; set; }
        public string Password { get; set; }
        public string ConfirmPassword { get; set; }
        public string Name { get; set; }
        public int Customer_ID { get; set; }
        public string RegistrationCode { get; set; }
        public bool SendEmail { get; set; }
        public bool IsTTK { get; set; }
        public string UserEmail { get; set; }
        public string StartDate { get; set; }
        public string EndDate { get; set; }
        public string DateCreated { get; set; }
        public string OSName { get; set; }
        public string token { get; set; }
        public string DeviceName { get; set; }
        public String DeviceToken { get; set; }
        public String DeviceKey { get; set; }
        public string Customer_Name { get; set; }
        public int UserId { get; set; }
        public bool Deleted { get; set; }

    }
    class UserValidator : AbstractValidator<UserInfo>
    {
        public UserValidator()
        {
            // The length bounds are inclusive, and the length rule lets null pass, so a null
            // username reports only the NotNull failure.
            RuleFor(x => x.UserName).NotNull().Length(6, 20);
            // Only a minimum is set, so any ten or more characters pass, digits or not.
            RuleFor(x => x.PhoneNumber).NotNull().MinimumLength(10);
            // WithMessage replaces only the EmailAddress message; the NotNull failure keeps its
            // default text.
            RuleFor(x => x.Email).NotNull().EmailAddress().WithMessage("Invalid Email.");
            RuleFor(x => x.Password).NotNull().Length(6, 20);
            RuleFor(x => x.ConfirmPassword).NotNull().Equal(x => x.Password);
            RuleFor(x => x.Name).NotNull().Length(4, 20);
        }
    }

}
