/*
 * Hosts the travel insurance purchase form. Its binding context is a BuyTravelViewModel made in
 * the parameterless constructor. The other constructors chain to it and fill the view model's
 * TravelPremium from a ready premium, an existing policy or a saved quote. A picker handler shows
 * the chosen destination's CODE in a label.
 */
using System;
using System.Linq;
using MiroVio.Models;
using MiroVio.Models.Entities;
using MiroVio.Models.Lovs;
using MiroVio.Models.ProductModels;
using MiroVio.ViewModels;
using Syncfusion.XForms.Buttons;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MiroVio.Views.BuyPages
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class BuyTravelPage : ContentPage
	{
		public BuyTravelPage()
		{
			InitializeComponent();
			// The view model gets this page's Navigation, and each chained constructor casts
			// BindingContext back to BuyTravelViewModel.
			BindingContext = new BuyTravelViewModel(Navigation);
		}

		public BuyTravelPage(TravelPremium quote) : this()
		{
			((BuyTravelViewModel)BindingContext).TravelPremium = quote;
			// Resets the shared ContinueUnderwriting flag on the LocalCache singleton, but only on
			// this premium path.
			LocalCache.Instance.ContinueUnderwriting = false;
		}

		public BuyTravelPage(INS_POLICY_HEAD policy) : this()
		{
			// Only the first travel risk is read. With none, risk fields stay null and DOB falls
			// back to today. POL_ID is set only when PH_TXT_STATE is "P".
			var risk = policy.INS_TRAVEL_RISK?.FirstOrDefault();
			((BuyTravelViewModel)BindingContext).TravelPremium = new TravelPremium
			{
				POL_ID = policy.PH_TXT_STATE == "P" ? policy.PH_SYS_ID.ToString() : null,
				FULL_NAME = policy.PH_CUST_NAME,
				PHONE = policy.PH_CUST_PHONE,
				EMAIL = policy.PH_CUST_EMAIL,
				OCCUPATION = risk?.TR_OCCUPATION,
				DOB = risk?.TR_DOB ?? DateTime.Today,
				PASSPORT_NO = risk?.TR_PASSPORT_NO,
				ISSUING_COUNTRY = risk?.TR_ISSUING_COUNTRY,
				CITIZENSHIP = risk?.TR_CITIZENSHIP,
				BENEFICIARY = risk?.TR_BENEFICIARY,
				BENEFICIARY_CONTACT = risk?.TR_BENEFICIARY_CONTACT,
				BENEFICIARY_RELATION = risk?.TR_BENEFICIARY_RELATION,
				DESTINATION_TYPE = policy.PH_RSK_CODE,
				COUNTRY = risk?.TR_DESTINATION,
				DES_ADDRESS = risk?.TR_DES_ADDRESS,
				DEST_PHONE = risk?.TR_DES_PHONE,
				START_DATE = policy.PH_FROM_DATE ?? DateTime.Today,
				END_DATE = policy.PH_TO_DATE ?? DateTime.Today
			};
		}

		public BuyTravelPage(INS_QUOTE_HEADER quote) : this()
		{
			// Only the first travel quote is read. Missing quote dates default to today.
			var travel = quote.INS_TRAVEL_QUOTE?.FirstOrDefault();
			((BuyTravelViewModel)BindingContext).TravelPremium = new TravelPremium
			{
				QH_SYS_ID = quote.QH_SYS_ID,
				FULL_NAME = quote.QH_FULL_NAME,
				PHONE = quote.QH_CONTACT_NO,
				EMAIL = quote.QH_EMAIL,
				OCCUPATION = travel?.TQ_OCCUPATION,
				DESTINATION_TYPE = quote.QH_RSK_CODE,
				COUNTRY = travel?.TQ_DESTINATION,
				START_DATE = quote.QH_FROM_DATE ?? DateTime.Today,
				END_DATE = quote.QH_TO_DATE ?? DateTime.Today
			};
		}

		private void DestinationPicker_SelectedIndexChanged(object sender, EventArgs e)
		{
			// An index of -1 means nothing is selected, so the cast of SelectedItem to makelov is
			// skipped.
			if (DestinationPicker.SelectedIndex != -1)
			{
				DestinationLabel.Text = ((makelov)DestinationPicker.SelectedItem).CODE;
			}
		}
	}
}
