using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MiroVio.Views.TabPages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProductsPage : ContentView
    {
        public ProductsPage()
        {
            InitializeComponent();
        }
    }
}
