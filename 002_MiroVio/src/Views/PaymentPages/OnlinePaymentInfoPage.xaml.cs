/*
 * Shows a policy id and premium in a popup page, and its continue handler closes the popups.
 */
using System;
using System.Collections.Generic;
using Rg.Plugins.Popup.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MiroVio.Views.PaymentPages
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class OnlinePaymentInfoPage
	{
		public OnlinePaymentInfoPage (int? polId, decimal? premium)
		{
			InitializeComponent ();

			BindingContext = new ViewModels.PaymentViewModel(this.Navigation, false);
			// A null premium or polId gives an empty label, because Nullable.ToString returns an
			// empty string.
			this.PremAmt.Text = premium.ToString();
			this.PolId.Text = polId.ToString();
			Utilities.Instance.iOSUIChange(true, new List<Frame>()
			{
				this.MainFrame,
				this.OkFrame
			}, null);
		}

		private async void Continue_OnTapped(object sender, EventArgs e)
		{
			// Pops every open popup on the stack, not only this page.
			await Navigation.PopAllPopupAsync();
		}
	}
}
