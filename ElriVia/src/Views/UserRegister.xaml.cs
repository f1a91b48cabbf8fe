/*
 * Registers this device for a customer. The click handler checks the four entry fields locally,
 * then asks the confirmation service for the user record that matches the stored customer id, the
 * entered phone, email and code, and the device details. If that record already holds this device
 * key and the same phone and email, the details are saved to the application properties and the
 * menu opens. If the record has no device key yet, the update service must accept the binding
 * before the same saving and navigation happen. The other outcomes show an alert and leave the
 * page open.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ElriVia.Services;
using ElriVia.Models;

namespace ElriVia.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class UserRegister : ContentPage
    {
        private CreateDeviceTokenService deviceTokenService = new CreateDeviceTokenService();
        private CreateDeviceRegisterService deviceRegisterService = new CreateDeviceRegisterService();
        private GetUserConfirmationService userConfirmationService = new GetUserConfirmationService();
        public UserRegister()
        {
            InitializeComponent();
            Title = "Nhập thông tin khách hàng";
        }
        async void UserRegister_Clicked(object sender, EventArgs e)
        {
            // Only null is rejected here. An empty name gets through, while an empty phone, email
            // or code fails the length and '@' checks below.
            if(txtPhoneNumber.Text!=null && txtEmail.Text != null && txtName.Text != null && txtRegistrationCode.Text != null)
            {
                // Lengths are measured before trimming. The phone needs 10 or 11 characters, so
                // "0912345678" passes. The code needs 1 to 6 characters, and the email only needs
                // an '@'.
                if(txtEmail.Text.Contains("@") && txtPhoneNumber.Text.Length > 9 && txtPhoneNumber.Text.Length < 12 && txtRegistrationCode.Text.Length > 0 && txtRegistrationCode.Text.Length < 7)
                {
                    // The email is lowercased but not trimmed, and this exact text is later
                    // compared with the server's UserEmail.
                    string Email = txtEmail.Text.ToLower();
                    string RegistrationCode = txtRegistrationCode.Text.Trim();
                    string PhoneNumber = txtPhoneNumber.Text.Trim();
                    string Name = txtName.Text.ToString();
                    // The device id is sent to the confirmation service and is also compared with
                    // the DeviceKey on the returned record.
                    string DeviceKey = Plugin.DeviceInfo.CrossDeviceInfo.Current.Id.ToString();
                    string OSName = Plugin.DeviceInfo.CrossDeviceInfo.Current.Platform.ToString();
                    string DeviceName = Plugin.DeviceInfo.CrossDeviceInfo.Current.DeviceName.ToString();
                    UpdateUserInformationService updateUserInformationService = new UpdateUserInformationService();
                    // "Customer_ID" must already be in the properties as a numeric string, or the
                    // lookup or Int32.Parse throws.
                    var CustomerID = Application.Current.Properties["Customer_ID"] as string;
                    int Customer_ID = Int32.Parse(CustomerID);
                    List<UserInfo> lst = await userConfirmationService.GetUserConfirmation(Customer_ID,PhoneNumber,Email,RegistrationCode,DeviceName,OSName,DeviceKey);
                    // Only the first returned record is read. An empty list shows the alert.
                    if(lst.Count > 0 && !lst[0].Deleted)
                    {
                        // The record matches this device only when the device key, phone and email
                        // are all exactly equal.
                        if(!lst[0].Deleted && lst[0].DeviceKey==DeviceKey && lst[0].PhoneNumber==PhoneNumber && lst[0].UserEmail==Email)
                        {
                            Application.Current.Properties["IsRegister"] = "true";
                            Application.Current.Properties["Name_User"] = Name;
                            Application.Current.Properties["RegistrationCode"] = RegistrationCode;
                            Application.Current.Properties["OSName"] = OSName;
                            Application.Current.Properties["DeviceName"] = DeviceName;
                            Application.Current.Properties["UserEmail"] = Email;
                            Application.Current.Properties["PhoneNumber"] = PhoneNumber;
                            // Persisting the properties lets later launches see IsRegister as
                            // "true".
                            await Application.Current.SavePropertiesAsync();
                            await Navigation.PushAsync(new MenuPage(new ViewModels.MenusGroupViewModel()));
                        }
                        else if (lst[0].DeviceKey == null || lst[0].DeviceKey == "")
                        {
                            // This builds the device token from the device id and the customer id,
                            // for example "abc" and "42" give "abc-42". It is stored as
                            // DeviceToken only in this branch.
                            string key = Plugin.DeviceInfo.CrossDeviceInfo.Current.Id.ToString() + "-" + CustomerID.ToString();
                            // The details are saved and the menu opens only once the server has
                            // bound the device.
                            if (!await updateUserInformationService.UpdateUserInformation(Customer_ID, Name, RegistrationCode, DeviceKey, key, OSName, DeviceName))
                            {
                                // Returning here means no property is written.
                                await DisplayAlert("Thông báo", "Mã Code đã được sử dụng hoặc các thông tin bạn nhập không đúng", "OK");
                                return;
                            }
                            Application.Current.Properties["RegistrationCode"] = RegistrationCode;
                            Application.Current.Properties["DeviceToken"] = key;
                            Application.Current.Properties["OSName"] = OSName;
                            Application.Current.Properties["DeviceName"] = DeviceName;
                            Application.Current.Properties["UserEmail"] = Email;
                            Application.Current.Properties["PhoneNumber"] = PhoneNumber;
                            Application.Current.Properties["Name_User"] = Name;
                            Application.Current.Properties["IsRegister"] = "true";
                            await Application.Current.SavePropertiesAsync();
                            await Navigation.PushAsync(new MenuPage(new ViewModels.MenusGroupViewModel()));
                        }
                        else
                        {
                            // The record is bound to a different device key, or its phone or email
                            // differs from the entered values.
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
        private void BackHome(object sender,EventArgs e)
        {
            // Opens the menu without registering, and the push is not awaited.
            Navigation.PushAsync(new MenuPage(new ViewModels.MenusGroupViewModel()));
        }
    }
}
