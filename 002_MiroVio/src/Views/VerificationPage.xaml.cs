/*
 * Shows the SMS verification step by binding a sign-in view model in "Verification" mode and
 * copying the credentials and uuid into page labels, presumably for its bindings to read.
 */
using MiroVio.ViewModels;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MiroVio.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class VerificationPage : ContentPage
	{
		public VerificationPage(string userName, string password, string accessToken, string phoneNumber, int? uuid)
		{
			InitializeComponent();
			BindingContext = new SignInViewModel(Navigation, "Verification");
			Message.Text = "A code has been sent via SMS to " + phoneNumber+". Please enter it below to continue";
			lUserName.Text = userName;
			lPassword.Text = password;
			lAccessToken.Text = accessToken;
			// A null uuid gives an empty label.
			luuid.Text = uuid.ToString();
		}

		void Resend_Clicked(System.Object sender, System.EventArgs e)
		{
			// This handler only clears the entered code.
			Code.Text = string.Empty;
		}
	}
}
