/*
 * Builds the feedback page, binds it to a feedback view model and, when a user is logged in,
 * prefills the contact and email fields from the local cache.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MiroVio.Views.ToolbarPages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FeedbackPage : ContentPage
    {
        public FeedbackPage()
        {
            InitializeComponent();
            BindingContext = new MiroVio.ViewModels.FeedbackViewModel(Navigation);

            // When no one is logged in, both fields are left as the XAML defines them.
            if (LocalCache.Instance.LoginStatus)
            {
                Contact.Text = LocalCache.Instance.UserTel;
                Email.Text = LocalCache.Instance.UserEmail;
            }

            Utilities.Instance.iOSUIChange(true, null, FormFrame);
        }
    }
}
