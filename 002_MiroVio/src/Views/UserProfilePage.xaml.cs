/*
 * Shows the user's profile as a form bound to a SignUpViewModel and pre-filled from LocalCache.
 * The constructor builds the controls, styles the form frame, loads birth-year choices, then
 * copies the cached values in.
 */
using MiroVio.ViewModels;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MiroVio.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class UserProfilePage : ContentPage
    {
        public UserProfilePage()
        {
            // Must run first, because it creates the named controls used below.
            InitializeComponent();
            BindingContext = new SignUpViewModel(Navigation);
            Utilities.Instance.iOSUIChange(true, new List<Frame>{FormFrame});
            Dob.YearItemsSource = Utilities.GetDobYears();
            FillForm();
        }

        private void FillForm()
        {
            FirstName.Text = LocalCache.Instance.FName;
            LastName.Text = LocalCache.Instance.LName;
            ContactNo.Text = LocalCache.Instance.UserTel;
            Email.Text = LocalCache.Instance.UserEmail;
            Address.Text = LocalCache.Instance.PAddress;
            Dob.SetDate(LocalCache.Instance.DOB);
            // Only an exact "M" selects the first item; any other value, including null, selects
            // the second.
            Gender.SelectedItem = LocalCache.Instance.Gender == "M" ?  Gender.Items[0] : Gender.Items[1];
            Gender.Title = LocalCache.Instance.Gender == "M" ? "Male" : "Female";
            Occupation.Text = LocalCache.Instance.Occupation;
        }
    }
}
