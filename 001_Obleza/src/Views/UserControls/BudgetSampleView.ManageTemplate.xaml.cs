/*
 * Builds the visual tree for one budget item row and returns its root grid. LoadDataTemplate first
 * creates every element, trigger, setter and markup extension and records each one's XAML line and
 * column. It then names three layouts in a fresh NameScope, sets properties, bindings and styles,
 * and nests the elements from the inside out until the outer grid holds everything. Resource keys,
 * theme-dependent values and image extensions are resolved through ProvideMarkupValue, which
 * builds a service provider from an explicit chain of parent objects, the parentValues field, the
 * name scope and the XML prefixes. The row is a four-column grid: an unsynced marker strip, the
 * category icon and name, the amount and frequency, and edit and delete image buttons whose
 * visibility follows IsWindows on an ancestor BudgetsViewModel. Warning 1591, about missing XML
 * documentation on visible members, is turned off for the file.
 */
#pragma warning disable 1591

namespace Obleza.Views.UserControls {
    public partial class BudgetSampleView : global::Xamarin.Forms.ContentView {
        
        private sealed partial class ManageBudgetItemTemplate {
            /// <summary>
            /// Each call returns a new tree, so every row rendered from the template gets its own
            /// elements, bindings and name scope. Work runs in three phases: construct every
            /// object, register names, then configure and nest. No element is attached to its
            /// parent until its own values are set. For that reason resource lookups further down
            /// receive the parent chain as explicit arguments rather than following Parent links
            /// that do not exist yet. This first extension later resolves the outer frame's style.
            /// </summary>
            internal object LoadDataTemplate() {global::Xamarin.Forms.Xaml.StaticResourceExtension __MarkupExtension_StaticResourceExtension_11 = new global::Xamarin.Forms.Xaml.StaticResourceExtension();
#line hidden
#line 66 "Views\UserControls\BudgetSampleView.xaml"
// RegisterSourceInfo ties an object to the relative XAML path, qualified by assembly, and to a
// line and column, so diagnostic tools can map a live element back to its markup. It does not
// change how the element behaves. Several objects can share one position when they come from the
// same markup line, as the theme extension pieces and the box view below do.
global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(__MarkupExtension_StaticResourceExtension_11, new global::System.Uri("Views\\UserControls\\BudgetSampleView.xaml;assembly=Obleza", global::System.UriKind.Relative), 66, 48);
#line default
// This and the next StaticResource extension hold the dark and light sync colors. They feed the
// theme binding created next rather than any element directly.
global::Xamarin.Forms.Xaml.StaticResourceExtension __MarkupExtension_StaticResourceExtension_13 = new global::Xamarin.Forms.Xaml.StaticResourceExtension();
#line 68 "Views\UserControls\BudgetSampleView.xaml"
global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(__MarkupExtension_StaticResourceExtension_13, new global::System.Uri("Views\\UserControls\\BudgetSampleView.xaml;assembly=Obleza", global::System.UriKind.Relative), 68, 74);
#line default
global::Xamarin.Forms.Xaml.StaticResourceExtension __MarkupExtension_StaticResourceExtension_15 = new global::Xamarin.Forms.Xaml.StaticResourceExtension();
#line 68 "Views\UserControls\BudgetSampleView.xaml"
global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(__MarkupExtension_StaticResourceExtension_15, new global::System.Uri("Views\\UserControls\\BudgetSampleView.xaml;assembly=Obleza", global::System.UriKind.Relative), 68, 74);
#line default
// Picks between its Dark and Light values by the current app theme. It ends up as a binding on the
// box view's background, so the strip's color follows theme changes without the row being rebuilt.
global::Xamarin.Forms.Xaml.AppThemeBindingExtension __MarkupExtension_AppThemeBindingExtension_17 = new global::Xamarin.Forms.Xaml.AppThemeBindingExtension();
#line 68 "Views\UserControls\BudgetSampleView.xaml"
global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(__MarkupExtension_AppThemeBindingExtension_17, new global::System.Uri("Views\\UserControls\\BudgetSampleView.xaml;assembly=Obleza", global::System.UriKind.Relative), 68, 74);
#line default
// Source of the data trigger's binding; its path is set to the item's sync flag during
// configuration.
global::Xamarin.Forms.Xaml.BindingExtension __MarkupExtension_BindingExtension_20 = new global::Xamarin.Forms.Xaml.BindingExtension();
#line 70 "Views\UserControls\BudgetSampleView.xaml"
global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(__MarkupExtension_BindingExtension_20, new global::System.Uri("Views\\UserControls\\BudgetSampleView.xaml;assembly=Obleza", global::System.UriKind.Relative), 70, 91);
#line default
// This setter and the data trigger below form the only rule that can make the marker strip
// visible.
global::Xamarin.Forms.Setter set_Setter_24 = new global::Xamarin.Forms.Setter();
#line 71 "Views\UserControls\BudgetSampleView.xaml"
global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(set_Setter_24, new global::System.Uri("Views\\UserControls\\BudgetSampleView.xaml;assembly=Obleza", global::System.UriKind.Relative), 71, 62);
#line default
// Typed for BoxView, which matches the only element it is added to; attaching it to another kind
// of element would be rejected.
global::Xamarin.Forms.DataTrigger __DataTrigger_23 = new global::Xamarin.Forms.DataTrigger(typeof(global::Xamarin.Forms.BoxView));
#line 70 "Views\UserControls\BudgetSampleView.xaml"
global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(__DataTrigger_23, new global::System.Uri("Views\\UserControls\\BudgetSampleView.xaml;assembly=Obleza", global::System.UriKind.Relative), 70, 58);
#line default
// Column 0 marker strip. It starts hidden and is shown only while the trigger is active.
global::Xamarin.Forms.BoxView __BoxView_19 = new global::Xamarin.Forms.BoxView();
#line 68 "Views\UserControls\BudgetSampleView.xaml"
global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(__BoxView_19, new global::System.Uri("Views\\UserControls\\BudgetSampleView.xaml;assembly=Obleza", global::System.UriKind.Relative), 68, 50);
#line default
global::Xamarin.Forms.Xaml.BindingExtension __MarkupExtension_BindingExtension_26 = new global::Xamarin.Forms.Xaml.BindingExtension();
#line 79 "Views\UserControls\BudgetSampleView.xaml"
global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(__MarkupExtension_BindingExtension_26, new global::System.Uri("Views\\UserControls\\BudgetSampleView.xaml;assembly=Obleza", global::System.UriKind.Relative), 79, 75);
#line default
// Category icon, drawn by the FFImageLoading SVG cached image control and bound to the item's
// CategoryImage.
global::FFImageLoading.Svg.Forms.SvgCachedImage __SvgCachedImage_25 = new global::FFImageLoading.Svg.Forms.SvgCachedImage();
#line 79 "Views\UserControls\BudgetSampleView.xaml"
global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(__SvgCachedImage_25, new global::System.Uri("Views\\UserControls\\BudgetSampleView.xaml;assembly=Obleza", global::System.UriKind.Relative), 79, 54);
#line default
global::Xamarin.Forms.Xaml.BindingExtension __MarkupExtension_BindingExtension_29 = new global::Xamarin.Forms.Xaml.BindingExtension();
#line 82 "Views\UserControls\BudgetSampleView.xaml"
global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(__MarkupExtension_BindingExtension_29, new global::System.Uri("Views\\UserControls\\BudgetSampleView.xaml;assembly=Obleza", global::System.UriKind.Relative), 82, 91);
#line default
global::Xamarin.Forms.Xaml.StaticResourceExtension __MarkupExtension_StaticResourceExtension_30 = new global::Xamarin.Forms.Xaml.StaticResourceExtension();
#line 83 "Views\UserControls\BudgetSampleView.xaml"
global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(__MarkupExtension_StaticResourceExtension_30, new global::System.Uri("Views\\UserControls\\BudgetSampleView.xaml;assembly=Obleza", global::System.UriKind.Relative), 83, 48);
#line default
// Category name label. It and its two enclosing stack layouts are the three elements registered by
// name below.
global::Xamarin.Forms.Label __Label_28 = new global::Xamarin.Forms.Label();
#line 82 "Views\UserControls\BudgetSampleView.xaml"
global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(__Label_28, new global::System.Uri("Views\\UserControls\\BudgetSampleView.xaml;assembly=Obleza", global::System.UriKind.Relative), 82, 58);
#line default
global::Xamarin.Forms.StackLayout __StackLayout_27 = new global::Xamarin.Forms.StackLayout();
#line 81 "Views\UserControls\BudgetSampleView.xaml"
global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(__StackLayout_27, new global::System.Uri("Views\\UserControls\\BudgetSampleView.xaml;assembly=Obleza", global::System.UriKind.Relative), 81, 54);
#line default
global::Xamarin.Forms.StackLayout __StackLayout_21 = new global::Xamarin.Forms.StackLayout();
#line 77 "Views\UserControls\BudgetSampleView.xaml"
global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(__StackLayout_21, new global::System.Uri("Views\\UserControls\\BudgetSampleView.xaml;assembly=Obleza", global::System.UriKind.Relative), 77, 50);
#line default
global::Xamarin.Forms.Xaml.StaticResourceExtension __MarkupExtension_StaticResourceExtension_40 = new global::Xamarin.Forms.Xaml.StaticResourceExtension();
#line 90 "Views\UserControls\BudgetSampleView.xaml"
global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(__MarkupExtension_StaticResourceExtension_40, new global::System.Uri("Views\\UserControls\\BudgetSampleView.xaml;assembly=Obleza", global::System.UriKind.Relative), 90, 60);
#line default
global::Xamarin.Forms.Xaml.BindingExtension __MarkupExtension_BindingExtension_41 = new global::Xamarin.Forms.Xaml.BindingExtension();
#line 90 "Views\UserControls\BudgetSampleView.xaml"
global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(__MarkupExtension_BindingExtension_41, new global::System.Uri("Views\\UserControls\\BudgetSampleView.xaml;assembly=Obleza", global::System.UriKind.Relative), 90, 60);
#line default
global::Xamarin.Forms.Xaml.StaticResourceExtension __MarkupExtension_StaticResourceExtension_42 = new global::Xamarin.Forms.Xaml.StaticResourceExtension();
#line 91 "Views\UserControls\BudgetSampleView.xaml"
global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(__MarkupExtension_StaticResourceExtension_42, new global::System.Uri("Views\\UserControls\\BudgetSampleView.xaml;assembly=Obleza", global::System.UriKind.Relative), 91, 61);
#line default
// Amount label in column 2, shown above the frequency label.
global::Xamarin.Forms.Label __Label_39 = new global::Xamarin.Forms.Label();
#line 90 "Views\UserControls\BudgetSampleView.xaml"
global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(__Label_39, new global::System.Uri("Views\\UserControls\\BudgetSampleView.xaml;assembly=Obleza", global::System.UriKind.Relative), 90, 54);
#line default
global::Xamarin.Forms.Xaml.StaticResourceExtension __MarkupExtension_StaticResourceExtension_50 = new global::Xamarin.Forms.Xaml.StaticResourceExtension();
#line 93 "Views\UserControls\BudgetSampleView.xaml"
global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(__MarkupExtension_StaticResourceExtension_50, new global::System.Uri("Views\\UserControls\\BudgetSampleView.xaml;assembly=Obleza", global::System.UriKind.Relative), 93, 60);
#line default
global::Xamarin.Forms.Xaml.BindingExtension __MarkupExtension_BindingExtension_51 = new global::Xamarin.Forms.Xaml.BindingExtension();
#line 93 "Views\UserControls\BudgetSampleView.xaml"
global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(__MarkupExtension_BindingExtension_51, new global::System.Uri("Views\\UserControls\\BudgetSampleView.xaml;assembly=Obleza", global::System.UriKind.Relative), 93, 60);
#line default
global::Xamarin.Forms.Xaml.StaticResourceExtension __MarkupExtension_StaticResourceExtension_52 = new global::Xamarin.Forms.Xaml.StaticResourceExtension();
#line 94 "Views\UserControls\BudgetSampleView.xaml"
global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(__MarkupExtension_StaticResourceExtension_52, new global::System.Uri("Views\\UserControls\\BudgetSampleView.xaml;assembly=Obleza", global::System.UriKind.Relative), 94, 57);
#line default
// Frequency label, styled smaller and placed under the amount.
global::Xamarin.Forms.Label __Label_49 = new global::Xamarin.Forms.Label();
#line 93 "Views\UserControls\BudgetSampleView.xaml"
global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(__Label_49, new global::System.Uri("Views\\UserControls\\BudgetSampleView.xaml;assembly=Obleza", global::System.UriKind.Relative), 93, 54);
#line default
// Column 2 container that stacks the amount and the frequency vertically.
global::Xamarin.Forms.StackLayout __StackLayout_38 = new global::Xamarin.Forms.StackLayout();
#line 89 "Views\UserControls\BudgetSampleView.xaml"
global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(__StackLayout_38, new global::System.Uri("Views\\UserControls\\BudgetSampleView.xaml;assembly=Obleza", global::System.UriKind.Relative), 89, 50);
#line default
// Locates the page-level view model that decides whether the edit and delete buttons are shown.
global::Xamarin.Forms.Xaml.RelativeSourceExtension __MarkupExtension_RelativeSourceExtension_62 = new global::Xamarin.Forms.Xaml.RelativeSourceExtension();
#line 97 "Views\UserControls\BudgetSampleView.xaml"
global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(__MarkupExtension_RelativeSourceExtension_62, new global::System.Uri("Views\\UserControls\\BudgetSampleView.xaml;assembly=Obleza", global::System.UriKind.Relative), 97, 58);
#line default
global::Xamarin.Forms.Xaml.BindingExtension __MarkupExtension_BindingExtension_63 = new global::Xamarin.Forms.Xaml.BindingExtension();
#line 97 "Views\UserControls\BudgetSampleView.xaml"
global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(__MarkupExtension_BindingExtension_63, new global::System.Uri("Views\\UserControls\\BudgetSampleView.xaml;assembly=Obleza", global::System.UriKind.Relative), 97, 58);
#line default
global::Xamarin.Forms.Xaml.StaticResourceExtension __MarkupExtension_StaticResourceExtension_64 = new global::Xamarin.Forms.Xaml.StaticResourceExtension();
#line 98 "Views\UserControls\BudgetSampleView.xaml"
global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(__MarkupExtension_StaticResourceExtension_64, new global::System.Uri("Views\\UserControls\\BudgetSampleView.xaml;assembly=Obleza", global::System.UriKind.Relative), 98, 60);
#line default
// The four ImageExtension instances supply the dark and light variants of the edit and delete
// icons. Each pair feeds one AppThemeBinding.
global::Obleza.Helpers.ImageExtension __MarkupExtension_ImageExtension_70 = new global::Obleza.Helpers.ImageExtension();
#line 99 "Views\UserControls\BudgetSampleView.xaml"
global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(__MarkupExtension_ImageExtension_70, new global::System.Uri("Views\\UserControls\\BudgetSampleView.xaml;assembly=Obleza", global::System.UriKind.Relative), 99, 79);
#line default
global::Obleza.Helpers.ImageExtension __MarkupExtension_ImageExtension_73 = new global::Obleza.Helpers.ImageExtension();
#line 99 "Views\UserControls\BudgetSampleView.xaml"
global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(__MarkupExtension_ImageExtension_73, new global::System.Uri("Views\\UserControls\\BudgetSampleView.xaml;assembly=Obleza", global::System.UriKind.Relative), 99, 79);
#line default
global::Xamarin.Forms.Xaml.AppThemeBindingExtension __MarkupExtension_AppThemeBindingExtension_69 = new global::Xamarin.Forms.Xaml.AppThemeBindingExtension();
#line 99 "Views\UserControls\BudgetSampleView.xaml"
global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(__MarkupExtension_AppThemeBindingExtension_69, new global::System.Uri("Views\\UserControls\\BudgetSampleView.xaml;assembly=Obleza", global::System.UriKind.Relative), 99, 79);
#line default
global::Xamarin.Forms.Xaml.StaticResourceExtension __MarkupExtension_StaticResourceExtension_75 = new global::Xamarin.Forms.Xaml.StaticResourceExtension();
#line 100 "Views\UserControls\BudgetSampleView.xaml"
global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(__MarkupExtension_StaticResourceExtension_75, new global::System.Uri("Views\\UserControls\\BudgetSampleView.xaml;assembly=Obleza", global::System.UriKind.Relative), 100, 57);
#line default
// Edit icon; it becomes the sole content of __Frame_54.
global::FFImageLoading.Svg.Forms.SvgCachedImage __SvgCachedImage_72 = new global::FFImageLoading.Svg.Forms.SvgCachedImage();
#line 99 "Views\UserControls\BudgetSampleView.xaml"
global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(__SvgCachedImage_72, new global::System.Uri("Views\\UserControls\\BudgetSampleView.xaml;assembly=Obleza", global::System.UriKind.Relative), 99, 58);
#line default
// Button-styled frame around the edit icon.
global::Xamarin.Forms.Frame __Frame_54 = new global::Xamarin.Forms.Frame();
#line 98 "Views\UserControls\BudgetSampleView.xaml"
global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(__Frame_54, new global::System.Uri("Views\\UserControls\\BudgetSampleView.xaml;assembly=Obleza", global::System.UriKind.Relative), 98, 54);
#line default
global::Xamarin.Forms.Xaml.StaticResourceExtension __MarkupExtension_StaticResourceExtension_79 = new global::Xamarin.Forms.Xaml.StaticResourceExtension();
#line 102 "Views\UserControls\BudgetSampleView.xaml"
global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(__MarkupExtension_StaticResourceExtension_79, new global::System.Uri("Views\\UserControls\\BudgetSampleView.xaml;assembly=Obleza", global::System.UriKind.Relative), 102, 60);
#line default
global::Obleza.Helpers.ImageExtension __MarkupExtension_ImageExtension_82 = new global::Obleza.Helpers.ImageExtension();
#line 103 "Views\UserControls\BudgetSampleView.xaml"
global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(__MarkupExtension_ImageExtension_82, new global::System.Uri("Views\\UserControls\\BudgetSampleView.xaml;assembly=Obleza", global::System.UriKind.Relative), 103, 79);
#line default
global::Obleza.Helpers.ImageExtension __MarkupExtension_ImageExtension_85 = new global::Obleza.Helpers.ImageExtension();
#line 103 "Views\UserControls\BudgetSampleView.xaml"
global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(__MarkupExtension_ImageExtension_85, new global::System.Uri("Views\\UserControls\\BudgetSampleView.xaml;assembly=Obleza", global::System.UriKind.Relative), 103, 79);
#line default
global::Xamarin.Forms.Xaml.AppThemeBindingExtension __MarkupExtension_AppThemeBindingExtension_81 = new global::Xamarin.Forms.Xaml.AppThemeBindingExtension();
#line 103 "Views\UserControls\BudgetSampleView.xaml"
global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(__MarkupExtension_AppThemeBindingExtension_81, new global::System.Uri("Views\\UserControls\\BudgetSampleView.xaml;assembly=Obleza", global::System.UriKind.Relative), 103, 79);
#line default
global::Xamarin.Forms.Xaml.StaticResourceExtension __MarkupExtension_StaticResourceExtension_87 = new global::Xamarin.Forms.Xaml.StaticResourceExtension();
#line 104 "Views\UserControls\BudgetSampleView.xaml"
global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(__MarkupExtension_StaticResourceExtension_87, new global::System.Uri("Views\\UserControls\\BudgetSampleView.xaml;assembly=Obleza", global::System.UriKind.Relative), 104, 57);
#line default
global::FFImageLoading.Svg.Forms.SvgCachedImage __SvgCachedImage_84 = new global::FFImageLoading.Svg.Forms.SvgCachedImage();
#line 103 "Views\UserControls\BudgetSampleView.xaml"
global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(__SvgCachedImage_84, new global::System.Uri("Views\\UserControls\\BudgetSampleView.xaml;assembly=Obleza", global::System.UriKind.Relative), 103, 58);
#line default
// Button-styled frame around the delete icon; it is added after the edit frame, so it sits to its
// right.
global::Xamarin.Forms.Frame __Frame_76 = new global::Xamarin.Forms.Frame();
#line 102 "Views\UserControls\BudgetSampleView.xaml"
global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(__Frame_76, new global::System.Uri("Views\\UserControls\\BudgetSampleView.xaml;assembly=Obleza", global::System.UriKind.Relative), 102, 54);
#line default
// Column 3 holder for the two button frames, laid out horizontally.
global::Xamarin.Forms.StackLayout __StackLayout_53 = new global::Xamarin.Forms.StackLayout();
#line 96 "Views\UserControls\BudgetSampleView.xaml"
global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(__StackLayout_53, new global::System.Uri("Views\\UserControls\\BudgetSampleView.xaml;assembly=Obleza", global::System.UriKind.Relative), 96, 50);
#line default
// Inner four-column grid that carries all row content; it becomes the content of __Frame_43.
global::Xamarin.Forms.Grid __Grid_44 = new global::Xamarin.Forms.Grid();
#line 67 "Views\UserControls\BudgetSampleView.xaml"
global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(__Grid_44, new global::System.Uri("Views\\UserControls\\BudgetSampleView.xaml;assembly=Obleza", global::System.UriKind.Relative), 67, 46);
#line default
// Card frame around the whole row, styled by the ListFrameStyle resource.
global::Xamarin.Forms.Frame __Frame_43 = new global::Xamarin.Forms.Frame();
#line 66 "Views\UserControls\BudgetSampleView.xaml"
global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(__Frame_43, new global::System.Uri("Views\\UserControls\\BudgetSampleView.xaml;assembly=Obleza", global::System.UriKind.Relative), 66, 42);
#line default
// Root of the returned tree; its only child is the card frame.
global::Xamarin.Forms.Grid build_Grid_22 = new global::Xamarin.Forms.Grid();
#line 65 "Views\UserControls\BudgetSampleView.xaml"
global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(build_Grid_22, new global::System.Uri("Views\\UserControls\\BudgetSampleView.xaml;assembly=Obleza", global::System.UriKind.Relative), 65, 38);
// Created per call, so the names registered below are unique only within this row. Every row can
// reuse the same names without collision.
global::Xamarin.Forms.Internals.NameScope namescope = new global::Xamarin.Forms.Internals.NameScope();
#line 65 "Views\UserControls\BudgetSampleView.xaml"
// Attaching the scope to the root lets name lookups that start from any element in this tree find
// the three registered names.
global::Xamarin.Forms.Internals.NameScope.SetNameScope(build_Grid_22, namescope);
#line 77 "Views\UserControls\BudgetSampleView.xaml"
((global::Xamarin.Forms.Internals.INameScope)namescope).RegisterName("categoryLayout", __StackLayout_21);
#line 77 "Views\UserControls\BudgetSampleView.xaml"
// StyleId is filled only while still null, so a value assigned earlier keeps priority. Here it
// mirrors the name just registered. The same pattern repeats for the other two named layouts.
if (((global::Xamarin.Forms.Element)__StackLayout_21).StyleId == null) ((global::Xamarin.Forms.Element)__StackLayout_21).StyleId = "categoryLayout";
#line 81 "Views\UserControls\BudgetSampleView.xaml"
((global::Xamarin.Forms.Internals.INameScope)namescope).RegisterName("categoryNameLayout", __StackLayout_27);
#line 81 "Views\UserControls\BudgetSampleView.xaml"
if (((global::Xamarin.Forms.Element)__StackLayout_27).StyleId == null) ((global::Xamarin.Forms.Element)__StackLayout_27).StyleId = "categoryNameLayout";
#line 82 "Views\UserControls\BudgetSampleView.xaml"
((global::Xamarin.Forms.Internals.INameScope)namescope).RegisterName("categoryNameLabel", __Label_28);
#line 82 "Views\UserControls\BudgetSampleView.xaml"
if (((global::Xamarin.Forms.Element)__Label_28).StyleId == null) ((global::Xamarin.Forms.Element)__Label_28).StyleId = "categoryNameLabel";
#line 67 "Views\UserControls\BudgetSampleView.xaml"
// Uniform margin of 2 on every side of the root grid. Two stacked rows therefore leave 4 units
// between their cards, 2 from each.
build_Grid_22.SetValue(global::Xamarin.Forms.View.MarginProperty, new global::Xamarin.Forms.Thickness(2));
#line default
#line 66 "Views\UserControls\BudgetSampleView.xaml"
// The key is looked up in resources when ProvideMarkupValue runs. A missing key makes the lookup
// fail with an exception while the row is being built.
__MarkupExtension_StaticResourceExtension_11.Key = "ListFrameStyle";
#line default
#line 66 "Views\UserControls\BudgetSampleView.xaml"
// The chain given is the frame and then the root grid, nearest first, which is the order in which
// resource lookup walks outward.
__Frame_43.SetValue(global::Xamarin.Forms.NavigableElement.StyleProperty, ProvideMarkupValue(__MarkupExtension_StaticResourceExtension_11, global::Xamarin.Forms.NavigableElement.StyleProperty, namescope, 66, 48, __Frame_43, build_Grid_22));
#line default
#line 67 "Views\UserControls\BudgetSampleView.xaml"
// Column 0 is fixed at 12 units, column 1 takes whatever is left, and columns 2 and 3 size to
// their content. Example: in a 400-wide grid where columns 2 and 3 need 80 and 90, column 1 gets
// 400 - 12 - 80 - 90 = 218.
__Grid_44.SetValue(global::Xamarin.Forms.Grid.ColumnDefinitionsProperty, new global::Xamarin.Forms.ColumnDefinitionCollectionTypeConverter().ConvertFromInvariantString("12,*,Auto,Auto"));
#line default
#line 67 "Views\UserControls\BudgetSampleView.xaml"
// Zero spacing makes the column widths add up exactly, as in the example above, and keeps the
// marker strip flush against the category column.
__Grid_44.SetValue(global::Xamarin.Forms.Grid.ColumnSpacingProperty, 0.0);
#line default
#line 68 "Views\UserControls\BudgetSampleView.xaml"
__BoxView_19.SetValue(global::Xamarin.Forms.Grid.ColumnProperty, 0);
#line default
#line 68 "Views\UserControls\BudgetSampleView.xaml"
__MarkupExtension_StaticResourceExtension_13.Key = "SyncColor_Dark";
#line default
#line 68 "Views\UserControls\BudgetSampleView.xaml"
// Because the target is the theme extension's Dark property, the chain starts with the extension
// itself, followed by the box view and each of its ancestors.
__MarkupExtension_AppThemeBindingExtension_17.Dark = ProvideMarkupValue(__MarkupExtension_StaticResourceExtension_13, global::System.Reflection.RuntimeReflectionExtensions.GetRuntimeProperty(typeof(global::Xamarin.Forms.Xaml.AppThemeBindingExtension), "Dark"), namescope, 68, 74, __MarkupExtension_AppThemeBindingExtension_17, __BoxView_19, __Grid_44, __Frame_43, build_Grid_22);
#line default
#line 68 "Views\UserControls\BudgetSampleView.xaml"
__MarkupExtension_StaticResourceExtension_15.Key = "SyncColor_Light";
#line default
#line 68 "Views\UserControls\BudgetSampleView.xaml"
// Both Dark and Light must hold their colors before the theme extension is resolved below, because
// the binding it produces is built from the values it holds at that moment.
__MarkupExtension_AppThemeBindingExtension_17.Light = ProvideMarkupValue(__MarkupExtension_StaticResourceExtension_15, global::System.Reflection.RuntimeReflectionExtensions.GetRuntimeProperty(typeof(global::Xamarin.Forms.Xaml.AppThemeBindingExtension), "Light"), namescope, 68, 74, __MarkupExtension_AppThemeBindingExtension_17, __BoxView_19, __Grid_44, __Frame_43, build_Grid_22);
#line default
#line 68 "Views\UserControls\BudgetSampleView.xaml"
// The theme extension yields a binding, hence the cast to BindingBase and SetBinding rather than
// SetValue. This keeps the background live across theme switches.
__BoxView_19.SetBinding(global::Xamarin.Forms.VisualElement.BackgroundColorProperty, (global::Xamarin.Forms.BindingBase)ProvideMarkupValue(__MarkupExtension_AppThemeBindingExtension_17, global::Xamarin.Forms.VisualElement.BackgroundColorProperty, namescope, 68, 74, __BoxView_19, __Grid_44, __Frame_43, build_Grid_22));
#line default
#line 68 "Views\UserControls\BudgetSampleView.xaml"
// Hidden by default, so the strip shows only while the data trigger below is active.
__BoxView_19.SetValue(global::Xamarin.Forms.VisualElement.IsVisibleProperty, new global::Xamarin.Forms.VisualElement.VisibilityConverter().ConvertFromInvariantString("False"));
#line default
#line 70 "Views\UserControls\BudgetSampleView.xaml"
// This path has no typed accessor, unlike CategoryName and the other item properties below. It is
// resolved by name at runtime against the row's binding context.
__MarkupExtension_BindingExtension_20.Path = "IsSynced";
#line default
#line 70 "Views\UserControls\BudgetSampleView.xaml"
__DataTrigger_23.Binding = ((global::Xamarin.Forms.Xaml.IMarkupExtension<global::Xamarin.Forms.BindingBase>)__MarkupExtension_BindingExtension_20).ProvideValue(null);
#line default
#line 70 "Views\UserControls\BudgetSampleView.xaml"
// The trigger is active while the bound IsSynced value matches False. While active, its setter
// overrides the default hidden state.
__DataTrigger_23.Value = "False";
#line default
#line 71 "Views\UserControls\BudgetSampleView.xaml"
set_Setter_24.Property = global::Xamarin.Forms.VisualElement.IsVisibleProperty;
#line default
#line 71 "Views\UserControls\BudgetSampleView.xaml"
set_Setter_24.Value = "True";
#line default
#line 71 "Views\UserControls\BudgetSampleView.xaml"
// The setter ends up holding the boolean produced by VisibilityConverter, replacing the string
// stored just before. When the trigger deactivates, IsVisible returns to the False set on the box
// view.
set_Setter_24.Value = new global::Xamarin.Forms.VisualElement.VisibilityConverter().ConvertFromInvariantString("True");
#line default
#line 71 "Views\UserControls\BudgetSampleView.xaml"
// The setter is registered on the trigger before the trigger is attached, so the rule is complete
// when the box view receives it.
__DataTrigger_23.Setters.Add(set_Setter_24);
#line default
#line 70 "Views\UserControls\BudgetSampleView.xaml"
__BoxView_19.Triggers.Add(__DataTrigger_23);
#line default
#line 68 "Views\UserControls\BudgetSampleView.xaml"
// The strip joins the inner grid only after its color, visibility and trigger are in place.
__Grid_44.Children.Add(__BoxView_19);
#line default
#line 77 "Views\UserControls\BudgetSampleView.xaml"
// Column 1, the star column, so the category area absorbs all width left over by the other
// columns.
__StackLayout_21.SetValue(global::Xamarin.Forms.Grid.ColumnProperty, 1);
#line default
#line 77 "Views\UserControls\BudgetSampleView.xaml"
// A left margin of 4 only. Content in this column starts 12 + 4 = 16 units from the inner grid's
// left edge.
__StackLayout_21.SetValue(global::Xamarin.Forms.View.MarginProperty, new global::Xamarin.Forms.Thickness(4,0,0,0));
#line default
#line 78 "Views\UserControls\BudgetSampleView.xaml"
// Horizontal stack, vertically centered, with 1 unit between the icon and the name block.
__StackLayout_21.SetValue(global::Xamarin.Forms.StackLayout.OrientationProperty, global::Xamarin.Forms.StackOrientation.Horizontal);
#line default
#line 78 "Views\UserControls\BudgetSampleView.xaml"
__StackLayout_21.SetValue(global::Xamarin.Forms.View.VerticalOptionsProperty, global::Xamarin.Forms.LayoutOptions.Center);
#line default
#line 78 "Views\UserControls\BudgetSampleView.xaml"
__StackLayout_21.SetValue(global::Xamarin.Forms.StackLayout.SpacingProperty, 1.0);
#line default
#line 79 "Views\UserControls\BudgetSampleView.xaml"
__MarkupExtension_BindingExtension_26.Path = "CategoryImage";
#line default
#line 79 "Views\UserControls\BudgetSampleView.xaml"
#pragma warning disable CS0612, CS0618
__MarkupExtension_BindingExtension_26.TypedBinding = new global::Xamarin.Forms.Internals.TypedBinding<global::Obleza.ViewModels.DataDisplay.BudgetItemViewModel, global::Xamarin.Forms.ImageSource>(ownerDataItem => new global::System.ValueTuple<global::Xamarin.Forms.ImageSource, bool>(ownerDataItem.CategoryImage, true), (wrapper, value) => wrapper.CategoryImage = value, new[] { new global::System.Tuple<global::System.Func<global::Obleza.ViewModels.DataDisplay.BudgetItemViewModel, object>, string>(token => token.CategoryImage, "CategoryImage") });
#pragma warning restore CS0612, CS0618
#line default
#line 79 "Views\UserControls\BudgetSampleView.xaml"
// The binding is attached to the cached image's Source property, not to a Xamarin.Forms Image
// property.
__SvgCachedImage_25.SetBinding(global::FFImageLoading.Forms.CachedImage.SourceProperty, ((global::Xamarin.Forms.Xaml.IMarkupExtension<global::Xamarin.Forms.BindingBase>)__MarkupExtension_BindingExtension_26).ProvideValue(null));
#line default
#line 79 "Views\UserControls\BudgetSampleView.xaml"
__SvgCachedImage_25.SetValue(global::Xamarin.Forms.View.MarginProperty, new global::Xamarin.Forms.Thickness(8));
#line default
#line 79 "Views\UserControls\BudgetSampleView.xaml"
// A 30 by 30 icon plus an 8-unit margin on every side takes 30 + 8 + 8 = 46 units in each
// direction inside the stack.
__SvgCachedImage_25.SetValue(global::Xamarin.Forms.VisualElement.WidthRequestProperty, 30.0);
#line default
#line 79 "Views\UserControls\BudgetSampleView.xaml"
__SvgCachedImage_25.SetValue(global::Xamarin.Forms.VisualElement.HeightRequestProperty, 30.0);
#line default
#line 79 "Views\UserControls\BudgetSampleView.xaml"
// Added first, so the icon sits to the left of the name block.
__StackLayout_21.Children.Add(__SvgCachedImage_25);
#line default
#line 81 "Views\UserControls\BudgetSampleView.xaml"
// Vertical block with no internal spacing and 4 units on the left and right, holding only the name
// label.
__StackLayout_27.SetValue(global::Xamarin.Forms.StackLayout.OrientationProperty, global::Xamarin.Forms.StackOrientation.Vertical);
#line default
#line 81 "Views\UserControls\BudgetSampleView.xaml"
__StackLayout_27.SetValue(global::Xamarin.Forms.View.VerticalOptionsProperty, global::Xamarin.Forms.LayoutOptions.Center);
#line default
#line 81 "Views\UserControls\BudgetSampleView.xaml"
__StackLayout_27.SetValue(global::Xamarin.Forms.StackLayout.SpacingProperty, 0.0);
#line default
#line 81 "Views\UserControls\BudgetSampleView.xaml"
__StackLayout_27.SetValue(global::Xamarin.Forms.View.MarginProperty, new global::Xamarin.Forms.Thickness(4,0));
#line default
#line 82 "Views\UserControls\BudgetSampleView.xaml"
__MarkupExtension_BindingExtension_29.Path = "CategoryName";
#line default
#line 82 "Views\UserControls\BudgetSampleView.xaml"
#pragma warning disable CS0612, CS0618
// Same typed binding pattern for the string CategoryName; it must match the property type on
// BudgetItemViewModel.
__MarkupExtension_BindingExtension_29.TypedBinding = new global::Xamarin.Forms.Internals.TypedBinding<global::Obleza.ViewModels.DataDisplay.BudgetItemViewModel, string>(ownerDataItem => new global::System.ValueTuple<string, bool>(ownerDataItem.CategoryName, true), (wrapper, value) => wrapper.CategoryName = value, new[] { new global::System.Tuple<global::System.Func<global::Obleza.ViewModels.DataDisplay.BudgetItemViewModel, object>, string>(token => token.CategoryName, "CategoryName") });
#pragma warning restore CS0612, CS0618
#line default
#line 82 "Views\UserControls\BudgetSampleView.xaml"
// The label text follows CategoryName through the typed binding built just above.
__Label_28.SetBinding(global::Xamarin.Forms.Label.TextProperty, ((global::Xamarin.Forms.Xaml.IMarkupExtension<global::Xamarin.Forms.BindingBase>)__MarkupExtension_BindingExtension_29).ProvideValue(null));
#line default
#line 83 "Views\UserControls\BudgetSampleView.xaml"
__MarkupExtension_StaticResourceExtension_30.Key = "NormalLabelStyle";
#line default
#line 83 "Views\UserControls\BudgetSampleView.xaml"
// The chain runs from the label out through both stack layouts, the inner grid, the card frame and
// the root, so resources defined on any of them would be found before application-level ones.
__Label_28.SetValue(global::Xamarin.Forms.NavigableElement.StyleProperty, ProvideMarkupValue(__MarkupExtension_StaticResourceExtension_30, global::Xamarin.Forms.NavigableElement.StyleProperty, namescope, 83, 48, __Label_28, __StackLayout_27, __StackLayout_21, __Grid_44, __Frame_43, build_Grid_22));
#line default
#line 83 "Views\UserControls\BudgetSampleView.xaml"
// Margin and alignment are local values, so they take precedence over anything NormalLabelStyle
// sets for the same properties, even though the style was applied first.
__Label_28.SetValue(global::Xamarin.Forms.View.MarginProperty, new global::Xamarin.Forms.Thickness(0));
#line default
#line 83 "Views\UserControls\BudgetSampleView.xaml"
__Label_28.SetValue(global::Xamarin.Forms.View.HorizontalOptionsProperty, global::Xamarin.Forms.LayoutOptions.Start);
#line default
#line 82 "Views\UserControls\BudgetSampleView.xaml"
// Nesting proceeds from the inside out: the label enters its stack, then that stack enters the
// category stack, then the category stack enters the grid.
__StackLayout_27.Children.Add(__Label_28);
#line default
#line 81 "Views\UserControls\BudgetSampleView.xaml"
__StackLayout_21.Children.Add(__StackLayout_27);
#line default
#line 77 "Views\UserControls\BudgetSampleView.xaml"
__Grid_44.Children.Add(__StackLayout_21);
#line default
#line 89 "Views\UserControls\BudgetSampleView.xaml"
// Column 2, an Auto column, so its width equals the wider of the two labels plus the 16-unit
// horizontal margins.
__StackLayout_38.SetValue(global::Xamarin.Forms.Grid.ColumnProperty, 2);
#line default
#line 89 "Views\UserControls\BudgetSampleView.xaml"
// A Thickness of 16 and 4 means 16 units on the left and right and 4 on the top and bottom.
__StackLayout_38.SetValue(global::Xamarin.Forms.View.MarginProperty, new global::Xamarin.Forms.Thickness(16,4));
#line default
#line 89 "Views\UserControls\BudgetSampleView.xaml"
__StackLayout_38.SetValue(global::Xamarin.Forms.StackLayout.SpacingProperty, 0.0);
#line default
#line 89 "Views\UserControls\BudgetSampleView.xaml"
__StackLayout_38.SetValue(global::Xamarin.Forms.View.VerticalOptionsProperty, global::Xamarin.Forms.LayoutOptions.Center);
#line default
#line 90 "Views\UserControls\BudgetSampleView.xaml"
__MarkupExtension_StaticResourceExtension_40.Key = "CurrencyConverter";
#line default
#line 90 "Views\UserControls\BudgetSampleView.xaml"
// The converter is resolved from the CurrencyConverter resource and stored on the binding
// extension before its binding is produced. A converter assigned after ProvideValue would not
// reach the label.
__MarkupExtension_BindingExtension_41.Converter = (global::Xamarin.Forms.IValueConverter)ProvideMarkupValue(__MarkupExtension_StaticResourceExtension_40, global::System.Reflection.RuntimeReflectionExtensions.GetRuntimeProperty(typeof(global::Xamarin.Forms.Xaml.BindingExtension), "Converter"), namescope, 90, 60, __MarkupExtension_BindingExtension_41, __Label_39, __StackLayout_38, __Grid_44, __Frame_43, build_Grid_22);
#line default
#line 90 "Views\UserControls\BudgetSampleView.xaml"
__MarkupExtension_BindingExtension_41.Path = "Amount";
#line default
#line 90 "Views\UserControls\BudgetSampleView.xaml"
#pragma warning disable CS0612, CS0618
// Typed access to the double Amount; the converter turns it into the label's text.
__MarkupExtension_BindingExtension_41.TypedBinding = new global::Xamarin.Forms.Internals.TypedBinding<global::Obleza.ViewModels.DataDisplay.BudgetItemViewModel, double>(ownerDataItem => new global::System.ValueTuple<double, bool>(ownerDataItem.Amount, true), (wrapper, value) => wrapper.Amount = value, new[] { new global::System.Tuple<global::System.Func<global::Obleza.ViewModels.DataDisplay.BudgetItemViewModel, object>, string>(token => token.Amount, "Amount") });
#pragma warning restore CS0612, CS0618
#line default
#line 90 "Views\UserControls\BudgetSampleView.xaml"
// The label shows Amount as formatted by the CurrencyConverter resource.
__Label_39.SetBinding(global::Xamarin.Forms.Label.TextProperty, ((global::Xamarin.Forms.Xaml.IMarkupExtension<global::Xamarin.Forms.BindingBase>)__MarkupExtension_BindingExtension_41).ProvideValue(null));
#line default
#line 91 "Views\UserControls\BudgetSampleView.xaml"
__MarkupExtension_StaticResourceExtension_42.Key = "NormalLabelStyle";
#line default
#line 91 "Views\UserControls\BudgetSampleView.xaml"
__Label_39.SetValue(global::Xamarin.Forms.NavigableElement.StyleProperty, ProvideMarkupValue(__MarkupExtension_StaticResourceExtension_42, global::Xamarin.Forms.NavigableElement.StyleProperty, namescope, 91, 61, __Label_39, __StackLayout_38, __Grid_44, __Frame_43, build_Grid_22));
#line default
#line 90 "Views\UserControls\BudgetSampleView.xaml"
__Label_39.SetValue(global::Xamarin.Forms.View.VerticalOptionsProperty, global::Xamarin.Forms.LayoutOptions.Center);
#line default
#line 90 "Views\UserControls\BudgetSampleView.xaml"
// End alignment right-aligns the amount inside its column. Like the margin on the name label, it
// overrides the style.
__Label_39.SetValue(global::Xamarin.Forms.View.HorizontalOptionsProperty, global::Xamarin.Forms.LayoutOptions.End);
#line default
#line 90 "Views\UserControls\BudgetSampleView.xaml"
__StackLayout_38.Children.Add(__Label_39);
#line default
#line 93 "Views\UserControls\BudgetSampleView.xaml"
__MarkupExtension_StaticResourceExtension_50.Key = "EnumConverter";
#line default
#line 93 "Views\UserControls\BudgetSampleView.xaml"
// Same pattern as the amount label, using the EnumConverter resource to render the Frequency
// value.
__MarkupExtension_BindingExtension_51.Converter = (global::Xamarin.Forms.IValueConverter)ProvideMarkupValue(__MarkupExtension_StaticResourceExtension_50, global::System.Reflection.RuntimeReflectionExtensions.GetRuntimeProperty(typeof(global::Xamarin.Forms.Xaml.BindingExtension), "Converter"), namescope, 93, 60, __MarkupExtension_BindingExtension_51, __Label_49, __StackLayout_38, __Grid_44, __Frame_43, build_Grid_22);
#line default
#line 93 "Views\UserControls\BudgetSampleView.xaml"
__MarkupExtension_BindingExtension_51.Path = "Frequency";
#line default
#line 93 "Views\UserControls\BudgetSampleView.xaml"
#pragma warning disable CS0612, CS0618
// Typed access to Frequency, a BillFrequency enum value on the item.
__MarkupExtension_BindingExtension_51.TypedBinding = new global::Xamarin.Forms.Internals.TypedBinding<global::Obleza.ViewModels.DataDisplay.BudgetItemViewModel, global::Obleza.Contracts.Enums.BillFrequency>(ownerDataItem => new global::System.ValueTuple<global::Obleza.Contracts.Enums.BillFrequency, bool>(ownerDataItem.Frequency, true), (wrapper, value) => wrapper.Frequency = value, new[] { new global::System.Tuple<global::System.Func<global::Obleza.ViewModels.DataDisplay.BudgetItemViewModel, object>, string>(token => token.Frequency, "Frequency") });
#pragma warning restore CS0612, CS0618
#line default
#line 93 "Views\UserControls\BudgetSampleView.xaml"
// The frequency text is drawn under the amount with the SmallInfoLabelStyle resource applied next.
__Label_49.SetBinding(global::Xamarin.Forms.Label.TextProperty, ((global::Xamarin.Forms.Xaml.IMarkupExtension<global::Xamarin.Forms.BindingBase>)__MarkupExtension_BindingExtension_51).ProvideValue(null));
#line default
#line 94 "Views\UserControls\BudgetSampleView.xaml"
__MarkupExtension_StaticResourceExtension_52.Key = "SmallInfoLabelStyle";
#line default
#line 94 "Views\UserControls\BudgetSampleView.xaml"
__Label_49.SetValue(global::Xamarin.Forms.NavigableElement.StyleProperty, ProvideMarkupValue(__MarkupExtension_StaticResourceExtension_52, global::Xamarin.Forms.NavigableElement.StyleProperty, namescope, 94, 57, __Label_49, __StackLayout_38, __Grid_44, __Frame_43, build_Grid_22));
#line default
#line 93 "Views\UserControls\BudgetSampleView.xaml"
__Label_49.SetValue(global::Xamarin.Forms.View.HorizontalOptionsProperty, global::Xamarin.Forms.LayoutOptions.End);
#line default
#line 93 "Views\UserControls\BudgetSampleView.xaml"
__StackLayout_38.Children.Add(__Label_49);
#line default
#line 89 "Views\UserControls\BudgetSampleView.xaml"
// Column 2 is complete once both labels are inside.
__Grid_44.Children.Add(__StackLayout_38);
#line default
#line 96 "Views\UserControls\BudgetSampleView.xaml"
__StackLayout_53.SetValue(global::Xamarin.Forms.Grid.ColumnProperty, 3);
#line default
#line 96 "Views\UserControls\BudgetSampleView.xaml"
// Column 3 is Auto width, so EndAndExpand mainly keeps the buttons pushed toward the right edge.
__StackLayout_53.SetValue(global::Xamarin.Forms.View.HorizontalOptionsProperty, global::Xamarin.Forms.LayoutOptions.EndAndExpand);
#line default
#line 96 "Views\UserControls\BudgetSampleView.xaml"
__StackLayout_53.SetValue(global::Xamarin.Forms.StackLayout.OrientationProperty, global::Xamarin.Forms.StackOrientation.Horizontal);
#line default
#line 97 "Views\UserControls\BudgetSampleView.xaml"
// The ancestor type is a view model rather than an element, so the search looks for the first
// ancestor whose binding context is a BudgetsViewModel instead of the item's own context.
__MarkupExtension_RelativeSourceExtension_62.AncestorType = typeof(global::Obleza.ViewModels.ItemManagement.BudgetsViewModel);
#line default
#line 97 "Views\UserControls\BudgetSampleView.xaml"
// The relative source replaces the row's binding context as the source of this binding only. The
// path is then read by name, with no typed accessor.
__MarkupExtension_BindingExtension_63.Source = ((global::Xamarin.Forms.Xaml.IMarkupExtension<global::Xamarin.Forms.RelativeBindingSource>)__MarkupExtension_RelativeSourceExtension_62).ProvideValue(null);
#line default
#line 97 "Views\UserControls\BudgetSampleView.xaml"
__MarkupExtension_BindingExtension_63.Path = "IsWindows";
#line default
#line 97 "Views\UserControls\BudgetSampleView.xaml"
// When IsWindows is false, both button frames are hidden. The Auto column 3 then has no visible
// content, and its space goes to the star column 1.
__StackLayout_53.SetBinding(global::Xamarin.Forms.VisualElement.IsVisibleProperty, ((global::Xamarin.Forms.Xaml.IMarkupExtension<global::Xamarin.Forms.BindingBase>)__MarkupExtension_BindingExtension_63).ProvideValue(null));
#line default
#line 98 "Views\UserControls\BudgetSampleView.xaml"
__MarkupExtension_StaticResourceExtension_64.Key = "ListFrameButtonStyle";
#line default
#line 98 "Views\UserControls\BudgetSampleView.xaml"
// Edit button frame style, resolved with the frame, the button stack and the row ancestors as the
// chain.
__Frame_54.SetValue(global::Xamarin.Forms.NavigableElement.StyleProperty, ProvideMarkupValue(__MarkupExtension_StaticResourceExtension_64, global::Xamarin.Forms.NavigableElement.StyleProperty, namescope, 98, 60, __Frame_54, __StackLayout_53, __Grid_44, __Frame_43, build_Grid_22));
#line default
#line 99 "Views\UserControls\BudgetSampleView.xaml"
__MarkupExtension_ImageExtension_70.Source = "Buttons.edit_dark";
#line default
#line 99 "Views\UserControls\BudgetSampleView.xaml"
// The chain starts with the theme extension, then the icon that will receive the binding, then its
// ancestors outward.
__MarkupExtension_AppThemeBindingExtension_69.Dark = ProvideMarkupValue(__MarkupExtension_ImageExtension_70, global::System.Reflection.RuntimeReflectionExtensions.GetRuntimeProperty(typeof(global::Xamarin.Forms.Xaml.AppThemeBindingExtension), "Dark"), namescope, 99, 79, __MarkupExtension_AppThemeBindingExtension_69, __SvgCachedImage_72, __Frame_54, __StackLayout_53, __Grid_44, __Frame_43, build_Grid_22);
#line default
#line 99 "Views\UserControls\BudgetSampleView.xaml"
__MarkupExtension_ImageExtension_73.Source = "Buttons.edit_light";
#line default
#line 99 "Views\UserControls\BudgetSampleView.xaml"
__MarkupExtension_AppThemeBindingExtension_69.Light = ProvideMarkupValue(__MarkupExtension_ImageExtension_73, global::System.Reflection.RuntimeReflectionExtensions.GetRuntimeProperty(typeof(global::Xamarin.Forms.Xaml.AppThemeBindingExtension), "Light"), namescope, 99, 79, __MarkupExtension_AppThemeBindingExtension_69, __SvgCachedImage_72, __Frame_54, __StackLayout_53, __Grid_44, __Frame_43, build_Grid_22);
#line default
#line 99 "Views\UserControls\BudgetSampleView.xaml"
// Same themed binding as the marker strip, here applied to the cached image Source so the edit
// icon swaps with the theme.
__SvgCachedImage_72.SetBinding(global::FFImageLoading.Forms.CachedImage.SourceProperty, (global::Xamarin.Forms.BindingBase)ProvideMarkupValue(__MarkupExtension_AppThemeBindingExtension_69, global::FFImageLoading.Forms.CachedImage.SourceProperty, namescope, 99, 79, __SvgCachedImage_72, __Frame_54, __StackLayout_53, __Grid_44, __Frame_43, build_Grid_22));
#line default
#line 100 "Views\UserControls\BudgetSampleView.xaml"
__MarkupExtension_StaticResourceExtension_75.Key = "RoundButtonImageStyle";
#line default
#line 100 "Views\UserControls\BudgetSampleView.xaml"
// The round image style applies to the icon, while the frame carries the separate button style.
__SvgCachedImage_72.SetValue(global::Xamarin.Forms.NavigableElement.StyleProperty, ProvideMarkupValue(__MarkupExtension_StaticResourceExtension_75, global::Xamarin.Forms.NavigableElement.StyleProperty, namescope, 100, 57, __SvgCachedImage_72, __Frame_54, __StackLayout_53, __Grid_44, __Frame_43, build_Grid_22));
#line default
#line 98 "Views\UserControls\BudgetSampleView.xaml"
// The frame holds one child through its Content property rather than a Children collection.
__Frame_54.SetValue(global::Xamarin.Forms.ContentView.ContentProperty, __SvgCachedImage_72);
#line default
#line 98 "Views\UserControls\BudgetSampleView.xaml"
__StackLayout_53.Children.Add(__Frame_54);
#line default
#line 102 "Views\UserControls\BudgetSampleView.xaml"
__MarkupExtension_StaticResourceExtension_79.Key = "ListFrameButtonStyle";
#line default
#line 102 "Views\UserControls\BudgetSampleView.xaml"
// The delete button repeats the edit button's steps with its own extension instances, so the two
// never share resolved values.
__Frame_76.SetValue(global::Xamarin.Forms.NavigableElement.StyleProperty, ProvideMarkupValue(__MarkupExtension_StaticResourceExtension_79, global::Xamarin.Forms.NavigableElement.StyleProperty, namescope, 102, 60, __Frame_76, __StackLayout_53, __Grid_44, __Frame_43, build_Grid_22));
#line default
#line 103 "Views\UserControls\BudgetSampleView.xaml"
__MarkupExtension_ImageExtension_82.Source = "Buttons.delete_dark";
#line default
#line 103 "Views\UserControls\BudgetSampleView.xaml"
__MarkupExtension_AppThemeBindingExtension_81.Dark = ProvideMarkupValue(__MarkupExtension_ImageExtension_82, global::System.Reflection.RuntimeReflectionExtensions.GetRuntimeProperty(typeof(global::Xamarin.Forms.Xaml.AppThemeBindingExtension), "Dark"), namescope, 103, 79, __MarkupExtension_AppThemeBindingExtension_81, __SvgCachedImage_84, __Frame_76, __StackLayout_53, __Grid_44, __Frame_43, build_Grid_22);
#line default
#line 103 "Views\UserControls\BudgetSampleView.xaml"
__MarkupExtension_ImageExtension_85.Source = "Buttons.delete_light";
#line default
#line 103 "Views\UserControls\BudgetSampleView.xaml"
__MarkupExtension_AppThemeBindingExtension_81.Light = ProvideMarkupValue(__MarkupExtension_ImageExtension_85, global::System.Reflection.RuntimeReflectionExtensions.GetRuntimeProperty(typeof(global::Xamarin.Forms.Xaml.AppThemeBindingExtension), "Light"), namescope, 103, 79, __MarkupExtension_AppThemeBindingExtension_81, __SvgCachedImage_84, __Frame_76, __StackLayout_53, __Grid_44, __Frame_43, build_Grid_22);
#line default
#line 103 "Views\UserControls\BudgetSampleView.xaml"
// Themed binding for the delete icon, built from the dark and light values resolved just above.
__SvgCachedImage_84.SetBinding(global::FFImageLoading.Forms.CachedImage.SourceProperty, (global::Xamarin.Forms.BindingBase)ProvideMarkupValue(__MarkupExtension_AppThemeBindingExtension_81, global::FFImageLoading.Forms.CachedImage.SourceProperty, namescope, 103, 79, __SvgCachedImage_84, __Frame_76, __StackLayout_53, __Grid_44, __Frame_43, build_Grid_22));
#line default
#line 104 "Views\UserControls\BudgetSampleView.xaml"
__MarkupExtension_StaticResourceExtension_87.Key = "RoundButtonImageStyle";
#line default
#line 104 "Views\UserControls\BudgetSampleView.xaml"
__SvgCachedImage_84.SetValue(global::Xamarin.Forms.NavigableElement.StyleProperty, ProvideMarkupValue(__MarkupExtension_StaticResourceExtension_87, global::Xamarin.Forms.NavigableElement.StyleProperty, namescope, 104, 57, __SvgCachedImage_84, __Frame_76, __StackLayout_53, __Grid_44, __Frame_43, build_Grid_22));
#line default
#line 102 "Views\UserControls\BudgetSampleView.xaml"
// The delete icon becomes the frame's single child, completing the second button.
__Frame_76.SetValue(global::Xamarin.Forms.ContentView.ContentProperty, __SvgCachedImage_84);
#line default
#line 102 "Views\UserControls\BudgetSampleView.xaml"
__StackLayout_53.Children.Add(__Frame_76);
#line default
#line 96 "Views\UserControls\BudgetSampleView.xaml"
// Column 3 joins the inner grid last, after both buttons are nested.
__Grid_44.Children.Add(__StackLayout_53);
#line default
#line 66 "Views\UserControls\BudgetSampleView.xaml"
// The fully populated inner grid becomes the card's content.
__Frame_43.SetValue(global::Xamarin.Forms.ContentView.ContentProperty, __Grid_44);
#line default
#line 66 "Views\UserControls\BudgetSampleView.xaml"
// The card becomes the root's only child, inside the root's 2-unit margin.
build_Grid_22.Children.Add(__Frame_43);
#line default
// Returned as object; the caller gets the root grid with bindings attached but no binding context
// of its own set here.
return build_Grid_22;
}

