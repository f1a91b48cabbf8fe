using ElriVia.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElriVia.Views
{
    /// <summary>
    /// Sign-up form; UserRegistrationViewModel validates it and creates the account.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Register : ContentPage
    {
        public Register()
        {
            InitializeComponent();
            BindingContext = new UserRegistrationViewModel();
        }
    }
}
