/*
 * Shows one claim in a popup. The constructor builds the layout, then fills it from the claim and
 * shows either the document list or the no-documents message. The close image pops the popup, and
 * a tapped document opens its path in a browser tab.
 */
using System;
using System.Linq;
using MiroVio.Models.Entities;
using Rg.Plugins.Popup.Services;
using Syncfusion.ListView.XForms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MiroVio.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ClaimsDetailsPage
    {
        private Frame MainFrame;
        private Label Name;
        private Label Date;
        private Label RegNo;
        private StackLayout RegNoStack;
        private Label Product;
        private Label Narration;
        private Label Status;
        private Frame DetailsFrame;
        private SfListView DocsList;
        private Label NoDocs;

        /// <summary>
        /// InitializeComponent has to run first, because it creates every label, row and list that
        /// the lines below assign.
        /// </summary>
        public ClaimsDetailsPage(CLAIMS claim)
        {
            InitializeComponent();
            Name.Text = claim.PERSON_NAME;
            Date.Text = claim.FormattedDate;
            RegNo.Text = claim.VEH_REG_NO;
            // The registration row is hidden when the claim has no vehicle registration number,
            // whether it is null or an empty string.
            RegNoStack.IsVisible = !string.IsNullOrEmpty(claim.VEH_REG_NO);
            Product.Text = claim.PRODUCT_NAME;
            Narration.Text = claim.CLM_DESC;
            Status.Text = claim.PROC_STATUS;
            // A null document collection counts as empty, so NoDocs shows in place of the list.
            var hasDocs = claim.INS_CLAIM_DOCS != null && claim.INS_CLAIM_DOCS.Any();
            DocsList.ItemsSource = claim.INS_CLAIM_DOCS;
            DocsList.IsVisible = hasDocs;
            NoDocs.IsVisible = !hasDocs;
        }

        private async void Close_OnTapped(object sender, EventArgs e)
        {
            await PopupNavigation.Instance.PopAsync();
        }

        private void DocsList_ItemTapped(object sender, Syncfusion.ListView.XForms.ItemTappedEventArgs e)
        {
            // Only INS_CLAIM_DOCS items are opened, and any other item data is ignored.
            if (e.ItemData is INS_CLAIM_DOCS doc)
            {
                Utilities.Instance.OpenCustomBrowserTab(doc.ICD_PATH);
            }
        }
    }

    internal class DocsListTemplateLoader
    {
        public object LoadDataTemplate()
        {
            var name = new Label { FontAttributes = FontAttributes.Bold, TextColor = Color.FromHex("#333") };
            name.SetBinding(Label.TextProperty, "ICD_FILE_NAME");
            return new ViewCell { View = new Frame { HasShadow = false, BackgroundColor = Color.White, Margin = new Thickness(0, 0, 0, 5), Content = name } };
        }
    }
}
