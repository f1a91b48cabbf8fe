/*
 * Registers a new account from form fields bound to the UserName, Name, Password, ConfirmPassword,
 * PhoneNumber and Email properties. RegisterCommand runs RegisterValidation, which validates the
 * fields and checks that the user name is free. It then draws a customer id and a six-digit
 * registration code and calls six create services in sequence. When every call succeeds, it saves
 * the session values in Application.Current.Properties, shows the code to the user and opens the
 * menu page. Each property setter goes through SetProperty, which raises PropertyChanged only on a
 * real change.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Input;
using FluentValidation;
using ElriVia.Models;
using ElriVia.Services;
using ElriVia.Views;
using Xamarin.Essentials;
using Xamarin.Forms;
using Plugin.DeviceInfo;
using Plugin.Settings;
using Plugin.Settings.Abstractions;
using System.Threading.Tasks;
using Task = System.Threading.Tasks.Task;

namespace ElriVia.ViewModels
{
    public class UserRegistrationViewModel : INotifyPropertyChanged
    {
        
        /// <summary>
        /// Set to a UserValidator in the constructor. RegisterValidation shows only the first error
        /// the validator reports.
        /// </summary>
        private readonly IValidator<UserInfo> _validator;
        public ICommand RegisterCommand { get; set; }

        /// <summary>
        /// Each view model creates its own instances of these services; RegisterValidation awaits
        /// them one after another.
        /// </summary>
        private UserChannelService _dataService = new UserChannelService();
        private CreateUserInformationRegisterService userInformationRegisterService = new CreateUserInformationRegisterService();
        private CreateUserRegisterService userRegisterService = new CreateUserRegisterService();
        private CreateDeviceTokenService deviceTokenService = new CreateDeviceTokenService();
        private CreateDeviceRegisterService deviceRegisterService = new CreateDeviceRegisterService();
        private CreateRegisterCodeService registerCodeService = new CreateRegisterCodeService();
        private GetUserNameService userNameService = new GetUserNameService();
       

        public UserRegistrationViewModel()
        {
            _validator = new UserValidator();
            // Command runs RegisterValidation without awaiting it, so the press returns at once
            // while registration continues in the background.
            RegisterCommand = new Command(RegisterValidation);
        }

        private async void RegisterValidation()
        {
            // A snapshot of the bound fields, built so the validator can check them as one
            // UserInfo.
            var values = new UserInfo { UserName = UserName, Password = Password, ConfirmPassword = ConfirmPassword, PhoneNumber = PhoneNumber, Email = Email,Name = Name };
            // Validate against our rules
            // Get results from valiation check
            var result = _validator.Validate(values);
            if (result.IsValid)
            {
                var User_Name = _userName;
                // The email is lower-cased before it is sent and stored. UserName keeps its
                // original case.
                var UserEmail = _email.ToLower();
                var test_Username = await userNameService.GetUserName(User_Name);
                // Registration goes ahead only when the service returns the exact string "false".
                // Any other answer is reported as the account already existing.
                if (test_Username == "false")
                {
                    var rd = new Random();
                    // Next excludes its upper bound, so Customer_ID falls in 500001..598999.
                    int create_1 = rd.Next(1, 99000);
                    int Customer_ID = 500000 + create_1;
                    // An id that already belongs to a customer is drawn again.
                    while ((await new GetCheckRegisterService().GetItemsAsync(Customer_ID)).IsCustomer)
                        Customer_ID = 500000 + rd.Next(1, 99000);
                    int Service_ID = 806;
                    int create;
                    using (var rng = RandomNumberGenerator.Create())
                    {
                        var bytes = new byte[4];
                        rng.GetBytes(bytes);
                        // The remainder is 0..99898, so create is 1..99899. For example, a value
                        // of 200000 gives 200000 % 99899 = 202, so create = 203.
                        create = (int)(BitConverter.ToUInt32(bytes, 0) % 99899) + 1;
                    }
                    // Adding 100000 always gives a six-digit code in 100001..199899; the example
                    // above yields "100203".
                    string RegistrationCode = (100000 + create).ToString();
                    bool isValid;
                    // The invariant culture with hh and tt gives month/day/year and a 12-hour
                    // clock with an AM/PM marker, whatever the device culture. EndDate is ten days
                    // later.
                    string StartDate = DateTime.Now.ToString("MM/dd/yyyy hh:mm:ss tt", CultureInfo.InvariantCulture);
                    string EndDate = DateTime.Now.AddDays(10).ToString("MM/dd/yyyy hh:mm:ss tt", CultureInfo.InvariantCulture);
                    string DateCreated = DateTime.Now.ToString("MM/dd/yyyy hh:mm:ss tt", CultureInfo.InvariantCulture);
                    string DeviceKey = CrossDeviceInfo.Current.Id;
                    string DeviceName = CrossDeviceInfo.Current.Model;
                    string OSName = CrossDeviceInfo.Current.Platform.ToString();
                    // The device id and customer id are joined by a hyphen. The same string is
                    // sent to the token service and stored as DeviceToken.
                    string token = CrossDeviceInfo.Current.Id.ToString() + "-" + Customer_ID.ToString();
                    bool SendEmail = false;
                    bool IsTTK = true;
                    // The platform name prefixes the user name to form the customer name sent to
                    // the user service.
                    var Customer_Name = OSName + "_" + UserName;
                    // The six service calls run strictly in order, each one awaited before the
                    // next starts.
                    var channelCreated = await _dataService.CreateUserChannel(Customer_ID, Service_ID, StartDate, EndDate);
                    var informationCreated = await userInformationRegisterService.CreateUserInformationRegister(Customer_ID, UserName, PhoneNumber, UserEmail, RegistrationCode, SendEmail, IsTTK);
                    var userCreated = await userRegisterService.CreateUserRegister(Customer_ID, Customer_Name, UserName, Password, StartDate, EndDate, DateCreated);
                    var tokenCreated = await deviceTokenService.CreateDeviceToken(Customer_ID, OSName, token);
                    var deviceCreated = await deviceRegisterService.CreateDeviceRegister(Customer_ID, DeviceName, DeviceKey);
                    isValid = await registerCodeService.CreateRegisterCode(RegistrationCode, Customer_ID);
                    // Success needs all six results to be true. Otherwise nothing is written to
                    // Properties and the user is asked to create the account again.
                    if (channelCreated && informationCreated != false && userCreated != false && tokenCreated != false && deviceCreated != false && isValid != false)
                    {
                        // These values are stored as strings. SearchNewsViewModel reads "IsLogged"
                        // through Convert.ToBoolean, so "true" makes it load menu.json.
                        Application.Current.Properties["IsLogged"] = "true";
                        Application.Current.Properties["IsRegister"] = "true";
                        Application.Current.Properties["Name_User"] = UserName.ToString();
                        Application.Current.Properties["Customer_ID"] = Customer_ID.ToString();
                        Application.Current.Properties["UserName"] = UserName.ToString();
                        Application.Current.Properties["RegistrationCode"] = RegistrationCode.ToString();
                        Application.Current.Properties["DeviceToken"] = token.ToString();
                        Application.Current.Properties["OSName"] = OSName;
                        Application.Current.Properties["DeviceName"] = DeviceName.ToString();
                        Application.Current.Properties["UserEmail"] = UserEmail.ToString();
                        Application.Current.Properties["PhoneNumber"] = PhoneNumber.ToString();
                        // Writes the properties dictionary to storage so the session survives an
                        // app restart.
                        await Application.Current.SavePropertiesAsync();
                        await Task.Delay(1000);
                        await Application.Current.MainPage.DisplayAlert("Thông báo", "Mã code: " + RegistrationCode + ".Bạn có thể đăng nhập để đổi lại mật khẩu", "OK");
                        // DisplayAlert is awaited, so this six-second pause starts only after the
                        // user dismisses the code alert. The menu page is pushed after the pause.
                        await Task.Delay(6000);
                        await Application.Current.MainPage.Navigation.PushAsync(new MenuPage(new MenusGroupViewModel()));
                    }
                    else
                    {
                        await Application.Current.MainPage.DisplayAlert("Thông báo", "Tài khoản chưa được tạo. Yêu cầu tạo lại", "Ok");
                    }
                }
                else
                {
                    await Application.Current.MainPage.DisplayAlert("Thông báo", "Tài khoản trên đã tồn tại trong hệ thống. Yêu cầu tạo lại", "Ok");

                }
            }
            else
            {
                // Only the first validation failure is shown, even when several rules fail.
                await Application.Current.MainPage.DisplayAlert("Thông báo", result.Errors[0].ErrorMessage, "Ok");
            }
        }


        private string _userName;
        public string UserName
        {
            get => _userName;
            set => this.SetProperty(ref _userName, value);
        }

        private string _Name;
        public string Name
        {
            get => _Name;
            set => this.SetProperty(ref _Name, value);
        }


        private string _password;
        public string Password
        {
            get => _password;
            set => this.SetProperty(ref _password, value);
        }

        private string _confirmPassword;
        public string ConfirmPassword
        {
            get => _confirmPassword;
            set => this.SetProperty(ref _confirmPassword, value);
        }

        private string _phoneNumber;
        public string PhoneNumber
        {
            get => _phoneNumber;
            set => this.SetProperty(ref _phoneNumber, value);
        }

        private string _email;
        public string Email
        {
            get => _email;
            set => this.SetProperty(ref _email, value);
        }

        /// <summary>
        /// Returns false and skips notification when the new value equals the current one under
        /// EqualityComparer&lt;T&gt;.Default. Otherwise it stores the value, runs onChanged, and
        /// then raises PropertyChanged with the caller's property name.
        /// </summary>
        protected bool SetProperty<T>(
            ref T backingStore, T value,
            [System.Runtime.CompilerServices.CallerMemberName]string propertyName = "",
            Action onChanged = null)
        {
            if (EqualityComparer<T>.Default.Equals(backingStore, value))
                return false;

            backingStore = value;
            onChanged?.Invoke();
            OnPropertyChanged(propertyName);
            return true;
        }

        #region INotifyPropertyChanged
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = "")
        {
            // Copying the handler to a local means an unsubscribe between the null check and the
            // call cannot leave it null.
            var changed = PropertyChanged;
            if (changed == null)
                return;

            changed.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }
        #endregion
    }
}
