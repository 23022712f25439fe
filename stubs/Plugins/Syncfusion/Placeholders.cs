// Stand-ins for Syncfusion namespaces the app imports but uses nothing from (Syncfusion.XForms.ComboBox from
// Syncfusion.SfComboBox.XForms, Syncfusion.DataSource and Syncfusion.DataSource.Extensions from
// Syncfusion.DataSource.Portable): one internal type each, so that the `using` lines compile.
namespace Syncfusion.XForms.ComboBox
{
    internal static class ComboBoxNamespace
    {
    }
}

namespace Syncfusion.DataSource
{
    internal static class DataSourceNamespace
    {
    }
}

namespace Syncfusion.DataSource.Extensions
{
    internal static class DataSourceExtensionsNamespace
    {
    }
}
