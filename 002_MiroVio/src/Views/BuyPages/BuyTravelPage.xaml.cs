using MiroVio.Models;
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
