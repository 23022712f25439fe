/*
 * Builds this page's visual tree from its XAML at runtime, then binds each named element from that
 * tree to the matching field of the page.
 */
namespace MiroVio.Views.iOSPages
{
	using Xamarin.Forms;
	using Xamarin.Forms.Xaml;
	using Xamarin.Forms.Internals;
	using Syncfusion.XForms.ComboBox;
	using Syncfusion.XForms.TabView;
	using Syncfusion.ListView.XForms;
	using Syncfusion.DataSource;
	using Syncfusion.DataSource.Extensions;

	public partial class iOSLandingPage : global::Xamarin.Forms.ContentPage
	{
		/// <summary>
		/// Must run before any code touches the fields set below, since they stay unassigned until
		/// it does.
		/// </summary>
		private void __InitComponentRuntime()
		{
			// Loading comes first because it is what registers the XAML element names in the
			// page's name scope that the lookups below search.
			global::Xamarin.Forms.Xaml.Extensions.LoadFromXaml(this, typeof(global::MiroVio.Views.iOSPages.iOSLandingPage));
			// Each lookup asks for a specific element type, so the type in the XAML for that name
			// has to match.
			More = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.ToolbarItem>(this, "More");
			MotorFrame = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Syncfusion.XForms.Border.SfBorder>(this, "MotorFrame");
			TravelFrame = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Syncfusion.XForms.Border.SfBorder>(this, "TravelFrame");
			PaFrame = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Syncfusion.XForms.Border.SfBorder>(this, "PaFrame");
			HomeFrame = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Syncfusion.XForms.Border.SfBorder>(this, "HomeFrame");
			// The carousel comes from the PanCardView library, unlike the Syncfusion borders and
			// buttons around it.
			Carousel = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::PanCardView.CoverFlowView>(this, "Carousel");
			BtnSignIn = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Syncfusion.XForms.Buttons.SfButton>(this, "BtnSignIn");
			BtnSignUp = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Syncfusion.XForms.Buttons.SfButton>(this, "BtnSignUp");
		}
	}
}
