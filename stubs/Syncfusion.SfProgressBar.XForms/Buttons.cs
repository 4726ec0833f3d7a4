// Stand-in for Syncfusion.Buttons.XForms: the app imports Syncfusion.XForms.Buttons but uses
// nothing from it.
namespace Syncfusion.XForms.Buttons
{
    internal static class NamespaceMarker
    {
    }
}
