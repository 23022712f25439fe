using MiroVio.Controls;
using MiroVio.Controls.Connect;
using MiroVio.Controls.InputFields;
using MiroVio.Helpers;
using MiroVio.Models;
using MiroVio.Models.GRC;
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
		}
	}
}