            /// <summary>
            /// Resolves one markup extension for one target property. The parents array must list
            /// the target object first and then its ancestors outward, because resource and
            /// reference lookups walk it in that order.
            /// </summary>
            private object ProvideMarkupValue(global::Xamarin.Forms.Xaml.IMarkupExtension extension, object targetProperty, global::Xamarin.Forms.Internals.INameScope namescope, int line, int position, params object[] parents)
            {
                // Example: five parents and two parentValues entries give a seven-slot array, with
                // slots 0 to 4 taken from parents and 5 and 6 from parentValues.
                object[] objectAndParents = new object[parents.Length + parentValues.Length];
                global::System.Array.Copy(parents, 0, objectAndParents, 0, parents.Length);
                // The parentValues entries always go after the explicit chain, so objects outside
                // this template are searched only after every ancestor inside the row.
                global::System.Array.Copy(parentValues, 0, objectAndParents, parents.Length, parentValues.Length);
                // Exposes the first entry as the target object together with the target property,
                // and lets lookups walk the whole chain and the name scope.
                global::Xamarin.Forms.Xaml.Internals.SimpleValueTargetProvider valueTargetProvider = new global::Xamarin.Forms.Xaml.Internals.SimpleValueTargetProvider(objectAndParents, targetProperty, namescope);
                global::Xamarin.Forms.Xaml.Internals.XamlServiceProvider serviceProvider = new global::Xamarin.Forms.Xaml.Internals.XamlServiceProvider();
                serviceProvider.Add(typeof(global::Xamarin.Forms.Xaml.IProvideValueTarget), valueTargetProvider);
                // The same provider instance answers both the value target and the reference
                // service.
                serviceProvider.Add(typeof(global::Xamarin.Forms.Xaml.IReferenceProvider), valueTargetProvider);
                // The prefixes registered here let type names written with a prefix in markup map
                // to the right CLR namespaces and assemblies.
                global::Xamarin.Forms.Xaml.Internals.XmlNamespaceResolver namespaceResolver = new global::Xamarin.Forms.Xaml.Internals.XmlNamespaceResolver();
                namespaceResolver.Add("", "http://xamarin.com/schemas/2014/forms");
                namespaceResolver.Add("x", "http://schemas.microsoft.com/winfx/2009/xaml");
                namespaceResolver.Add("h", "clr-namespace:Obleza.Helpers");
                namespaceResolver.Add("forms", "clr-namespace:FFImageLoading.Svg.Forms;assembly=FFImageLoading.Svg.Forms");
                namespaceResolver.Add("viewmodels", "clr-namespace:Obleza.ViewModels.ItemManagement");
                namespaceResolver.Add("datadisplay", "clr-namespace:Obleza.ViewModels.DataDisplay");
                namespaceResolver.Add("pb", "clr-namespace:Syncfusion.XForms.ProgressBar;assembly=Syncfusion.SfProgressBar.XForms");
                // Unprefixed and prefixed type names are resolved against these namespaces, using
                // the assembly that contains ManageBudgetItemTemplate as the local assembly.
                serviceProvider.Add(typeof(global::Xamarin.Forms.Xaml.IXamlTypeResolver), new global::Xamarin.Forms.Xaml.Internals.XamlTypeResolver(namespaceResolver, global::System.Reflection.IntrospectionExtensions.GetTypeInfo(typeof(BudgetSampleView.ManageBudgetItemTemplate)).Assembly));
                // Line and position come from the caller, so an exception raised inside an
                // extension points at the originating markup location.
                serviceProvider.Add(typeof(global::Xamarin.Forms.Xaml.IXmlLineInfoProvider), new global::Xamarin.Forms.Xaml.Internals.XmlLineInfoProvider(new global::Xamarin.Forms.Xaml.XmlLineInfo(line, position)));
                // The raw value is returned. Callers cast it to BindingBase or IValueConverter
                // where needed, or pass it straight to SetValue or a Dark or Light property.
                return extension.ProvideValue(serviceProvider);
            }
        }
    }
}
