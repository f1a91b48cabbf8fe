/*
 * Runs the sign-in screen. Three buttons open the register, password-recovery and menu pages, and
 * the login button sends the typed credentials to a login service and then decides whether this
 * device may go on. After a successful login, the customer id and a logged-in flag are written to
 * Application.Current.Properties; every later step reads and writes that shared dictionary. When
 * no IsRegister key exists, or it holds "false", the registration-check service returns the
 * customer's codes. An entry with no user name leads to the confirmation page; a named entry is
 * checked against this device through the confirmation service, and on a match its details are
 * stored and the menu opens. When IsRegister holds "true", the stored details are reused and only
 * the confirmation call is repeated.
 */
using System;
using Plugin.DeviceInfo;
using ElriVia.Services;
using ElriVia.ViewModels;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElriVia.Views
{
    public partial class LoginPage : ContentPage
    {
        public LoginPage()
        {
            // Builds the controls declared in the XAML partial, including txtusername and txtpass,
            // which the login handler reads.
            InitializeComponent();
            Title = "Đăng Nhập Tài Khoản";
        }

        /// <summary>
        /// Each tap creates and pushes a new registration page, so repeated taps stack several
        /// instances on top of the login page.
        /// </summary>
        async void ButtonRegister_Clicked(object sender, EventArgs e)
        {
            Register registerPage = new Register();
            await Navigation.PushAsync(registerPage);
        }

        /// <summary>
        /// Opens password recovery on top of the login page, which stays on the navigation stack
        /// beneath it.
        /// </summary>
        async void ForgetPass_click(object sender, EventArgs e)
        {
            ForgetPassPage forgetPassPage = new ForgetPassPage();
            await Navigation.PushAsync(forgetPassPage);
        }

        async void BackHome_Clicked(object sender, EventArgs e)
        {
            // Pushes rather than pops, so the login page stays under a new menu page built with a
            // fresh MenusGroupViewModel.
            await Navigation.PushAsync(new MenuPage(new MenusGroupViewModel()));
        }

        /// <summary>
        /// The handler is async void, so an exception from the services, the integer parses or the
        /// list indexing below surfaces on the UI thread rather than to a caller. Each path ends in
        /// one navigation or one alert.
        /// </summary>
        async void ButtonLogin_Clicked(object sender, EventArgs e)
        {
            UserLoginService userLoginService = new UserLoginService();
            // Only null is rejected here. An empty or all-blank entry passes and, after Trim, is
            // sent as an empty string.
            if (txtusername.Text != null && txtpass.Text != null)
            {
                // Both values are trimmed and lower-cased before sending, so the service also
                // receives the password in lower case. When IsRegister is "true", the lower-cased
                // user name is later stored under UserName.
                string UserName = txtusername.Text.Trim().ToLower();
                string _passWord = txtpass.Text.Trim().ToLower();
                // The reply is a raw string that still carries its JSON quotes.
                string _result = await userLoginService.UserLogIn(UserName, _passWord);
                // The comparison with a quoted false is exact and case-sensitive. Any other reply,
                // including error text, is treated as a successful login.
                if (_result != "\"false\"")
                {
                    // Drops the first and last characters, so a reply of "57" in quotes gives 57.
                    // A reply shorter than two characters makes Substring throw.
                    string Customer_id = _result.Substring(1, _result.Length - 2);
                    // The id is stored as a string, and every later step parses it back to an int.
                    // A non-numeric reply therefore throws at the first parse.
                    Xamarin.Forms.Application.Current.Properties["Customer_ID"] = Customer_id.ToString();
                    Xamarin.Forms.Application.Current.Properties["IsLogged"] = "true";
                    // Persists the login before any registration check runs, so it is saved even
                    // if a later step throws.
                    await Xamarin.Forms.Application.Current.SavePropertiesAsync();
                    // A missing IsRegister key marks the first check on this device. Once it holds
                    // "true" or "false", later logins take the else branch further down.
                    if (!Xamarin.Forms.Application.Current.Properties.ContainsKey("IsRegister"))
                    {
                        GetCheckRegisterService get_regis = new GetCheckRegisterService();
                        var lst_res = new Models.RegisterModel();
                        // Parses the id just stored. The returned model drives everything that
                        // follows: IsCustomer, CountCode, the _UsI entries and IsEnable.
                        lst_res = await get_regis.GetItemsAsync(System.Convert.ToInt32(Xamarin.Forms.Application.Current.Properties["Customer_ID"].ToString()));
                        // Not a customer at all, so self-registration opens and no code is
                        // examined.
                        if (!lst_res.IsCustomer)
                        {
                            await Navigation.PushAsync(new UserRegister());
                        }
                        else
                        {
                            // With several codes, each one is tried in order. The loop indexes
                            // _UsI up to CountCode, so it relies on _UsI holding at least that
                            // many entries.
                            if(lst_res.CountCode > 1)
                            {
                                for(int i = 0; i < lst_res.CountCode; i++)
                                {
                                    // An entry with an empty UserName is a code not yet bound to a
                                    // user. The first such entry stops the loop and opens the
                                    // confirmation page with its code, email, phone and the
                                    // model's IsEnable, even if earlier entries already failed
                                    // confirmation.
                                    if(lst_res._UsI[i].UserName == "")
                                    {
                                        var _Res = lst_res._UsI[i].RegistrationCode;
                                        var _email = lst_res._UsI[i].UEmail.ToString();
                                        var _Phone = lst_res._UsI[i].PhoneNumber.ToString();
                                        await Navigation.PushAsync(new UserConfirm(_Res, _email, _Phone, lst_res.IsEnable));
                                        break;
                                    }else
                                    {
                                        var _Res = lst_res._UsI[i].RegistrationCode;
                                        var _email = lst_res._UsI[i].UEmail;
                                        var _Phone = lst_res._UsI[i].PhoneNumber;
                                        // Device details are read fresh for each named entry, and
                                        // every such entry costs one confirmation call.
                                        var OSName = CrossDeviceInfo.Current.Platform.ToString();
                                        var DeviceName = CrossDeviceInfo.Current.DeviceName.ToString();
                                        var DeviceKey = CrossDeviceInfo.Current.Id;
                                        int Customer_ID = Int32.Parse(Xamarin.Forms.Application.Current.Properties["Customer_ID"] as string);
                                        GetUserConfirmationService getUserConfirmationService = new GetUserConfirmationService();
                                        // Only the first record of the reply is checked, so the
                                        // reply must hold at least one. All four conditions must
                                        // hold: not deleted, and the same device key, phone and
                                        // email as were sent.
                                        var list_User = await getUserConfirmationService.GetUserConfirmation(Customer_ID, _Phone, _email, _Res, DeviceName, OSName, DeviceKey);
                                        if (list_User[0].Deleted == false && list_User[0].DeviceKey == DeviceKey && list_User[0].PhoneNumber == _Phone && list_User[0].UserEmail == _email)
                                        {
                                            // On a match, the code and device details are stored
                                            // and IsRegister becomes "true". The next login then
                                            // skips the registration check and reuses these
                                            // values.
                                            Xamarin.Forms.Application.Current.Properties["Name_User"] = lst_res._UsI[i].UserName;
                                            Xamarin.Forms.Application.Current.Properties["RegistrationCode"] = _Res;
                                            Xamarin.Forms.Application.Current.Properties["OSName"] = OSName;
                                            Xamarin.Forms.Application.Current.Properties["DeviceName"] = DeviceName;
                                            Xamarin.Forms.Application.Current.Properties["UserEmail"] = _email;
                                            Xamarin.Forms.Application.Current.Properties["PhoneNumber"] = _Phone;
                                            Xamarin.Forms.Application.Current.Properties["IsRegister"] = "true";
                                            await Xamarin.Forms.Application.Current.SavePropertiesAsync();
                                            await Navigation.PushAsync(new MenuPage(new MenusGroupViewModel()));
                                            break;
                                        }
                                        else
                                        {
                                            // A failed entry does not stop the loop; the alert
                                            // appears only when the last index fails. Example:
                                            // with CountCode 3, if entries 0, 1 and 2 all fail,
                                            // one alert appears at i 2. If entry 2 instead had an
                                            // empty name, the confirmation page would open with no
                                            // alert.
                                            if (i == lst_res.CountCode - 1)
                                            {
                                                await DisplayAlert("Thông báo", "Thiết bị trên chưa được đăng kí. Bạn hãy liên hệ với bên quản trị", "OK");
                                                // Set without SavePropertiesAsync. The key now
                                                // exists, so the next login takes the else branch
                                                // and, since the value is "false", repeats the full
                                                // registration check.
                                                Xamarin.Forms.Application.Current.Properties["IsRegister"] = "false";
                                            }
                                        }
                                    }
                                }
                            }else
                            {
                                // A CountCode of 0 or 1 lands here. An empty _UsI means the
                                // customer has no code yet, so self-registration opens.
                                if(lst_res._UsI.Count == 0)
                                {
                                    await Navigation.PushAsync(new UserRegister());
                                    // Resolved through DependencyService, so each platform project
                                    // must register a Toast implementation or Get returns null.
                                    // The toast is shown after the new page is pushed.
                                    DependencyService.Get<Toast>().Show("Liên hệ người quản trị để cấp mã Code");
                                }else
                                {
                                    // With a single code, the rule is the same as in the loop: no
                                    // user name means confirmation is still pending.
                                    if(lst_res._UsI[0].UserName == "")
                                    {
                                        var _Res = lst_res._UsI[0].RegistrationCode;
                                        var _email = lst_res._UsI[0].UEmail;
                                        var _Phone = lst_res._UsI[0].PhoneNumber;
                                        await Navigation.PushAsync(new UserConfirm(_Res, _email, _Phone, lst_res.IsEnable));
                                    }else
                                    {
                                        var _Res = lst_res._UsI[0].RegistrationCode;
                                        var _email = lst_res._UsI[0].UEmail;
                                        var _Phone = lst_res._UsI[0].PhoneNumber;
                                        // Nothing has stored these on a first check, so they are
                                        // read from the device, as with several codes.
                                        var OSName = CrossDeviceInfo.Current.Platform.ToString();
                                        var DeviceName = CrossDeviceInfo.Current.DeviceName.ToString();
                                        var DeviceKey = CrossDeviceInfo.Current.Id;
                                        int Customer_ID = Int32.Parse(Xamarin.Forms.Application.Current.Properties["Customer_ID"] as string);
                                        GetUserConfirmationService getUserConfirmationService = new GetUserConfirmationService();
                                        var list_User = await getUserConfirmationService.GetUserConfirmation(Customer_ID, _Phone, _email, _Res, DeviceName, OSName, DeviceKey);
                                        if (list_User[0].Deleted == false && list_User[0].DeviceKey == DeviceKey && list_User[0].PhoneNumber == _Phone && list_User[0].UserEmail == _email)
                                        {
                                            // Same stored values as in the several-code path, with
                                            // IsRegister written first. The order of these writes
                                            // does not matter, because they are saved together
                                            // below.
                                            Xamarin.Forms.Application.Current.Properties["IsRegister"] = "true";
                                            Xamarin.Forms.Application.Current.Properties["Name_User"] = lst_res._UsI[0].UserName;
                                            Xamarin.Forms.Application.Current.Properties["RegistrationCode"] = _Res;
                                            Xamarin.Forms.Application.Current.Properties["OSName"] = OSName;
                                            Xamarin.Forms.Application.Current.Properties["DeviceName"] = DeviceName;
                                            Xamarin.Forms.Application.Current.Properties["UserEmail"] = _email;
                                            Xamarin.Forms.Application.Current.Properties["PhoneNumber"] = _Phone;
                                            await Xamarin.Forms.Application.Current.SavePropertiesAsync();
                                            await Navigation.PushAsync(new MenuPage(new MenusGroupViewModel()));
                                        }
                                        else
                                        {
                                            // With only one code, a failed match alerts at once,
                                            // and IsRegister is again left unsaved as "false".
                                            await DisplayAlert("Thông báo", "Thiết bị trên chưa được đăng kí. Bạn hãy liên hệ với bên quản trị", "OK");
                                            Xamarin.Forms.Application.Current.Properties["IsRegister"] = "false";
                                        }
                                    }
                                    
                                }
                            }
                               
                        }
                    }
                    else
                    {
                        // Convert.ToBoolean reads the stored string. "true" continues here;
                        // "false", or a null from a non-string value, falls through to the full
                        // re-check.
                        if (Convert.ToBoolean(Xamarin.Forms.Application.Current.Properties["IsRegister"] as string))
                        {
                            // Stores the typed, lower-cased name under UserName, which is a
                            // different key from the server-provided Name_User.
                            Xamarin.Forms.Application.Current.Properties["UserName"] = UserName.ToString();
                            // Reuses the code, OS, device name, email and phone saved by an
                            // earlier match.
                            var _Res = Xamarin.Forms.Application.Current.Properties["RegistrationCode"] as string;
                            var OSName = Xamarin.Forms.Application.Current.Properties["OSName"] as string;
                            var DeviceName = Xamarin.Forms.Application.Current.Properties["DeviceName"] as string;
                            var _email = Xamarin.Forms.Application.Current.Properties["UserEmail"] as string;
                            var _Phone = Xamarin.Forms.Application.Current.Properties["PhoneNumber"] as string;
                            // Only DeviceKey is read fresh, so a changed device identifier fails
                            // the check below even if nothing else changed.
                            var DeviceKey = CrossDeviceInfo.Current.Id;
                            int Customer_ID = Int32.Parse(Xamarin.Forms.Application.Current.Properties["Customer_ID"] as string);
                            GetUserConfirmationService getUserConfirmationService = new GetUserConfirmationService();
                            var list_User = await getUserConfirmationService.GetUserConfirmation(Customer_ID, _Phone, _email, _Res, DeviceName, OSName, DeviceKey);
                            // The same four-way test as the first-time path, run against the
                            // stored values.
                            if (list_User[0].Deleted == false && list_User[0].DeviceKey == DeviceKey && list_User[0].PhoneNumber == _Phone && list_User[0].UserEmail == _email)
                            {
                                await Navigation.PushAsync(new MenuPage(new MenusGroupViewModel()));
                            }
                            else
                            {
                                // On a mismatch, self-registration opens and IsRegister turns
                                // "false" without a save, so the next login runs the full check
                                // again.
                                await Navigation.PushAsync(new UserRegister());
                                Xamarin.Forms.Application.Current.Properties["IsRegister"] = "false";
                            }
                        }
                        else
                        {
                            // Repeats the first-time check for a device whose last check failed.
                            // The model is fetched again rather than reused.
                            GetCheckRegisterService get_regis = new GetCheckRegisterService();
                            var lst_res = new Models.RegisterModel();
                            lst_res = await get_regis.GetItemsAsync(System.Convert.ToInt32(Xamarin.Forms.Application.Current.Properties["Customer_ID"].ToString()));
                            if (!lst_res.IsCustomer)
                            {
                                await Navigation.PushAsync(new UserRegister());
                            }
                            else
                            {
                                if(lst_res.CountCode > 1)
                                {
                                    for (int i = 0; i < lst_res.CountCode; i++)
                                    {
                                        if (lst_res._UsI[i].UserName == "")
                                        {
                                            var _Res = lst_res._UsI[i].RegistrationCode;
                                            var _email = lst_res._UsI[i].UEmail.ToString();
                                            var _Phone = lst_res._UsI[i].PhoneNumber.ToString();
                                            await Navigation.PushAsync(new UserConfirm(_Res, _email, _Phone, lst_res.IsEnable));
                                            break;
                                        }
                                        else
                                        {
                                            // In this branch the names are swapped: _Phone holds
                                            // the registration code and _Res holds the phone
                                            // number.
                                            var _Phone = lst_res._UsI[i].RegistrationCode;
                                            var _email = lst_res._UsI[i].UEmail;
                                            var _Res = lst_res._UsI[i].PhoneNumber;
                                            var OSName = CrossDeviceInfo.Current.Platform.ToString();
                                            var DeviceName = CrossDeviceInfo.Current.DeviceName.ToString();
                                            var DeviceKey = CrossDeviceInfo.Current.Id;
                                            int Customer_ID = Int32.Parse(Xamarin.Forms.Application.Current.Properties["Customer_ID"] as string);
                                            GetUserConfirmationService getUserConfirmationService = new GetUserConfirmationService();
                                            // Passing _Res then _Phone sends phone then code by
                                            // value, the same order as the first-time call, so the
                                            // service receives identical data.
                                            var list_User = await getUserConfirmationService.GetUserConfirmation(Customer_ID, _Res, _email, _Phone, DeviceName, OSName, DeviceKey);
                                            // PhoneNumber is compared with _Res, which holds the
                                            // phone in this branch.
                                            if (list_User[0].Deleted == false && list_User[0].DeviceKey == DeviceKey && list_User[0].PhoneNumber == _Res && list_User[0].UserEmail == _email)
                                            {
                                                Xamarin.Forms.Application.Current.Properties["Name_User"] = lst_res._UsI[i].UserName;
                                                // Stored under the same keys as the first-time path:
                                                // RegistrationCode gets the code held in _Phone, and
                                                // PhoneNumber gets the phone held in _Res.
                                                Xamarin.Forms.Application.Current.Properties["RegistrationCode"] = _Phone;
                                                Xamarin.Forms.Application.Current.Properties["OSName"] = OSName;
                                                Xamarin.Forms.Application.Current.Properties["DeviceName"] = DeviceName;
                                                Xamarin.Forms.Application.Current.Properties["UserEmail"] = _email;
                                                Xamarin.Forms.Application.Current.Properties["PhoneNumber"] = _Res;
                                                Xamarin.Forms.Application.Current.Properties["IsRegister"] = "true";
                                                await Xamarin.Forms.Application.Current.SavePropertiesAsync();
                                                await Navigation.PushAsync(new MenuPage(new MenusGroupViewModel()));
                                                break;
                                            }
                                            else
                                            {
                                                // As in the first loop, the alert waits for the last
                                                // index, and a later entry with an empty name still
                                                // opens the confirmation page.
                                                if (i == lst_res.CountCode - 1)
                                                {
                                                    await DisplayAlert("Thông báo", "Thiết bị trên chưa được đăng kí. Bạn hãy liên hệ với bên quản trị", "OK");
                                                    Xamarin.Forms.Application.Current.Properties["IsRegister"] = "false";
                                                }
                                            }
                                        }
                                    }
                                }else
                                {
                                    // An empty _UsI again means no code has been issued, so
                                    // self-registration opens and a toast follows.
                                    if (lst_res._UsI.Count == 0)
                                    {
                                        await Navigation.PushAsync(new UserRegister());
                                        DependencyService.Get<Toast>().Show("Liên hệ người quản trị để cấp mã Code");
                                    }
                                    else
                                    {
                                        if (lst_res._UsI[0].UserName == "")
                                        {
                                            var _Res = lst_res._UsI[0].RegistrationCode;
                                            var _email = lst_res._UsI[0].UEmail;
                                            var _Phone = lst_res._UsI[0].PhoneNumber;
                                            await Navigation.PushAsync(new UserConfirm(_Res, _email, _Phone, lst_res.IsEnable));
                                        }
                                        else
                                        {
                                            // The same swap as in the loop: _Phone is the
                                            // registration code and _Res is the phone.
                                            var _Phone = lst_res._UsI[0].RegistrationCode;
                                            var _email = lst_res._UsI[0].UEmail;
                                            var _Res = lst_res._UsI[0].PhoneNumber;
                                            var OSName = CrossDeviceInfo.Current.Platform.ToString();
                                            var DeviceName = CrossDeviceInfo.Current.DeviceName.ToString();
                                            var DeviceKey = CrossDeviceInfo.Current.Id;
                                            int Customer_ID = Int32.Parse(Xamarin.Forms.Application.Current.Properties["Customer_ID"] as string);
                                            GetUserConfirmationService getUserConfirmationService = new GetUserConfirmationService();
                                            var list_User = await getUserConfirmationService.GetUserConfirmation(Customer_ID, _Res, _email, _Phone, DeviceName, OSName, DeviceKey);
                                            // The result matches the first-time single-code check,
                                            // because the swapped names are also swapped in the
                                            // call and in the comparison.
                                            if (list_User[0].Deleted == false && list_User[0].DeviceKey == DeviceKey && list_User[0].PhoneNumber == _Res && list_User[0].UserEmail == _email)
                                            {
                                                Xamarin.Forms.Application.Current.Properties["IsRegister"] = "true";
                                                Xamarin.Forms.Application.Current.Properties["Name_User"] = lst_res._UsI[0].UserName;
                                                Xamarin.Forms.Application.Current.Properties["RegistrationCode"] = _Phone;
                                                Xamarin.Forms.Application.Current.Properties["OSName"] = OSName;
                                                Xamarin.Forms.Application.Current.Properties["DeviceName"] = DeviceName;
                                                Xamarin.Forms.Application.Current.Properties["UserEmail"] = _email;
                                                Xamarin.Forms.Application.Current.Properties["PhoneNumber"] = _Res;
                                                await Xamarin.Forms.Application.Current.SavePropertiesAsync();
                                                await Navigation.PushAsync(new MenuPage(new MenusGroupViewModel()));
                                            }
                                            else
                                            {
                                                // The device is rejected at once, and IsRegister
                                                // stays "false" for the next attempt.
                                                await DisplayAlert("Thông báo", "Thiết bị trên chưa được đăng kí. Bạn hãy liên hệ với bên quản trị", "OK");
                                                Xamarin.Forms.Application.Current.Properties["IsRegister"] = "false";
                                            }
                                        }
                                    }
                                }
                               
                            }
                        }
                    }

                }
                else
                {
                    // Shown only for the exact quoted false reply from the login service.
                    await DisplayAlert("Thông báo", "Thông tin bạn nhập không chính xác", "OK");
                }

            }
            else
            {
                // Reached when either entry's Text is null, for example when a field has never
                // been typed into.
                await DisplayAlert("Thông báo", "Tài khoản hoặc mật khẩu không được để trống", "OK");
            }
        }
    }
}
