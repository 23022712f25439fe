/*
 * Loads this page's XAML, binds it to a new assistance view model holding the page's Navigation,
 * then passes the form frame to a shared utility.
 */
using System.Collections.Generic;
using MiroVio.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MiroVio.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class VehicleAssistancePage : ContentPage
    {
        public VehicleAssistancePage()
        {
            InitializeComponent();
            BindingContext = new VehicleAssistanceViewModel { Navigation = Navigation };
            Utilities.Instance.iOSUIChange(true, new List<Frame> { FormFrame }, null);
        }
    }
}
