/*
 * A customer confirmation page that checks the entered email, phone, name and registration code
 * and sends them, with this device's id, platform and name, to a confirmation service. The reply
 * decides the outcome: a record already bound to this device is accepted directly, and an unbound
 * record is first bound through an update call. On success, the details are written to the
 * application's persisted properties and the menu page is pushed; every other outcome shows an
 * alert and leaves the page open.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Plugin.DeviceInfo;
using ElriVia.Models;
using ElriVia.ViewModels;

using ElriVia.Services;
using Newtonsoft.Json.Linq;

namespace ElriVia.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class UserConfirm : ContentPage
    {
        CreateDeviceTokenService deviceTokenService = new CreateDeviceTokenService();
        CreateDeviceRegisterService deviceRegisterService = new CreateDeviceRegisterService();
        GetUserConfirmationService userConfirmationService = new GetUserConfirmationService();
        /// <summary>
        /// The three strings prefill the email, phone and code boxes; the last argument only
        /// controls whether those boxes are shown.
        /// </summary>
        public UserConfirm(string _res, string _email, string _phone, int isenalbe)
        {

            InitializeComponent();
            Title = "Xác nhận khách hàng";

            txtEmail.Text = _email;
            txtPhoneNumber.Text = _phone;
     
            txtRegistrationCode.Text = _res;

            // Convert.ToBoolean treats any nonzero int as true, so 1 or -3 show the three boxes
            // and only 0 hides them.
            if (Convert.ToBoolean(isenalbe) == true)
            {
                txtPhoneNumber.IsVisible = true;
                 txtEmail.IsVisible = true;
                 txtRegistrationCode.IsVisible = true;
        }
            else
            {
                txtPhoneNumber.IsVisible = false;
                txtEmail.IsVisible = false;
                txtRegistrationCode.IsVisible = false;
            }


    }


        async void UserRegister_Clicked(object sender, EventArgs e)
        {
            // Only null fields reach the alert at the end; an empty string passes this check and
            // is judged by the length rules below, except the name, which has no further rule.
            if(txtPhoneNumber.Text != null &&  txtEmail.Text != null && txtName.Text != null && txtRegistrationCode.Text != null)
            {
                // Lengths are measured before trimming: a phone of "0912345678" (10 characters) or
                // 11 characters passes, and the code must be 1 to 6 characters; the email only
                // needs an "@".
                if(txtEmail.Text.Contains("@") == true && txtPhoneNumber.Text.Length > 9 && txtPhoneNumber.Text.Length < 12 && txtRegistrationCode.Text.Length > 0 && txtRegistrationCode.Text.Length < 7)
                {
                    // The lowercased email is both sent to the service and compared with the
                    // returned record, so mixed-case input is matched in lower case.
                    string Email = txtEmail.Text.ToLower();
                    string RegistrationCode = txtRegistrationCode.Text.Trim();
                    string PhoneNumber = txtPhoneNumber.Text.Trim();
                    string Name = txtName.Text.ToString();

                    // This id is the key that the returned record's DeviceKey must equal for the
                    // re-registration branch.
                    string DeviceKey = CrossDeviceInfo.Current.Id.ToString();
                    string OSName = CrossDeviceInfo.Current.Platform.ToString();
                    string DeviceName = CrossDeviceInfo.Current.DeviceName.ToString();

                    UpdateUserInformationService updateUserInformationService = new UpdateUserInformationService();
                    // Customer_ID must already be stored as a numeric string before this button is
                    // used, since int.Parse needs a number.
                    string CustomerID = Application.Current.Properties["Customer_ID"] as string;
                    int Customer_ID = int.Parse(CustomerID);
                    var items = await userConfirmationService.GetUserConfirmation(Customer_ID, PhoneNumber, Email, RegistrationCode, DeviceName, OSName, DeviceKey);



                    // Only the first returned record is examined. An empty result shows the alert.
                    if (items.Count > 0 && items[0].Deleted == false)
                    {
                        // đăng kí lại
                        if (items[0].Deleted == false && items[0].DeviceKey == DeviceKey && items[0].PhoneNumber == PhoneNumber && items[0].UserEmail == Email )
                        {
                            
                            // Re-registration of a record already bound to this device: nothing is
                            // sent to the server, and DeviceToken is not rewritten here.
                            Application.Current.Properties["IsRegister"] = "true";
                            Application.Current.Properties["Name_User"] = Name;
                            Application.Current.Properties["RegistrationCode"] = RegistrationCode;
                            Application.Current.Properties["OSName"] = OSName;
                            Application.Current.Properties["DeviceName"] = DeviceName;
                            Application.Current.Properties["UserEmail"] = Email;
                            Application.Current.Properties["PhoneNumber"] = PhoneNumber;
                            // Properties are saved before navigating so the registration survives
                            // an app restart.
                            await Application.Current.SavePropertiesAsync();
                            await Navigation.PushAsync(new MenuPage(new MenusGroupViewModel()));
                        }
                        else if (items[0].DeviceKey == null || items[0].DeviceKey == "") 
                        { 
                            
                          
                            // update registercode
                            var DeviceToken = CrossDeviceInfo.Current.Id + "-" + CustomerID;
                            // This branch is taken when the record has no device bound to it yet.
                            // The values are saved and the menu opens only once the server has
                            // bound the device.
                            if (!await updateUserInformationService.UpdateUserInformation(Customer_ID, Name, RegistrationCode, DeviceKey, DeviceToken, OSName, DeviceName))
                            {
                                // A failed update stores nothing and keeps the user on this page.
                                await DisplayAlert("Thông báo", "Mã Code đã được sử dụng hoặc các thông tin bạn nhập không đúng", "OK");
                                return;
                            }


                                            
                            Application.Current.Properties["RegistrationCode"] = RegistrationCode;

                            // The token is the device id joined to the customer id with a dash,
                            // for example device id "abc" and customer 42 give "abc-42".
                            Application.Current.Properties["DeviceToken"] = DeviceToken;
                            Application.Current.Properties["OSName"] = OSName;
                            Application.Current.Properties["DeviceName"] = DeviceName;
                            Application.Current.Properties["UserEmail"] = Email;
                            Application.Current.Properties["PhoneNumber"] = PhoneNumber;
                            Application.Current.Properties["Name_User"] = Name;
                            Application.Current.Properties["IsRegister"] = "true";
                            await Application.Current.SavePropertiesAsync();
                            await Navigation.PushAsync(new MenuPage(new MenusGroupViewModel()));
                        }
                        else
                        {
                            // Reached when the record is bound to a different device, or is bound
                            // to this one but its phone or email differs from the input.
                            await DisplayAlert("Thông báo", "Mã Code đã được sử dụng hoặc các thông tin bạn nhập không đúng", "OK");
                        }
                    }
                    else
                    {
                        await DisplayAlert("Thông báo", "Mã Code đã được sử dụng hoặc các thông tin bạn nhập không đúng", "OK");
                    }

                   

                }
                else
                {
                    await DisplayAlert("Thông báo", "Nhập không đúng. Yêu cầu nhập lại", "OK");
                }

            
            }
            else
            {
                await DisplayAlert("Thông báo", "Các trường không để trống. Yêu cầu nhập lại", "OK");
            }
           
        }

        void BackHome(object sender, EventArgs e)
        {
            // Opens the menu without registering; the push is not awaited, so the handler returns
            // at once.
            Navigation.PushAsync(new MenuPage(new MenusGroupViewModel()));
        }



    }
}
