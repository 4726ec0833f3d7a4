/*
 * Builds the page's controls in code from its XAML markup, binds them to a new OverdueViewModel
 * set as the binding context, and makes the resulting grid the page content.
 */
#pragma warning disable CS0169      
namespace Obleza.Views.Tools
{
    using System;
    using System.Collections.Generic;
    using System.Reflection;
    using System.Resources;
    using System.Runtime.CompilerServices;
    using System.IO;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;
    using Xamarin.Forms.Internals;
    using Xamarin.Forms.PlatformConfiguration;
    
    
    public partial class OverduePage : global::Obleza.Helpers.InitializableContentPage
    {
        
        /// <summary>
        /// If a resource loader or XAML file provider can supply the markup, this hands off to
        /// __InitComponentRuntime and returns. Otherwise it fills grid rows 0 to 4, with the
        /// empty-list panel sharing row 3 with the list.
        /// </summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
        private void InitializeComponent()
        {
            if (global::Xamarin.Forms.Internals.ResourceLoader.IsEnabled && global::Xamarin.Forms.Internals.ResourceLoader.CanProvideContentFor(new global::Xamarin.Forms.Internals.ResourceLoader.ResourceLoadingQuery
            {
                AssemblyName = typeof(global::Obleza.Views.Tools.OverduePage).GetTypeInfo().Assembly.GetName(), 
                ResourcePath = "Views/Tools/OverduePage.xaml", 
                Instance = this
            })) {
                __InitComponentRuntime();
                return;
            }
            if (global::Xamarin.Forms.Xaml.Internals.XamlLoader.XamlFileProvider != null 
                && global::Xamarin.Forms.Xaml.Internals.XamlLoader.XamlFileProvider(this.GetType()) != null) {
                __InitComponentRuntime();
                return;
            }
            global::Obleza.Helpers.TranslateExtension __TranslateExtension1 = new global::Obleza.Helpers.TranslateExtension();
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(__TranslateExtension1, new global::System.Uri("Views\\Tools\\OverduePage.xaml;assembly=Obleza", global::System.UriKind.Relative), 11, 29);
            global::Xamarin.Forms.Xaml.StaticResourceExtension __StaticResourceExtension1 = new global::Xamarin.Forms.Xaml.StaticResourceExtension();
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(__StaticResourceExtension1, new global::System.Uri("Views\\Tools\\OverduePage.xaml;assembly=Obleza", global::System.UriKind.Relative), 12, 29);
            global::Xamarin.Forms.Xaml.StaticResourceExtension __StaticResourceExtension2 = new global::Xamarin.Forms.Xaml.StaticResourceExtension();
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(__StaticResourceExtension2, new global::System.Uri("Views\\Tools\\OverduePage.xaml;assembly=Obleza", global::System.UriKind.Relative), 12, 29);
            global::Xamarin.Forms.Xaml.AppThemeBindingExtension __AppThemeBindingExtension1 = new global::Xamarin.Forms.Xaml.AppThemeBindingExtension();
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(__AppThemeBindingExtension1, new global::System.Uri("Views\\Tools\\OverduePage.xaml;assembly=Obleza", global::System.UriKind.Relative), 12, 29);
            global::Obleza.ViewModels.Tools.OverdueViewModel __Obleza_ViewModels_Tools_OverdueViewModel1 = new global::Obleza.ViewModels.Tools.OverdueViewModel();
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(__Obleza_ViewModels_Tools_OverdueViewModel1, new global::System.Uri("Views\\Tools\\OverduePage.xaml;assembly=Obleza", global::System.UriKind.Relative), 18, 10);
            global::Xamarin.Forms.Xaml.BindingExtension __BindingExtension1 = new global::Xamarin.Forms.Xaml.BindingExtension();
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(__BindingExtension1, new global::System.Uri("Views\\Tools\\OverduePage.xaml;assembly=Obleza", global::System.UriKind.Relative), 21, 50);
            global::Obleza.Helpers.TranslateExtension __TranslateExtension2 = new global::Obleza.Helpers.TranslateExtension();
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(__TranslateExtension2, new global::System.Uri("Views\\Tools\\OverduePage.xaml;assembly=Obleza", global::System.UriKind.Relative), 24, 20);
            global::Xamarin.Forms.Xaml.StaticResourceExtension __StaticResourceExtension3 = new global::Xamarin.Forms.Xaml.StaticResourceExtension();
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(__StaticResourceExtension3, new global::System.Uri("Views\\Tools\\OverduePage.xaml;assembly=Obleza", global::System.UriKind.Relative), 25, 20);
            global::Xamarin.Forms.Label __Label1 = new global::Xamarin.Forms.Label();
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(__Label1, new global::System.Uri("Views\\Tools\\OverduePage.xaml;assembly=Obleza", global::System.UriKind.Relative), 23, 10);
            global::Xamarin.Forms.Xaml.BindingExtension __BindingExtension2 = new global::Xamarin.Forms.Xaml.BindingExtension();
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(__BindingExtension2, new global::System.Uri("Views\\Tools\\OverduePage.xaml;assembly=Obleza", global::System.UriKind.Relative), 28, 46);
            global::Obleza.Views.UserControls.AccountSelectorView __AccountSelectorView1 = new global::Obleza.Views.UserControls.AccountSelectorView();
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(__AccountSelectorView1, new global::System.Uri("Views\\Tools\\OverduePage.xaml;assembly=Obleza", global::System.UriKind.Relative), 28, 10);
            global::Xamarin.Forms.Xaml.StaticResourceExtension __StaticResourceExtension4 = new global::Xamarin.Forms.Xaml.StaticResourceExtension();
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(__StaticResourceExtension4, new global::System.Uri("Views\\Tools\\OverduePage.xaml;assembly=Obleza", global::System.UriKind.Relative), 31, 29);
            global::Xamarin.Forms.Xaml.BindingExtension __BindingExtension3 = new global::Xamarin.Forms.Xaml.BindingExtension();
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(__BindingExtension3, new global::System.Uri("Views\\Tools\\OverduePage.xaml;assembly=Obleza", global::System.UriKind.Relative), 33, 49);
            global::Xamarin.Forms.Setter __Setter1 = new global::Xamarin.Forms.Setter();
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(__Setter1, new global::System.Uri("Views\\Tools\\OverduePage.xaml;assembly=Obleza", global::System.UriKind.Relative), 34, 22);
            global::Xamarin.Forms.DataTrigger __DataTrigger1 = new global::Xamarin.Forms.DataTrigger(typeof (global::Xamarin.Forms.Frame));
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(__DataTrigger1, new global::System.Uri("Views\\Tools\\OverduePage.xaml;assembly=Obleza", global::System.UriKind.Relative), 33, 18);
            global::Xamarin.Forms.Xaml.BindingExtension __BindingExtension4 = new global::Xamarin.Forms.Xaml.BindingExtension();
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(__BindingExtension4, new global::System.Uri("Views\\Tools\\OverduePage.xaml;assembly=Obleza", global::System.UriKind.Relative), 40, 70);
            global::Xamarin.Forms.Xaml.StaticResourceExtension __StaticResourceExtension5 = new global::Xamarin.Forms.Xaml.StaticResourceExtension();
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(__StaticResourceExtension5, new global::System.Uri("Views\\Tools\\OverduePage.xaml;assembly=Obleza", global::System.UriKind.Relative), 42, 42);
            global::Xamarin.Forms.Xaml.StaticResourceExtension __StaticResourceExtension6 = new global::Xamarin.Forms.Xaml.StaticResourceExtension();
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(__StaticResourceExtension6, new global::System.Uri("Views\\Tools\\OverduePage.xaml;assembly=Obleza", global::System.UriKind.Relative), 42, 42);
            global::Xamarin.Forms.Xaml.AppThemeBindingExtension __AppThemeBindingExtension2 = new global::Xamarin.Forms.Xaml.AppThemeBindingExtension();
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(__AppThemeBindingExtension2, new global::System.Uri("Views\\Tools\\OverduePage.xaml;assembly=Obleza", global::System.UriKind.Relative), 42, 42);
            global::Xamarin.Forms.BoxView __BoxView1 = new global::Xamarin.Forms.BoxView();
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(__BoxView1, new global::System.Uri("Views\\Tools\\OverduePage.xaml;assembly=Obleza", global::System.UriKind.Relative), 41, 26);
            global::Obleza.Helpers.TranslateExtension __TranslateExtension3 = new global::Obleza.Helpers.TranslateExtension();
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(__TranslateExtension3, new global::System.Uri("Views\\Tools\\OverduePage.xaml;assembly=Obleza", global::System.UriKind.Relative), 43, 32);
            global::Xamarin.Forms.Xaml.StaticResourceExtension __StaticResourceExtension7 = new global::Xamarin.Forms.Xaml.StaticResourceExtension();
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(__StaticResourceExtension7, new global::System.Uri("Views\\Tools\\OverduePage.xaml;assembly=Obleza", global::System.UriKind.Relative), 43, 66);
            global::Xamarin.Forms.Label __Label2 = new global::Xamarin.Forms.Label();
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(__Label2, new global::System.Uri("Views\\Tools\\OverduePage.xaml;assembly=Obleza", global::System.UriKind.Relative), 43, 26);
            global::Xamarin.Forms.StackLayout __StackLayout2 = new global::Xamarin.Forms.StackLayout();
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(__StackLayout2, new global::System.Uri("Views\\Tools\\OverduePage.xaml;assembly=Obleza", global::System.UriKind.Relative), 40, 22);
            global::Xamarin.Forms.Xaml.BindingExtension __BindingExtension5 = new global::Xamarin.Forms.Xaml.BindingExtension();
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(__BindingExtension5, new global::System.Uri("Views\\Tools\\OverduePage.xaml;assembly=Obleza", global::System.UriKind.Relative), 46, 70);
            global::Xamarin.Forms.Xaml.StaticResourceExtension __StaticResourceExtension8 = new global::Xamarin.Forms.Xaml.StaticResourceExtension();
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(__StaticResourceExtension8, new global::System.Uri("Views\\Tools\\OverduePage.xaml;assembly=Obleza", global::System.UriKind.Relative), 48, 58);
            global::Xamarin.Forms.Xaml.StaticResourceExtension __StaticResourceExtension9 = new global::Xamarin.Forms.Xaml.StaticResourceExtension();
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(__StaticResourceExtension9, new global::System.Uri("Views\\Tools\\OverduePage.xaml;assembly=Obleza", global::System.UriKind.Relative), 48, 58);
            global::Xamarin.Forms.Xaml.AppThemeBindingExtension __AppThemeBindingExtension3 = new global::Xamarin.Forms.Xaml.AppThemeBindingExtension();
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(__AppThemeBindingExtension3, new global::System.Uri("Views\\Tools\\OverduePage.xaml;assembly=Obleza", global::System.UriKind.Relative), 48, 58);
            global::Xamarin.Forms.BoxView __BoxView2 = new global::Xamarin.Forms.BoxView();
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(__BoxView2, new global::System.Uri("Views\\Tools\\OverduePage.xaml;assembly=Obleza", global::System.UriKind.Relative), 47, 26);
            global::Obleza.Helpers.TranslateExtension __TranslateExtension4 = new global::Obleza.Helpers.TranslateExtension();
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(__TranslateExtension4, new global::System.Uri("Views\\Tools\\OverduePage.xaml;assembly=Obleza", global::System.UriKind.Relative), 49, 32);
            global::Xamarin.Forms.Xaml.StaticResourceExtension __StaticResourceExtension10 = new global::Xamarin.Forms.Xaml.StaticResourceExtension();
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(__StaticResourceExtension10, new global::System.Uri("Views\\Tools\\OverduePage.xaml;assembly=Obleza", global::System.UriKind.Relative), 49, 67);
            global::Xamarin.Forms.Label __Label3 = new global::Xamarin.Forms.Label();
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(__Label3, new global::System.Uri("Views\\Tools\\OverduePage.xaml;assembly=Obleza", global::System.UriKind.Relative), 49, 26);
            global::Xamarin.Forms.StackLayout __StackLayout3 = new global::Xamarin.Forms.StackLayout();
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(__StackLayout3, new global::System.Uri("Views\\Tools\\OverduePage.xaml;assembly=Obleza", global::System.UriKind.Relative), 46, 22);
            global::Xamarin.Forms.Xaml.BindingExtension __BindingExtension6 = new global::Xamarin.Forms.Xaml.BindingExtension();
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(__BindingExtension6, new global::System.Uri("Views\\Tools\\OverduePage.xaml;assembly=Obleza", global::System.UriKind.Relative), 52, 70);
            global::Xamarin.Forms.Xaml.StaticResourceExtension __StaticResourceExtension11 = new global::Xamarin.Forms.Xaml.StaticResourceExtension();
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(__StaticResourceExtension11, new global::System.Uri("Views\\Tools\\OverduePage.xaml;assembly=Obleza", global::System.UriKind.Relative), 54, 58);
            global::Xamarin.Forms.Xaml.StaticResourceExtension __StaticResourceExtension12 = new global::Xamarin.Forms.Xaml.StaticResourceExtension();
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(__StaticResourceExtension12, new global::System.Uri("Views\\Tools\\OverduePage.xaml;assembly=Obleza", global::System.UriKind.Relative), 54, 58);
            global::Xamarin.Forms.Xaml.AppThemeBindingExtension __AppThemeBindingExtension4 = new global::Xamarin.Forms.Xaml.AppThemeBindingExtension();
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(__AppThemeBindingExtension4, new global::System.Uri("Views\\Tools\\OverduePage.xaml;assembly=Obleza", global::System.UriKind.Relative), 54, 58);
            global::Xamarin.Forms.BoxView __BoxView3 = new global::Xamarin.Forms.BoxView();
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(__BoxView3, new global::System.Uri("Views\\Tools\\OverduePage.xaml;assembly=Obleza", global::System.UriKind.Relative), 53, 26);
            global::Obleza.Helpers.TranslateExtension __TranslateExtension5 = new global::Obleza.Helpers.TranslateExtension();
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(__TranslateExtension5, new global::System.Uri("Views\\Tools\\OverduePage.xaml;assembly=Obleza", global::System.UriKind.Relative), 55, 32);
            global::Xamarin.Forms.Xaml.StaticResourceExtension __StaticResourceExtension13 = new global::Xamarin.Forms.Xaml.StaticResourceExtension();
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(__StaticResourceExtension13, new global::System.Uri("Views\\Tools\\OverduePage.xaml;assembly=Obleza", global::System.UriKind.Relative), 55, 64);
            global::Xamarin.Forms.Label __Label4 = new global::Xamarin.Forms.Label();
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(__Label4, new global::System.Uri("Views\\Tools\\OverduePage.xaml;assembly=Obleza", global::System.UriKind.Relative), 55, 26);
            global::Xamarin.Forms.StackLayout __StackLayout4 = new global::Xamarin.Forms.StackLayout();
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(__StackLayout4, new global::System.Uri("Views\\Tools\\OverduePage.xaml;assembly=Obleza", global::System.UriKind.Relative), 52, 22);
            global::Xamarin.Forms.FlexLayout __FlexLayout1 = new global::Xamarin.Forms.FlexLayout();
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(__FlexLayout1, new global::System.Uri("Views\\Tools\\OverduePage.xaml;assembly=Obleza", global::System.UriKind.Relative), 38, 18);
            global::Obleza.Helpers.TranslateExtension __TranslateExtension6 = new global::Obleza.Helpers.TranslateExtension();
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(__TranslateExtension6, new global::System.Uri("Views\\Tools\\OverduePage.xaml;assembly=Obleza", global::System.UriKind.Relative), 58, 24);
            global::Xamarin.Forms.Xaml.StaticResourceExtension __StaticResourceExtension14 = new global::Xamarin.Forms.Xaml.StaticResourceExtension();
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(__StaticResourceExtension14, new global::System.Uri("Views\\Tools\\OverduePage.xaml;assembly=Obleza", global::System.UriKind.Relative), 58, 71);
            global::Xamarin.Forms.Xaml.BindingExtension __BindingExtension7 = new global::Xamarin.Forms.Xaml.BindingExtension();
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(__BindingExtension7, new global::System.Uri("Views\\Tools\\OverduePage.xaml;assembly=Obleza", global::System.UriKind.Relative), 62, 51);
            global::Xamarin.Forms.BindingCondition __BindingCondition1 = new global::Xamarin.Forms.BindingCondition();
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(__BindingCondition1, new global::System.Uri("Views\\Tools\\OverduePage.xaml;assembly=Obleza", global::System.UriKind.Relative), 62, 34);
            global::Xamarin.Forms.Xaml.BindingExtension __BindingExtension8 = new global::Xamarin.Forms.Xaml.BindingExtension();
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(__BindingExtension8, new global::System.Uri("Views\\Tools\\OverduePage.xaml;assembly=Obleza", global::System.UriKind.Relative), 63, 51);
            global::Xamarin.Forms.BindingCondition __BindingCondition2 = new global::Xamarin.Forms.BindingCondition();
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(__BindingCondition2, new global::System.Uri("Views\\Tools\\OverduePage.xaml;assembly=Obleza", global::System.UriKind.Relative), 63, 34);
            global::Xamarin.Forms.Setter __Setter2 = new global::Xamarin.Forms.Setter();
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(__Setter2, new global::System.Uri("Views\\Tools\\OverduePage.xaml;assembly=Obleza", global::System.UriKind.Relative), 65, 30);
            global::Xamarin.Forms.MultiTrigger __MultiTrigger1 = new global::Xamarin.Forms.MultiTrigger(typeof (global::Xamarin.Forms.Label));
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(__MultiTrigger1, new global::System.Uri("Views\\Tools\\OverduePage.xaml;assembly=Obleza", global::System.UriKind.Relative), 60, 26);
            global::Xamarin.Forms.Label __Label5 = new global::Xamarin.Forms.Label();
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(__Label5, new global::System.Uri("Views\\Tools\\OverduePage.xaml;assembly=Obleza", global::System.UriKind.Relative), 58, 18);
            global::Xamarin.Forms.StackLayout __StackLayout1 = new global::Xamarin.Forms.StackLayout();
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(__StackLayout1, new global::System.Uri("Views\\Tools\\OverduePage.xaml;assembly=Obleza", global::System.UriKind.Relative), 37, 14);
            global::Xamarin.Forms.Frame __Frame1 = new global::Xamarin.Forms.Frame();
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(__Frame1, new global::System.Uri("Views\\Tools\\OverduePage.xaml;assembly=Obleza", global::System.UriKind.Relative), 31, 10);
            global::Xamarin.Forms.Xaml.BindingExtension __BindingExtension9 = new global::Xamarin.Forms.Xaml.BindingExtension();
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(__BindingExtension9, new global::System.Uri("Views\\Tools\\OverduePage.xaml;assembly=Obleza", global::System.UriKind.Relative), 75, 13);
            global::Xamarin.Forms.DataTemplate __DataTemplate1 = new global::Xamarin.Forms.DataTemplate();
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(__DataTemplate1, new global::System.Uri("Views\\Tools\\OverduePage.xaml;assembly=Obleza", global::System.UriKind.Relative), 78, 18);
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(null, new global::System.Uri("Views\\Tools\\OverduePage.xaml;assembly=Obleza", global::System.UriKind.Relative), 197, 31);
            global::Xamarin.Forms.DataTemplate __DataTemplate2 = new global::Xamarin.Forms.DataTemplate();
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(__DataTemplate2, new global::System.Uri("Views\\Tools\\OverduePage.xaml;assembly=Obleza", global::System.UriKind.Relative), 197, 18);
            global::Xamarin.Forms.CollectionView __CollectionView1 = new global::Xamarin.Forms.CollectionView();
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(__CollectionView1, new global::System.Uri("Views\\Tools\\OverduePage.xaml;assembly=Obleza", global::System.UriKind.Relative), 72, 10);
            global::Xamarin.Forms.Xaml.BindingExtension __BindingExtension10 = new global::Xamarin.Forms.Xaml.BindingExtension();
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(__BindingExtension10, new global::System.Uri("Views\\Tools\\OverduePage.xaml;assembly=Obleza", global::System.UriKind.Relative), 209, 55);
            global::Xamarin.Forms.Setter __Setter3 = new global::Xamarin.Forms.Setter();
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(__Setter3, new global::System.Uri("Views\\Tools\\OverduePage.xaml;assembly=Obleza", global::System.UriKind.Relative), 210, 22);
            global::Xamarin.Forms.DataTrigger __DataTrigger2 = new global::Xamarin.Forms.DataTrigger(typeof (global::Xamarin.Forms.StackLayout));
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(__DataTrigger2, new global::System.Uri("Views\\Tools\\OverduePage.xaml;assembly=Obleza", global::System.UriKind.Relative), 209, 18);
            global::Obleza.Helpers.ImageExtension __ImageExtension1 = new global::Obleza.Helpers.ImageExtension();
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(__ImageExtension1, new global::System.Uri("Views\\Tools\\OverduePage.xaml;assembly=Obleza", global::System.UriKind.Relative), 213, 32);
            global::FFImageLoading.Svg.Forms.SvgCachedImage __SvgCachedImage1 = new global::FFImageLoading.Svg.Forms.SvgCachedImage();
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(__SvgCachedImage1, new global::System.Uri("Views\\Tools\\OverduePage.xaml;assembly=Obleza", global::System.UriKind.Relative), 213, 14);
            global::Obleza.Helpers.TranslateExtension __TranslateExtension7 = new global::Obleza.Helpers.TranslateExtension();
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(__TranslateExtension7, new global::System.Uri("Views\\Tools\\OverduePage.xaml;assembly=Obleza", global::System.UriKind.Relative), 214, 20);
            global::Xamarin.Forms.Xaml.StaticResourceExtension __StaticResourceExtension15 = new global::Xamarin.Forms.Xaml.StaticResourceExtension();
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(__StaticResourceExtension15, new global::System.Uri("Views\\Tools\\OverduePage.xaml;assembly=Obleza", global::System.UriKind.Relative), 215, 25);
            global::Xamarin.Forms.Label __Label6 = new global::Xamarin.Forms.Label();
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(__Label6, new global::System.Uri("Views\\Tools\\OverduePage.xaml;assembly=Obleza", global::System.UriKind.Relative), 214, 14);
            global::Xamarin.Forms.StackLayout __StackLayout5 = new global::Xamarin.Forms.StackLayout();
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(__StackLayout5, new global::System.Uri("Views\\Tools\\OverduePage.xaml;assembly=Obleza", global::System.UriKind.Relative), 207, 10);
            global::Xamarin.Forms.Xaml.StaticResourceExtension __StaticResourceExtension16 = new global::Xamarin.Forms.Xaml.StaticResourceExtension();
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(__StaticResourceExtension16, new global::System.Uri("Views\\Tools\\OverduePage.xaml;assembly=Obleza", global::System.UriKind.Relative), 218, 29);
            global::Xamarin.Forms.Xaml.StaticResourceExtension __StaticResourceExtension17 = new global::Xamarin.Forms.Xaml.StaticResourceExtension();
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(__StaticResourceExtension17, new global::System.Uri("Views\\Tools\\OverduePage.xaml;assembly=Obleza", global::System.UriKind.Relative), 219, 20);
            global::Xamarin.Forms.Xaml.StaticResourceExtension __StaticResourceExtension18 = new global::Xamarin.Forms.Xaml.StaticResourceExtension();
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(__StaticResourceExtension18, new global::System.Uri("Views\\Tools\\OverduePage.xaml;assembly=Obleza", global::System.UriKind.Relative), 219, 20);
            global::Xamarin.Forms.Xaml.AppThemeBindingExtension __AppThemeBindingExtension5 = new global::Xamarin.Forms.Xaml.AppThemeBindingExtension();
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(__AppThemeBindingExtension5, new global::System.Uri("Views\\Tools\\OverduePage.xaml;assembly=Obleza", global::System.UriKind.Relative), 219, 20);
            global::Xamarin.Forms.Xaml.BindingExtension __BindingExtension11 = new global::Xamarin.Forms.Xaml.BindingExtension();
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(__BindingExtension11, new global::System.Uri("Views\\Tools\\OverduePage.xaml;assembly=Obleza", global::System.UriKind.Relative), 222, 49);
            global::Xamarin.Forms.Setter __Setter4 = new global::Xamarin.Forms.Setter();
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(__Setter4, new global::System.Uri("Views\\Tools\\OverduePage.xaml;assembly=Obleza", global::System.UriKind.Relative), 223, 22);
            global::Xamarin.Forms.DataTrigger __DataTrigger3 = new global::Xamarin.Forms.DataTrigger(typeof (global::Xamarin.Forms.Frame));
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(__DataTrigger3, new global::System.Uri("Views\\Tools\\OverduePage.xaml;assembly=Obleza", global::System.UriKind.Relative), 222, 18);
            global::Xamarin.Forms.ColumnDefinition __ColumnDefinition1 = new global::Xamarin.Forms.ColumnDefinition();
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(__ColumnDefinition1, new global::System.Uri("Views\\Tools\\OverduePage.xaml;assembly=Obleza", global::System.UriKind.Relative), 228, 22);
            global::Xamarin.Forms.ColumnDefinition __ColumnDefinition2 = new global::Xamarin.Forms.ColumnDefinition();
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(__ColumnDefinition2, new global::System.Uri("Views\\Tools\\OverduePage.xaml;assembly=Obleza", global::System.UriKind.Relative), 229, 22);
            global::Obleza.Helpers.TranslateExtension __TranslateExtension8 = new global::Obleza.Helpers.TranslateExtension();
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(__TranslateExtension8, new global::System.Uri("Views\\Tools\\OverduePage.xaml;assembly=Obleza", global::System.UriKind.Relative), 232, 24);
            global::Xamarin.Forms.Xaml.StaticResourceExtension __StaticResourceExtension19 = new global::Xamarin.Forms.Xaml.StaticResourceExtension();
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(__StaticResourceExtension19, new global::System.Uri("Views\\Tools\\OverduePage.xaml;assembly=Obleza", global::System.UriKind.Relative), 233, 24);
            global::Xamarin.Forms.Label __Label7 = new global::Xamarin.Forms.Label();
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(__Label7, new global::System.Uri("Views\\Tools\\OverduePage.xaml;assembly=Obleza", global::System.UriKind.Relative), 232, 18);
            global::Xamarin.Forms.Xaml.StaticResourceExtension __StaticResourceExtension20 = new global::Xamarin.Forms.Xaml.StaticResourceExtension();
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(__StaticResourceExtension20, new global::System.Uri("Views\\Tools\\OverduePage.xaml;assembly=Obleza", global::System.UriKind.Relative), 234, 40);
            global::Xamarin.Forms.Xaml.BindingExtension __BindingExtension12 = new global::Xamarin.Forms.Xaml.BindingExtension();
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(__BindingExtension12, new global::System.Uri("Views\\Tools\\OverduePage.xaml;assembly=Obleza", global::System.UriKind.Relative), 234, 40);
            global::Xamarin.Forms.Xaml.StaticResourceExtension __StaticResourceExtension21 = new global::Xamarin.Forms.Xaml.StaticResourceExtension();
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(__StaticResourceExtension21, new global::System.Uri("Views\\Tools\\OverduePage.xaml;assembly=Obleza", global::System.UriKind.Relative), 236, 105);
            global::Xamarin.Forms.Xaml.StaticResourceExtension __StaticResourceExtension22 = new global::Xamarin.Forms.Xaml.StaticResourceExtension();
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(__StaticResourceExtension22, new global::System.Uri("Views\\Tools\\OverduePage.xaml;assembly=Obleza", global::System.UriKind.Relative), 237, 57);
            global::Xamarin.Forms.Label __Label8 = new global::Xamarin.Forms.Label();
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(__Label8, new global::System.Uri("Views\\Tools\\OverduePage.xaml;assembly=Obleza", global::System.UriKind.Relative), 234, 18);
            global::Xamarin.Forms.Grid __Grid1 = new global::Xamarin.Forms.Grid();
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(__Grid1, new global::System.Uri("Views\\Tools\\OverduePage.xaml;assembly=Obleza", global::System.UriKind.Relative), 226, 14);
            global::Xamarin.Forms.Frame __Frame2 = new global::Xamarin.Forms.Frame();
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(__Frame2, new global::System.Uri("Views\\Tools\\OverduePage.xaml;assembly=Obleza", global::System.UriKind.Relative), 218, 10);
            global::Xamarin.Forms.Xaml.BindingExtension __BindingExtension13 = new global::Xamarin.Forms.Xaml.BindingExtension();
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(__BindingExtension13, new global::System.Uri("Views\\Tools\\OverduePage.xaml;assembly=Obleza", global::System.UriKind.Relative), 242, 52);
            global::Obleza.Views.UserControls.BusyView __BusyView1 = new global::Obleza.Views.UserControls.BusyView();
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(__BusyView1, new global::System.Uri("Views\\Tools\\OverduePage.xaml;assembly=Obleza", global::System.UriKind.Relative), 242, 10);
            global::Xamarin.Forms.Xaml.BindingExtension __BindingExtension14 = new global::Xamarin.Forms.Xaml.BindingExtension();
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(__BindingExtension14, new global::System.Uri("Views\\Tools\\OverduePage.xaml;assembly=Obleza", global::System.UriKind.Relative), 244, 82);
            global::Obleza.Views.UserControls.SyncStatusView __SyncStatusView1 = new global::Obleza.Views.UserControls.SyncStatusView();
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(__SyncStatusView1, new global::System.Uri("Views\\Tools\\OverduePage.xaml;assembly=Obleza", global::System.UriKind.Relative), 244, 10);
            global::Xamarin.Forms.Grid __content = new global::Xamarin.Forms.Grid();
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(__content, new global::System.Uri("Views\\Tools\\OverduePage.xaml;assembly=Obleza", global::System.UriKind.Relative), 21, 6);
            global::Obleza.Views.Tools.OverduePage __parentOblezaViewsToolsOverduePage = this;
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(this, new global::System.Uri("Views\\Tools\\OverduePage.xaml;assembly=Obleza", global::System.UriKind.Relative), 2, 2);
            global::Xamarin.Forms.Internals.INameScope __nameScope = global::Xamarin.Forms.Internals.NameScope.GetNameScope(__parentOblezaViewsToolsOverduePage);
            if (__nameScope == null)
            {
                __nameScope = new global::Xamarin.Forms.Internals.NameScope();
            }
            global::Xamarin.Forms.Internals.NameScope.SetNameScope(__parentOblezaViewsToolsOverduePage, __nameScope);
            __nameScope.RegisterName("transactionsCollectionView", __CollectionView1);
            if ((__CollectionView1.StyleId == null))
            {
                __CollectionView1.StyleId = "transactionsCollectionView";
            }
            this.transactionsCollectionView = __CollectionView1;
            __TranslateExtension1.Text = "OverdueBillsString";
            global::Obleza.Helpers.TranslateExtension __valueProvider = __TranslateExtension1;
            global::Xamarin.Forms.Xaml.Internals.XamlServiceProvider __serviceProvider = new global::Xamarin.Forms.Xaml.Internals.XamlServiceProvider();
            System.Type targetType;
            global::Xamarin.Forms.Xaml.Internals.SimpleValueTargetProvider __vtpr;
            System.Object __vp;
            System.Object __value;
            targetType = typeof(global::Xamarin.Forms.Xaml.IProvideValueTarget);
            __vp = __valueProvider;
            __vtpr = new global::Xamarin.Forms.Xaml.Internals.SimpleValueTargetProvider(new object[] {
                            __parentOblezaViewsToolsOverduePage}, global::Xamarin.Forms.Page.TitleProperty, __nameScope);
            __serviceProvider.Add(targetType, __vtpr);
            __serviceProvider.Add(typeof(global::Xamarin.Forms.Xaml.IReferenceProvider), __vtpr);
            var __typeArgs = new global::Xamarin.Forms.Xaml.Internals.XmlNamespaceResolver();
            __typeArgs.Add("", "http://xamarin.com/schemas/2014/forms");
            __typeArgs.Add("x", "http://schemas.microsoft.com/winfx/2009/xaml");
            __typeArgs.Add("h", "clr-namespace:Obleza.Helpers");
            __typeArgs.Add("viewmodels", "clr-namespace:Obleza.ViewModels.Tools");
            __typeArgs.Add("datadisplay", "clr-namespace:Obleza.ViewModels.DataDisplay");
            __typeArgs.Add("android", "clr-namespace:Xamarin.Forms.PlatformConfiguration.AndroidSpecific;assembly=Xamarin.Forms.Core");
            __typeArgs.Add("ff", "clr-namespace:FFImageLoading.Svg.Forms;assembly=FFImageLoading.Svg.Forms");
            __typeArgs.Add("enum", "clr-namespace:Obleza.Contracts.Enums");
            __typeArgs.Add("uc", "clr-namespace:Obleza.Views.UserControls");
            __serviceProvider.Add(typeof(global::Xamarin.Forms.Xaml.IXamlTypeResolver), new global::Xamarin.Forms.Xaml.Internals.XamlTypeResolver(__typeArgs, typeof(global::Obleza.Views.Tools.OverduePage).GetTypeInfo().Assembly));
            __serviceProvider.Add(typeof(global::Xamarin.Forms.Xaml.IXmlLineInfoProvider), new global::Xamarin.Forms.Xaml.Internals.XmlLineInfoProvider(new global::Xamarin.Forms.Xaml.XmlLineInfo(11, 29)));
            __value = __valueProvider.ProvideValue(__serviceProvider);
            __parentOblezaViewsToolsOverduePage.Title = ((string)(__value));
            __StaticResourceExtension1.Key = "PageBackground_Dark";
            global::Xamarin.Forms.Xaml.StaticResourceExtension __valueProvider1 = __StaticResourceExtension1;
            global::Xamarin.Forms.Xaml.Internals.XamlServiceProvider __serviceProvider1 = new global::Xamarin.Forms.Xaml.Internals.XamlServiceProvider();
            System.Type targetType1;
            global::Xamarin.Forms.Xaml.Internals.SimpleValueTargetProvider __vtpr1;
            System.Object __vp1;
            System.Object __value1;
            targetType1 = typeof(global::Xamarin.Forms.Xaml.IProvideValueTarget);
            __vp1 = __valueProvider1;
            __vtpr1 = new global::Xamarin.Forms.Xaml.Internals.SimpleValueTargetProvider(new object[] {
                            __AppThemeBindingExtension1,
                            __parentOblezaViewsToolsOverduePage}, typeof(global::Xamarin.Forms.Xaml.AppThemeBindingExtension).GetRuntimeProperty("Dark"), __nameScope);
            __serviceProvider1.Add(targetType1, __vtpr1);
            __serviceProvider1.Add(typeof(global::Xamarin.Forms.Xaml.IReferenceProvider), __vtpr1);
            var __typeArgs1 = new global::Xamarin.Forms.Xaml.Internals.XmlNamespaceResolver();
            __typeArgs1.Add("", "http://xamarin.com/schemas/2014/forms");
            __typeArgs1.Add("x", "http://schemas.microsoft.com/winfx/2009/xaml");
            __typeArgs1.Add("h", "clr-namespace:Obleza.Helpers");
            __typeArgs1.Add("viewmodels", "clr-namespace:Obleza.ViewModels.Tools");
            __typeArgs1.Add("datadisplay", "clr-namespace:Obleza.ViewModels.DataDisplay");
            __typeArgs1.Add("android", "clr-namespace:Xamarin.Forms.PlatformConfiguration.AndroidSpecific;assembly=Xamarin.Forms.Core");
            __typeArgs1.Add("ff", "clr-namespace:FFImageLoading.Svg.Forms;assembly=FFImageLoading.Svg.Forms");
            __typeArgs1.Add("enum", "clr-namespace:Obleza.Contracts.Enums");
            __typeArgs1.Add("uc", "clr-namespace:Obleza.Views.UserControls");
            __serviceProvider1.Add(typeof(global::Xamarin.Forms.Xaml.IXamlTypeResolver), new global::Xamarin.Forms.Xaml.Internals.XamlTypeResolver(__typeArgs1, typeof(global::Obleza.Views.Tools.OverduePage).GetTypeInfo().Assembly));
            __serviceProvider1.Add(typeof(global::Xamarin.Forms.Xaml.IXmlLineInfoProvider), new global::Xamarin.Forms.Xaml.Internals.XmlLineInfoProvider(new global::Xamarin.Forms.Xaml.XmlLineInfo(12, 29)));
            __value1 = __valueProvider1.ProvideValue(__serviceProvider1);
            __AppThemeBindingExtension1.Dark = __value1;
            __StaticResourceExtension2.Key = "PageBackground_Light";
            global::Xamarin.Forms.Xaml.StaticResourceExtension __valueProvider2 = __StaticResourceExtension2;
            global::Xamarin.Forms.Xaml.Internals.XamlServiceProvider __serviceProvider2 = new global::Xamarin.Forms.Xaml.Internals.XamlServiceProvider();
            System.Type targetType2;
            global::Xamarin.Forms.Xaml.Internals.SimpleValueTargetProvider __vtpr2;
            System.Object __vp2;
            System.Object __value2;
            targetType2 = typeof(global::Xamarin.Forms.Xaml.IProvideValueTarget);
            __vp2 = __valueProvider2;
            __vtpr2 = new global::Xamarin.Forms.Xaml.Internals.SimpleValueTargetProvider(new object[] {
                            __AppThemeBindingExtension1,
                            __parentOblezaViewsToolsOverduePage}, typeof(global::Xamarin.Forms.Xaml.AppThemeBindingExtension).GetRuntimeProperty("Light"), __nameScope);
            __serviceProvider2.Add(targetType2, __vtpr2);
            __serviceProvider2.Add(typeof(global::Xamarin.Forms.Xaml.IReferenceProvider), __vtpr2);
            var __typeArgs2 = new global::Xamarin.Forms.Xaml.Internals.XmlNamespaceResolver();
            __typeArgs2.Add("", "http://xamarin.com/schemas/2014/forms");
            __typeArgs2.Add("x", "http://schemas.microsoft.com/winfx/2009/xaml");
            __typeArgs2.Add("h", "clr-namespace:Obleza.Helpers");
            __typeArgs2.Add("viewmodels", "clr-namespace:Obleza.ViewModels.Tools");
            __typeArgs2.Add("datadisplay", "clr-namespace:Obleza.ViewModels.DataDisplay");
            __typeArgs2.Add("android", "clr-namespace:Xamarin.Forms.PlatformConfiguration.AndroidSpecific;assembly=Xamarin.Forms.Core");
            __typeArgs2.Add("ff", "clr-namespace:FFImageLoading.Svg.Forms;assembly=FFImageLoading.Svg.Forms");
            __typeArgs2.Add("enum", "clr-namespace:Obleza.Contracts.Enums");
            __typeArgs2.Add("uc", "clr-namespace:Obleza.Views.UserControls");
            __serviceProvider2.Add(typeof(global::Xamarin.Forms.Xaml.IXamlTypeResolver), new global::Xamarin.Forms.Xaml.Internals.XamlTypeResolver(__typeArgs2, typeof(global::Obleza.Views.Tools.OverduePage).GetTypeInfo().Assembly));
            __serviceProvider2.Add(typeof(global::Xamarin.Forms.Xaml.IXmlLineInfoProvider), new global::Xamarin.Forms.Xaml.Internals.XmlLineInfoProvider(new global::Xamarin.Forms.Xaml.XmlLineInfo(12, 29)));
            __value2 = __valueProvider2.ProvideValue(__serviceProvider2);
            __AppThemeBindingExtension1.Light = __value2;
            global::Xamarin.Forms.Xaml.AppThemeBindingExtension __valueProvider3 = __AppThemeBindingExtension1;
            global::Xamarin.Forms.Xaml.Internals.XamlServiceProvider __serviceProvider3 = new global::Xamarin.Forms.Xaml.Internals.XamlServiceProvider();
            System.Type targetType3;
            global::Xamarin.Forms.Xaml.Internals.SimpleValueTargetProvider __vtpr3;
            System.Object __vp3;
            System.Object __value3;
            targetType3 = typeof(global::Xamarin.Forms.Xaml.IProvideValueTarget);
            __vp3 = __valueProvider3;
            __vtpr3 = new global::Xamarin.Forms.Xaml.Internals.SimpleValueTargetProvider(new object[] {
                            __parentOblezaViewsToolsOverduePage}, global::Xamarin.Forms.VisualElement.BackgroundColorProperty, __nameScope);
            __serviceProvider3.Add(targetType3, __vtpr3);
            __serviceProvider3.Add(typeof(global::Xamarin.Forms.Xaml.IReferenceProvider), __vtpr3);
            var __typeArgs3 = new global::Xamarin.Forms.Xaml.Internals.XmlNamespaceResolver();
            __typeArgs3.Add("", "http://xamarin.com/schemas/2014/forms");
            __typeArgs3.Add("x", "http://schemas.microsoft.com/winfx/2009/xaml");
            __typeArgs3.Add("h", "clr-namespace:Obleza.Helpers");
            __typeArgs3.Add("viewmodels", "clr-namespace:Obleza.ViewModels.Tools");
            __typeArgs3.Add("datadisplay", "clr-namespace:Obleza.ViewModels.DataDisplay");
            __typeArgs3.Add("android", "clr-namespace:Xamarin.Forms.PlatformConfiguration.AndroidSpecific;assembly=Xamarin.Forms.Core");
            __typeArgs3.Add("ff", "clr-namespace:FFImageLoading.Svg.Forms;assembly=FFImageLoading.Svg.Forms");
            __typeArgs3.Add("enum", "clr-namespace:Obleza.Contracts.Enums");
            __typeArgs3.Add("uc", "clr-namespace:Obleza.Views.UserControls");
            __serviceProvider3.Add(typeof(global::Xamarin.Forms.Xaml.IXamlTypeResolver), new global::Xamarin.Forms.Xaml.Internals.XamlTypeResolver(__typeArgs3, typeof(global::Obleza.Views.Tools.OverduePage).GetTypeInfo().Assembly));
            __serviceProvider3.Add(typeof(global::Xamarin.Forms.Xaml.IXmlLineInfoProvider), new global::Xamarin.Forms.Xaml.Internals.XmlLineInfoProvider(new global::Xamarin.Forms.Xaml.XmlLineInfo(12, 29)));
            global::Xamarin.Forms.BindingBase __binding = ((global::Xamarin.Forms.Xaml.IMarkupExtension<global::Xamarin.Forms.BindingBase>)__valueProvider3).ProvideValue(__serviceProvider3);
            __parentOblezaViewsToolsOverduePage.SetBinding(global::Xamarin.Forms.VisualElement.BackgroundColorProperty, __binding);
            __parentOblezaViewsToolsOverduePage.SetValue(global::Xamarin.Forms.Shell.NavBarIsVisibleProperty, (bool)(true));
            __parentOblezaViewsToolsOverduePage.SetValue(global::Xamarin.Forms.Shell.TabBarIsVisibleProperty, (bool)(false));
            __parentOblezaViewsToolsOverduePage.SetValue(global::Xamarin.Forms.BindableObject.BindingContextProperty, __Obleza_ViewModels_Tools_OverdueViewModel1);
            __content.SetValue(global::Xamarin.Forms.Grid.RowDefinitionsProperty, new global::Xamarin.Forms.RowDefinitionCollectionTypeConverter().ConvertFromInvariantString("Auto,Auto,Auto,*,Auto"));
            __BindingExtension1.Path = "GridMargin";
            __BindingExtension1.TypedBinding = new global::Xamarin.Forms.Internals.TypedBinding<global::Obleza.ViewModels.Tools.OverdueViewModel, global::Xamarin.Forms.Thickness>(
                (_) => ValueTuple.Create(((global::Obleza.ViewModels.Tools.OverdueViewModel)_).GridMargin, true), 
                (_, value) => ((global::Obleza.ViewModels.Tools.OverdueViewModel)_).GridMargin = value, 
                new global::System.Tuple<global::System.Func<global::Obleza.ViewModels.Tools.OverdueViewModel, object>, string>[] {
                    new global::System.Tuple<global::System.Func<global::Obleza.ViewModels.Tools.OverdueViewModel, object>, string>(
                        (__ctx__) => __ctx__, "GridMargin")});
            global::Xamarin.Forms.BindingBase __binding1 = ((global::Xamarin.Forms.Xaml.IMarkupExtension<global::Xamarin.Forms.BindingBase>)__BindingExtension1).ProvideValue(null);
            __content.SetBinding(global::Xamarin.Forms.View.MarginProperty, __binding1);
            __Label1.SetValue(global::Xamarin.Forms.Grid.RowProperty, (int)(0));
            __TranslateExtension2.Text = "OverdueDateMessageString";
            global::Obleza.Helpers.TranslateExtension __valueProvider4 = __TranslateExtension2;
            global::Xamarin.Forms.Xaml.Internals.XamlServiceProvider __serviceProvider4 = new global::Xamarin.Forms.Xaml.Internals.XamlServiceProvider();
            System.Type targetType4;
            global::Xamarin.Forms.Xaml.Internals.SimpleValueTargetProvider __vtpr4;
            System.Object __vp4;
            System.Object __value4;
            targetType4 = typeof(global::Xamarin.Forms.Xaml.IProvideValueTarget);
            __vp4 = __valueProvider4;
            __vtpr4 = new global::Xamarin.Forms.Xaml.Internals.SimpleValueTargetProvider(new object[] {
                            __Label1,
                            __content,
                            __parentOblezaViewsToolsOverduePage}, global::Xamarin.Forms.Label.TextProperty, __nameScope);
            __serviceProvider4.Add(targetType4, __vtpr4);
            __serviceProvider4.Add(typeof(global::Xamarin.Forms.Xaml.IReferenceProvider), __vtpr4);
            var __typeArgs4 = new global::Xamarin.Forms.Xaml.Internals.XmlNamespaceResolver();
            __typeArgs4.Add("", "http://xamarin.com/schemas/2014/forms");
            __typeArgs4.Add("x", "http://schemas.microsoft.com/winfx/2009/xaml");
            __typeArgs4.Add("h", "clr-namespace:Obleza.Helpers");
            __typeArgs4.Add("viewmodels", "clr-namespace:Obleza.ViewModels.Tools");
            __typeArgs4.Add("datadisplay", "clr-namespace:Obleza.ViewModels.DataDisplay");
            __typeArgs4.Add("android", "clr-namespace:Xamarin.Forms.PlatformConfiguration.AndroidSpecific;assembly=Xamarin.Forms.Core");
            __typeArgs4.Add("ff", "clr-namespace:FFImageLoading.Svg.Forms;assembly=FFImageLoading.Svg.Forms");
            __typeArgs4.Add("enum", "clr-namespace:Obleza.Contracts.Enums");
            __typeArgs4.Add("uc", "clr-namespace:Obleza.Views.UserControls");
            __serviceProvider4.Add(typeof(global::Xamarin.Forms.Xaml.IXamlTypeResolver), new global::Xamarin.Forms.Xaml.Internals.XamlTypeResolver(__typeArgs4, typeof(global::Obleza.Views.Tools.OverduePage).GetTypeInfo().Assembly));
            __serviceProvider4.Add(typeof(global::Xamarin.Forms.Xaml.IXmlLineInfoProvider), new global::Xamarin.Forms.Xaml.Internals.XmlLineInfoProvider(new global::Xamarin.Forms.Xaml.XmlLineInfo(24, 20)));
            __value4 = __valueProvider4.ProvideValue(__serviceProvider4);
            __Label1.Text = ((string)(__value4));
            __StaticResourceExtension3.Key = "InfoLabelStyle";
            global::Xamarin.Forms.Xaml.StaticResourceExtension __valueProvider5 = __StaticResourceExtension3;
            global::Xamarin.Forms.Xaml.Internals.XamlServiceProvider __serviceProvider5 = new global::Xamarin.Forms.Xaml.Internals.XamlServiceProvider();
            System.Type targetType5;
            global::Xamarin.Forms.Xaml.Internals.SimpleValueTargetProvider __vtpr5;
            System.Object __vp5;
            System.Object __value5;
            targetType5 = typeof(global::Xamarin.Forms.Xaml.IProvideValueTarget);
            __vp5 = __valueProvider5;
            __vtpr5 = new global::Xamarin.Forms.Xaml.Internals.SimpleValueTargetProvider(new object[] {
                            __Label1,
                            __content,
                            __parentOblezaViewsToolsOverduePage}, global::Xamarin.Forms.VisualElement.StyleProperty, __nameScope);
            __serviceProvider5.Add(targetType5, __vtpr5);
            __serviceProvider5.Add(typeof(global::Xamarin.Forms.Xaml.IReferenceProvider), __vtpr5);
            var __typeArgs5 = new global::Xamarin.Forms.Xaml.Internals.XmlNamespaceResolver();
            __typeArgs5.Add("", "http://xamarin.com/schemas/2014/forms");
            __typeArgs5.Add("x", "http://schemas.microsoft.com/winfx/2009/xaml");
            __typeArgs5.Add("h", "clr-namespace:Obleza.Helpers");
            __typeArgs5.Add("viewmodels", "clr-namespace:Obleza.ViewModels.Tools");
            __typeArgs5.Add("datadisplay", "clr-namespace:Obleza.ViewModels.DataDisplay");
            __typeArgs5.Add("android", "clr-namespace:Xamarin.Forms.PlatformConfiguration.AndroidSpecific;assembly=Xamarin.Forms.Core");
            __typeArgs5.Add("ff", "clr-namespace:FFImageLoading.Svg.Forms;assembly=FFImageLoading.Svg.Forms");
            __typeArgs5.Add("enum", "clr-namespace:Obleza.Contracts.Enums");
            __typeArgs5.Add("uc", "clr-namespace:Obleza.Views.UserControls");
            __serviceProvider5.Add(typeof(global::Xamarin.Forms.Xaml.IXamlTypeResolver), new global::Xamarin.Forms.Xaml.Internals.XamlTypeResolver(__typeArgs5, typeof(global::Obleza.Views.Tools.OverduePage).GetTypeInfo().Assembly));
            __serviceProvider5.Add(typeof(global::Xamarin.Forms.Xaml.IXmlLineInfoProvider), new global::Xamarin.Forms.Xaml.Internals.XmlLineInfoProvider(new global::Xamarin.Forms.Xaml.XmlLineInfo(25, 20)));
            __value5 = __valueProvider5.ProvideValue(__serviceProvider5);
            __Label1.Style = (global::Xamarin.Forms.Style)(__value5);
            __content.Children.Add(__Label1);
            __AccountSelectorView1.SetValue(global::Xamarin.Forms.Grid.RowProperty, (int)(1));
            __BindingExtension2.Path = "AccountSelector";
            __BindingExtension2.TypedBinding = new global::Xamarin.Forms.Internals.TypedBinding<global::Obleza.ViewModels.Tools.OverdueViewModel, global::Obleza.ViewModels.UserControls.AccountSelectorViewModel>(
                (_) => ValueTuple.Create(((global::Obleza.ViewModels.Tools.OverdueViewModel)_).AccountSelector, true), 
                null, 
                new global::System.Tuple<global::System.Func<global::Obleza.ViewModels.Tools.OverdueViewModel, object>, string>[] {
                    new global::System.Tuple<global::System.Func<global::Obleza.ViewModels.Tools.OverdueViewModel, object>, string>(
                        (__ctx__) => __ctx__, "AccountSelector")});
            global::Xamarin.Forms.BindingBase __binding2 = ((global::Xamarin.Forms.Xaml.IMarkupExtension<global::Xamarin.Forms.BindingBase>)__BindingExtension2).ProvideValue(null);
            __AccountSelectorView1.SetBinding(global::Xamarin.Forms.BindableObject.BindingContextProperty, __binding2);
            __content.Children.Add(__AccountSelectorView1);
            __Frame1.SetValue(global::Xamarin.Forms.Grid.RowProperty, (int)(2));
            __StaticResourceExtension4.Key = "LegendFrameStyle";
            global::Xamarin.Forms.Xaml.StaticResourceExtension __valueProvider6 = __StaticResourceExtension4;
            global::Xamarin.Forms.Xaml.Internals.XamlServiceProvider __serviceProvider6 = new global::Xamarin.Forms.Xaml.Internals.XamlServiceProvider();
            System.Type targetType6;
            global::Xamarin.Forms.Xaml.Internals.SimpleValueTargetProvider __vtpr6;
            System.Object __vp6;
            System.Object __value6;
            targetType6 = typeof(global::Xamarin.Forms.Xaml.IProvideValueTarget);
            __vp6 = __valueProvider6;
            __vtpr6 = new global::Xamarin.Forms.Xaml.Internals.SimpleValueTargetProvider(new object[] {
                            __Frame1,
                            __content,
                            __parentOblezaViewsToolsOverduePage}, global::Xamarin.Forms.VisualElement.StyleProperty, __nameScope);
            __serviceProvider6.Add(targetType6, __vtpr6);
            __serviceProvider6.Add(typeof(global::Xamarin.Forms.Xaml.IReferenceProvider), __vtpr6);
            var __typeArgs6 = new global::Xamarin.Forms.Xaml.Internals.XmlNamespaceResolver();
            __typeArgs6.Add("", "http://xamarin.com/schemas/2014/forms");
            __typeArgs6.Add("x", "http://schemas.microsoft.com/winfx/2009/xaml");
            __typeArgs6.Add("h", "clr-namespace:Obleza.Helpers");
            __typeArgs6.Add("viewmodels", "clr-namespace:Obleza.ViewModels.Tools");
            __typeArgs6.Add("datadisplay", "clr-namespace:Obleza.ViewModels.DataDisplay");
            __typeArgs6.Add("android", "clr-namespace:Xamarin.Forms.PlatformConfiguration.AndroidSpecific;assembly=Xamarin.Forms.Core");
            __typeArgs6.Add("ff", "clr-namespace:FFImageLoading.Svg.Forms;assembly=FFImageLoading.Svg.Forms");
            __typeArgs6.Add("enum", "clr-namespace:Obleza.Contracts.Enums");
            __typeArgs6.Add("uc", "clr-namespace:Obleza.Views.UserControls");
            __serviceProvider6.Add(typeof(global::Xamarin.Forms.Xaml.IXamlTypeResolver), new global::Xamarin.Forms.Xaml.Internals.XamlTypeResolver(__typeArgs6, typeof(global::Obleza.Views.Tools.OverduePage).GetTypeInfo().Assembly));
            __serviceProvider6.Add(typeof(global::Xamarin.Forms.Xaml.IXmlLineInfoProvider), new global::Xamarin.Forms.Xaml.Internals.XmlLineInfoProvider(new global::Xamarin.Forms.Xaml.XmlLineInfo(31, 29)));
            __value6 = __valueProvider6.ProvideValue(__serviceProvider6);
            __Frame1.Style = (global::Xamarin.Forms.Style)(__value6);
            __Frame1.SetValue(global::Xamarin.Forms.View.MarginProperty, new global::Xamarin.Forms.Thickness(8, 8, 8, 0));
            __Frame1.SetValue(global::Xamarin.Forms.Layout.PaddingProperty, new global::Xamarin.Forms.Thickness(2));
            __BindingExtension3.Path = "IsItemsEmpty";
            global::Xamarin.Forms.BindingBase __binding3 = ((global::Xamarin.Forms.Xaml.IMarkupExtension<global::Xamarin.Forms.BindingBase>)__BindingExtension3).ProvideValue(null);
            __DataTrigger1.Binding = __binding3;
            __DataTrigger1.Value = "True";
            __Setter1.Property = global::Xamarin.Forms.VisualElement.IsVisibleProperty;
            __Setter1.Value = "False";
            __Setter1.Value = new global::Xamarin.Forms.VisualElement.VisibilityConverter().ConvertFromInvariantString("False");
            __DataTrigger1.Setters.Add(__Setter1);
            ((global::System.Collections.Generic.ICollection<global::Xamarin.Forms.TriggerBase>)(__Frame1.GetValue(global::Xamarin.Forms.VisualElement.TriggersProperty))).Add(__DataTrigger1);
            __StackLayout1.SetValue(global::Xamarin.Forms.StackLayout.OrientationProperty, global::Xamarin.Forms.StackOrientation.Vertical);
            __FlexLayout1.SetValue(global::Xamarin.Forms.FlexLayout.DirectionProperty, new global::Xamarin.Forms.FlexDirectionTypeConverter().ConvertFromInvariantString("Row"));
            __FlexLayout1.SetValue(global::Xamarin.Forms.FlexLayout.WrapProperty, new global::Xamarin.Forms.FlexWrapTypeConverter().ConvertFromInvariantString("Wrap"));
            __FlexLayout1.SetValue(global::Xamarin.Forms.FlexLayout.AlignItemsProperty, new global::Xamarin.Forms.FlexAlignItemsTypeConverter().ConvertFromInvariantString("Start"));
            __FlexLayout1.SetValue(global::Xamarin.Forms.FlexLayout.JustifyContentProperty, new global::Xamarin.Forms.FlexJustifyTypeConverter().ConvertFromInvariantString("Start"));
            __FlexLayout1.SetValue(global::Xamarin.Forms.FlexLayout.AlignContentProperty, new global::Xamarin.Forms.FlexAlignContentTypeConverter().ConvertFromInvariantString("Start"));
            __StackLayout2.SetValue(global::Xamarin.Forms.StackLayout.OrientationProperty, global::Xamarin.Forms.StackOrientation.Horizontal);
            __StackLayout2.SetValue(global::Xamarin.Forms.View.MarginProperty, new global::Xamarin.Forms.Thickness(0));
            __BindingExtension4.Path = "IsAnyIncome";
            __BindingExtension4.TypedBinding = new global::Xamarin.Forms.Internals.TypedBinding<global::Obleza.ViewModels.Tools.OverdueViewModel, bool>(
                (_) => ValueTuple.Create(((global::Obleza.ViewModels.Tools.OverdueViewModel)_).IsAnyIncome, true), 
                (_, value) => ((global::Obleza.ViewModels.Tools.OverdueViewModel)_).IsAnyIncome = value, 
                new global::System.Tuple<global::System.Func<global::Obleza.ViewModels.Tools.OverdueViewModel, object>, string>[] {
                    new global::System.Tuple<global::System.Func<global::Obleza.ViewModels.Tools.OverdueViewModel, object>, string>(
                        (__ctx__) => __ctx__, "IsAnyIncome")});
            global::Xamarin.Forms.BindingBase __binding4 = ((global::Xamarin.Forms.Xaml.IMarkupExtension<global::Xamarin.Forms.BindingBase>)__BindingExtension4).ProvideValue(null);
            __StackLayout2.SetBinding(global::Xamarin.Forms.VisualElement.IsVisibleProperty, __binding4);
            __BoxView1.SetValue(global::Xamarin.Forms.BoxView.CornerRadiusProperty, new global::Xamarin.Forms.CornerRadiusTypeConverter().ConvertFromInvariantString("2"));
            __BoxView1.SetValue(global::Xamarin.Forms.VisualElement.WidthRequestProperty, (double)(20));
            __BoxView1.SetValue(global::Xamarin.Forms.VisualElement.HeightRequestProperty, (double)(20));
            __BoxView1.SetValue(global::Xamarin.Forms.View.MarginProperty, new global::Xamarin.Forms.Thickness(16, 2, 2, 2));
            __StaticResourceExtension5.Key = "IncomeColor_Dark";
            global::Xamarin.Forms.Xaml.StaticResourceExtension __valueProvider7 = __StaticResourceExtension5;
            global::Xamarin.Forms.Xaml.Internals.XamlServiceProvider __serviceProvider7 = new global::Xamarin.Forms.Xaml.Internals.XamlServiceProvider();
            System.Type targetType7;
            global::Xamarin.Forms.Xaml.Internals.SimpleValueTargetProvider __vtpr7;
            System.Object __vp7;
            System.Object __value7;
            targetType7 = typeof(global::Xamarin.Forms.Xaml.IProvideValueTarget);
            __vp7 = __valueProvider7;
            __vtpr7 = new global::Xamarin.Forms.Xaml.Internals.SimpleValueTargetProvider(new object[] {
                            __AppThemeBindingExtension2,
                            __BoxView1,
                            __StackLayout2,
                            __FlexLayout1,
                            __StackLayout1,
                            __Frame1,
                            __content,
                            __parentOblezaViewsToolsOverduePage}, typeof(global::Xamarin.Forms.Xaml.AppThemeBindingExtension).GetRuntimeProperty("Dark"), __nameScope);
            __serviceProvider7.Add(targetType7, __vtpr7);
            __serviceProvider7.Add(typeof(global::Xamarin.Forms.Xaml.IReferenceProvider), __vtpr7);
            var __typeArgs7 = new global::Xamarin.Forms.Xaml.Internals.XmlNamespaceResolver();
            __typeArgs7.Add("", "http://xamarin.com/schemas/2014/forms");
            __typeArgs7.Add("x", "http://schemas.microsoft.com/winfx/2009/xaml");
            __typeArgs7.Add("h", "clr-namespace:Obleza.Helpers");
            __typeArgs7.Add("viewmodels", "clr-namespace:Obleza.ViewModels.Tools");
            __typeArgs7.Add("datadisplay", "clr-namespace:Obleza.ViewModels.DataDisplay");
            __typeArgs7.Add("android", "clr-namespace:Xamarin.Forms.PlatformConfiguration.AndroidSpecific;assembly=Xamarin.Forms.Core");
            __typeArgs7.Add("ff", "clr-namespace:FFImageLoading.Svg.Forms;assembly=FFImageLoading.Svg.Forms");
            __typeArgs7.Add("enum", "clr-namespace:Obleza.Contracts.Enums");
            __typeArgs7.Add("uc", "clr-namespace:Obleza.Views.UserControls");
            __serviceProvider7.Add(typeof(global::Xamarin.Forms.Xaml.IXamlTypeResolver), new global::Xamarin.Forms.Xaml.Internals.XamlTypeResolver(__typeArgs7, typeof(global::Obleza.Views.Tools.OverduePage).GetTypeInfo().Assembly));
            __serviceProvider7.Add(typeof(global::Xamarin.Forms.Xaml.IXmlLineInfoProvider), new global::Xamarin.Forms.Xaml.Internals.XmlLineInfoProvider(new global::Xamarin.Forms.Xaml.XmlLineInfo(42, 42)));
            __value7 = __valueProvider7.ProvideValue(__serviceProvider7);
            __AppThemeBindingExtension2.Dark = __value7;
            __StaticResourceExtension6.Key = "IncomeColor_Light";
            global::Xamarin.Forms.Xaml.StaticResourceExtension __valueProvider8 = __StaticResourceExtension6;
            global::Xamarin.Forms.Xaml.Internals.XamlServiceProvider __serviceProvider8 = new global::Xamarin.Forms.Xaml.Internals.XamlServiceProvider();
            System.Type targetType8;
            global::Xamarin.Forms.Xaml.Internals.SimpleValueTargetProvider __vtpr8;
            System.Object __vp8;
            System.Object __value8;
            targetType8 = typeof(global::Xamarin.Forms.Xaml.IProvideValueTarget);
            __vp8 = __valueProvider8;
            __vtpr8 = new global::Xamarin.Forms.Xaml.Internals.SimpleValueTargetProvider(new object[] {
                            __AppThemeBindingExtension2,
                            __BoxView1,
                            __StackLayout2,
                            __FlexLayout1,
                            __StackLayout1,
                            __Frame1,
                            __content,
                            __parentOblezaViewsToolsOverduePage}, typeof(global::Xamarin.Forms.Xaml.AppThemeBindingExtension).GetRuntimeProperty("Light"), __nameScope);
            __serviceProvider8.Add(targetType8, __vtpr8);
            __serviceProvider8.Add(typeof(global::Xamarin.Forms.Xaml.IReferenceProvider), __vtpr8);
            var __typeArgs8 = new global::Xamarin.Forms.Xaml.Internals.XmlNamespaceResolver();
            __typeArgs8.Add("", "http://xamarin.com/schemas/2014/forms");
            __typeArgs8.Add("x", "http://schemas.microsoft.com/winfx/2009/xaml");
            __typeArgs8.Add("h", "clr-namespace:Obleza.Helpers");
            __typeArgs8.Add("viewmodels", "clr-namespace:Obleza.ViewModels.Tools");
            __typeArgs8.Add("datadisplay", "clr-namespace:Obleza.ViewModels.DataDisplay");
            __typeArgs8.Add("android", "clr-namespace:Xamarin.Forms.PlatformConfiguration.AndroidSpecific;assembly=Xamarin.Forms.Core");
            __typeArgs8.Add("ff", "clr-namespace:FFImageLoading.Svg.Forms;assembly=FFImageLoading.Svg.Forms");
            __typeArgs8.Add("enum", "clr-namespace:Obleza.Contracts.Enums");
            __typeArgs8.Add("uc", "clr-namespace:Obleza.Views.UserControls");
            __serviceProvider8.Add(typeof(global::Xamarin.Forms.Xaml.IXamlTypeResolver), new global::Xamarin.Forms.Xaml.Internals.XamlTypeResolver(__typeArgs8, typeof(global::Obleza.Views.Tools.OverduePage).GetTypeInfo().Assembly));
            __serviceProvider8.Add(typeof(global::Xamarin.Forms.Xaml.IXmlLineInfoProvider), new global::Xamarin.Forms.Xaml.Internals.XmlLineInfoProvider(new global::Xamarin.Forms.Xaml.XmlLineInfo(42, 42)));
            __value8 = __valueProvider8.ProvideValue(__serviceProvider8);
            __AppThemeBindingExtension2.Light = __value8;
            global::Xamarin.Forms.Xaml.AppThemeBindingExtension __valueProvider9 = __AppThemeBindingExtension2;
            global::Xamarin.Forms.Xaml.Internals.XamlServiceProvider __serviceProvider9 = new global::Xamarin.Forms.Xaml.Internals.XamlServiceProvider();
            System.Type targetType9;
            global::Xamarin.Forms.Xaml.Internals.SimpleValueTargetProvider __vtpr9;
            System.Object __vp9;
            System.Object __value9;
            targetType9 = typeof(global::Xamarin.Forms.Xaml.IProvideValueTarget);
            __vp9 = __valueProvider9;
            __vtpr9 = new global::Xamarin.Forms.Xaml.Internals.SimpleValueTargetProvider(new object[] {
                            __BoxView1,
                            __StackLayout2,
                            __FlexLayout1,
                            __StackLayout1,
                            __Frame1,
                            __content,
                            __parentOblezaViewsToolsOverduePage}, global::Xamarin.Forms.VisualElement.BackgroundColorProperty, __nameScope);
            __serviceProvider9.Add(targetType9, __vtpr9);
            __serviceProvider9.Add(typeof(global::Xamarin.Forms.Xaml.IReferenceProvider), __vtpr9);
            var __typeArgs9 = new global::Xamarin.Forms.Xaml.Internals.XmlNamespaceResolver();
            __typeArgs9.Add("", "http://xamarin.com/schemas/2014/forms");
            __typeArgs9.Add("x", "http://schemas.microsoft.com/winfx/2009/xaml");
            __typeArgs9.Add("h", "clr-namespace:Obleza.Helpers");
            __typeArgs9.Add("viewmodels", "clr-namespace:Obleza.ViewModels.Tools");
            __typeArgs9.Add("datadisplay", "clr-namespace:Obleza.ViewModels.DataDisplay");
            __typeArgs9.Add("android", "clr-namespace:Xamarin.Forms.PlatformConfiguration.AndroidSpecific;assembly=Xamarin.Forms.Core");
            __typeArgs9.Add("ff", "clr-namespace:FFImageLoading.Svg.Forms;assembly=FFImageLoading.Svg.Forms");
            __typeArgs9.Add("enum", "clr-namespace:Obleza.Contracts.Enums");
            __typeArgs9.Add("uc", "clr-namespace:Obleza.Views.UserControls");
            __serviceProvider9.Add(typeof(global::Xamarin.Forms.Xaml.IXamlTypeResolver), new global::Xamarin.Forms.Xaml.Internals.XamlTypeResolver(__typeArgs9, typeof(global::Obleza.Views.Tools.OverduePage).GetTypeInfo().Assembly));
            __serviceProvider9.Add(typeof(global::Xamarin.Forms.Xaml.IXmlLineInfoProvider), new global::Xamarin.Forms.Xaml.Internals.XmlLineInfoProvider(new global::Xamarin.Forms.Xaml.XmlLineInfo(42, 42)));
            global::Xamarin.Forms.BindingBase __binding5 = ((global::Xamarin.Forms.Xaml.IMarkupExtension<global::Xamarin.Forms.BindingBase>)__valueProvider9).ProvideValue(__serviceProvider9);
            __BoxView1.SetBinding(global::Xamarin.Forms.VisualElement.BackgroundColorProperty, __binding5);
            __StackLayout2.Children.Add(__BoxView1);
            __TranslateExtension3.Text = "IncomeString";
            global::Obleza.Helpers.TranslateExtension __valueProvider10 = __TranslateExtension3;
            global::Xamarin.Forms.Xaml.Internals.XamlServiceProvider __serviceProvider10 = new global::Xamarin.Forms.Xaml.Internals.XamlServiceProvider();
            System.Type targetType10;
            global::Xamarin.Forms.Xaml.Internals.SimpleValueTargetProvider __vtpr10;
            System.Object __vp10;
            System.Object __value10;
            targetType10 = typeof(global::Xamarin.Forms.Xaml.IProvideValueTarget);
            __vp10 = __valueProvider10;
            __vtpr10 = new global::Xamarin.Forms.Xaml.Internals.SimpleValueTargetProvider(new object[] {
                            __Label2,
                            __StackLayout2,
                            __FlexLayout1,
                            __StackLayout1,
                            __Frame1,
                            __content,
                            __parentOblezaViewsToolsOverduePage}, global::Xamarin.Forms.Label.TextProperty, __nameScope);
            __serviceProvider10.Add(targetType10, __vtpr10);
            __serviceProvider10.Add(typeof(global::Xamarin.Forms.Xaml.IReferenceProvider), __vtpr10);
            var __typeArgs10 = new global::Xamarin.Forms.Xaml.Internals.XmlNamespaceResolver();
            __typeArgs10.Add("", "http://xamarin.com/schemas/2014/forms");
            __typeArgs10.Add("x", "http://schemas.microsoft.com/winfx/2009/xaml");
            __typeArgs10.Add("h", "clr-namespace:Obleza.Helpers");
            __typeArgs10.Add("viewmodels", "clr-namespace:Obleza.ViewModels.Tools");
            __typeArgs10.Add("datadisplay", "clr-namespace:Obleza.ViewModels.DataDisplay");
            __typeArgs10.Add("android", "clr-namespace:Xamarin.Forms.PlatformConfiguration.AndroidSpecific;assembly=Xamarin.Forms.Core");
            __typeArgs10.Add("ff", "clr-namespace:FFImageLoading.Svg.Forms;assembly=FFImageLoading.Svg.Forms");
            __typeArgs10.Add("enum", "clr-namespace:Obleza.Contracts.Enums");
            __typeArgs10.Add("uc", "clr-namespace:Obleza.Views.UserControls");
            __serviceProvider10.Add(typeof(global::Xamarin.Forms.Xaml.IXamlTypeResolver), new global::Xamarin.Forms.Xaml.Internals.XamlTypeResolver(__typeArgs10, typeof(global::Obleza.Views.Tools.OverduePage).GetTypeInfo().Assembly));
            __serviceProvider10.Add(typeof(global::Xamarin.Forms.Xaml.IXmlLineInfoProvider), new global::Xamarin.Forms.Xaml.Internals.XmlLineInfoProvider(new global::Xamarin.Forms.Xaml.XmlLineInfo(43, 32)));
            __value10 = __valueProvider10.ProvideValue(__serviceProvider10);
            __Label2.Text = ((string)(__value10));
            __StaticResourceExtension7.Key = "LegendLabelStyle";
            global::Xamarin.Forms.Xaml.StaticResourceExtension __valueProvider11 = __StaticResourceExtension7;
            global::Xamarin.Forms.Xaml.Internals.XamlServiceProvider __serviceProvider11 = new global::Xamarin.Forms.Xaml.Internals.XamlServiceProvider();
            System.Type targetType11;
            global::Xamarin.Forms.Xaml.Internals.SimpleValueTargetProvider __vtpr11;
            System.Object __vp11;
            System.Object __value11;
            targetType11 = typeof(global::Xamarin.Forms.Xaml.IProvideValueTarget);
            __vp11 = __valueProvider11;
            __vtpr11 = new global::Xamarin.Forms.Xaml.Internals.SimpleValueTargetProvider(new object[] {
                            __Label2,
                            __StackLayout2,
                            __FlexLayout1,
                            __StackLayout1,
                            __Frame1,
                            __content,
                            __parentOblezaViewsToolsOverduePage}, global::Xamarin.Forms.VisualElement.StyleProperty, __nameScope);
            __serviceProvider11.Add(targetType11, __vtpr11);
            __serviceProvider11.Add(typeof(global::Xamarin.Forms.Xaml.IReferenceProvider), __vtpr11);
            var __typeArgs11 = new global::Xamarin.Forms.Xaml.Internals.XmlNamespaceResolver();
            __typeArgs11.Add("", "http://xamarin.com/schemas/2014/forms");
            __typeArgs11.Add("x", "http://schemas.microsoft.com/winfx/2009/xaml");
            __typeArgs11.Add("h", "clr-namespace:Obleza.Helpers");
            __typeArgs11.Add("viewmodels", "clr-namespace:Obleza.ViewModels.Tools");
            __typeArgs11.Add("datadisplay", "clr-namespace:Obleza.ViewModels.DataDisplay");
            __typeArgs11.Add("android", "clr-namespace:Xamarin.Forms.PlatformConfiguration.AndroidSpecific;assembly=Xamarin.Forms.Core");
            __typeArgs11.Add("ff", "clr-namespace:FFImageLoading.Svg.Forms;assembly=FFImageLoading.Svg.Forms");
            __typeArgs11.Add("enum", "clr-namespace:Obleza.Contracts.Enums");
            __typeArgs11.Add("uc", "clr-namespace:Obleza.Views.UserControls");
            __serviceProvider11.Add(typeof(global::Xamarin.Forms.Xaml.IXamlTypeResolver), new global::Xamarin.Forms.Xaml.Internals.XamlTypeResolver(__typeArgs11, typeof(global::Obleza.Views.Tools.OverduePage).GetTypeInfo().Assembly));
            __serviceProvider11.Add(typeof(global::Xamarin.Forms.Xaml.IXmlLineInfoProvider), new global::Xamarin.Forms.Xaml.Internals.XmlLineInfoProvider(new global::Xamarin.Forms.Xaml.XmlLineInfo(43, 66)));
            __value11 = __valueProvider11.ProvideValue(__serviceProvider11);
            __Label2.Style = (global::Xamarin.Forms.Style)(__value11);
            __StackLayout2.Children.Add(__Label2);
            __FlexLayout1.Children.Add(__StackLayout2);
            __StackLayout3.SetValue(global::Xamarin.Forms.StackLayout.OrientationProperty, global::Xamarin.Forms.StackOrientation.Horizontal);
            __StackLayout3.SetValue(global::Xamarin.Forms.View.MarginProperty, new global::Xamarin.Forms.Thickness(0));
            __BindingExtension5.Path = "IsAnyExpense";
            __BindingExtension5.TypedBinding = new global::Xamarin.Forms.Internals.TypedBinding<global::Obleza.ViewModels.Tools.OverdueViewModel, bool>(
                (_) => ValueTuple.Create(((global::Obleza.ViewModels.Tools.OverdueViewModel)_).IsAnyExpense, true), 
                (_, value) => ((global::Obleza.ViewModels.Tools.OverdueViewModel)_).IsAnyExpense = value, 
                new global::System.Tuple<global::System.Func<global::Obleza.ViewModels.Tools.OverdueViewModel, object>, string>[] {
                    new global::System.Tuple<global::System.Func<global::Obleza.ViewModels.Tools.OverdueViewModel, object>, string>(
                        (__ctx__) => __ctx__, "IsAnyExpense")});
            global::Xamarin.Forms.BindingBase __binding6 = ((global::Xamarin.Forms.Xaml.IMarkupExtension<global::Xamarin.Forms.BindingBase>)__BindingExtension5).ProvideValue(null);
            __StackLayout3.SetBinding(global::Xamarin.Forms.VisualElement.IsVisibleProperty, __binding6);
            __BoxView2.SetValue(global::Xamarin.Forms.BoxView.CornerRadiusProperty, new global::Xamarin.Forms.CornerRadiusTypeConverter().ConvertFromInvariantString("2"));
            __BoxView2.SetValue(global::Xamarin.Forms.VisualElement.WidthRequestProperty, (double)(20));
            __BoxView2.SetValue(global::Xamarin.Forms.VisualElement.HeightRequestProperty, (double)(20));
            __BoxView2.SetValue(global::Xamarin.Forms.View.MarginProperty, new global::Xamarin.Forms.Thickness(16, 2, 2, 2));
            __StaticResourceExtension8.Key = "ExpenseColor_Dark";
            global::Xamarin.Forms.Xaml.StaticResourceExtension __valueProvider12 = __StaticResourceExtension8;
            global::Xamarin.Forms.Xaml.Internals.XamlServiceProvider __serviceProvider12 = new global::Xamarin.Forms.Xaml.Internals.XamlServiceProvider();
            System.Type targetType12;
            global::Xamarin.Forms.Xaml.Internals.SimpleValueTargetProvider __vtpr12;
            System.Object __vp12;
            System.Object __value12;
            targetType12 = typeof(global::Xamarin.Forms.Xaml.IProvideValueTarget);
            __vp12 = __valueProvider12;
            __vtpr12 = new global::Xamarin.Forms.Xaml.Internals.SimpleValueTargetProvider(new object[] {
                            __AppThemeBindingExtension3,
                            __BoxView2,
                            __StackLayout3,
                            __FlexLayout1,
                            __StackLayout1,
                            __Frame1,
                            __content,
                            __parentOblezaViewsToolsOverduePage}, typeof(global::Xamarin.Forms.Xaml.AppThemeBindingExtension).GetRuntimeProperty("Dark"), __nameScope);
            __serviceProvider12.Add(targetType12, __vtpr12);
            __serviceProvider12.Add(typeof(global::Xamarin.Forms.Xaml.IReferenceProvider), __vtpr12);
            var __typeArgs12 = new global::Xamarin.Forms.Xaml.Internals.XmlNamespaceResolver();
            __typeArgs12.Add("", "http://xamarin.com/schemas/2014/forms");
            __typeArgs12.Add("x", "http://schemas.microsoft.com/winfx/2009/xaml");
            __typeArgs12.Add("h", "clr-namespace:Obleza.Helpers");
            __typeArgs12.Add("viewmodels", "clr-namespace:Obleza.ViewModels.Tools");
            __typeArgs12.Add("datadisplay", "clr-namespace:Obleza.ViewModels.DataDisplay");
            __typeArgs12.Add("android", "clr-namespace:Xamarin.Forms.PlatformConfiguration.AndroidSpecific;assembly=Xamarin.Forms.Core");
            __typeArgs12.Add("ff", "clr-namespace:FFImageLoading.Svg.Forms;assembly=FFImageLoading.Svg.Forms");
            __typeArgs12.Add("enum", "clr-namespace:Obleza.Contracts.Enums");
            __typeArgs12.Add("uc", "clr-namespace:Obleza.Views.UserControls");
            __serviceProvider12.Add(typeof(global::Xamarin.Forms.Xaml.IXamlTypeResolver), new global::Xamarin.Forms.Xaml.Internals.XamlTypeResolver(__typeArgs12, typeof(global::Obleza.Views.Tools.OverduePage).GetTypeInfo().Assembly));
            __serviceProvider12.Add(typeof(global::Xamarin.Forms.Xaml.IXmlLineInfoProvider), new global::Xamarin.Forms.Xaml.Internals.XmlLineInfoProvider(new global::Xamarin.Forms.Xaml.XmlLineInfo(48, 58)));
            __value12 = __valueProvider12.ProvideValue(__serviceProvider12);
            __AppThemeBindingExtension3.Dark = __value12;
            __StaticResourceExtension9.Key = "ExpenseColor_Light";
            global::Xamarin.Forms.Xaml.StaticResourceExtension __valueProvider13 = __StaticResourceExtension9;
            global::Xamarin.Forms.Xaml.Internals.XamlServiceProvider __serviceProvider13 = new global::Xamarin.Forms.Xaml.Internals.XamlServiceProvider();
            System.Type targetType13;
            global::Xamarin.Forms.Xaml.Internals.SimpleValueTargetProvider __vtpr13;
            System.Object __vp13;
            System.Object __value13;
            targetType13 = typeof(global::Xamarin.Forms.Xaml.IProvideValueTarget);
            __vp13 = __valueProvider13;
            __vtpr13 = new global::Xamarin.Forms.Xaml.Internals.SimpleValueTargetProvider(new object[] {
                            __AppThemeBindingExtension3,
                            __BoxView2,
                            __StackLayout3,
                            __FlexLayout1,
                            __StackLayout1,
                            __Frame1,
                            __content,
                            __parentOblezaViewsToolsOverduePage}, typeof(global::Xamarin.Forms.Xaml.AppThemeBindingExtension).GetRuntimeProperty("Light"), __nameScope);
            __serviceProvider13.Add(targetType13, __vtpr13);
            __serviceProvider13.Add(typeof(global::Xamarin.Forms.Xaml.IReferenceProvider), __vtpr13);
            var __typeArgs13 = new global::Xamarin.Forms.Xaml.Internals.XmlNamespaceResolver();
            __typeArgs13.Add("", "http://xamarin.com/schemas/2014/forms");
            __typeArgs13.Add("x", "http://schemas.microsoft.com/winfx/2009/xaml");
            __typeArgs13.Add("h", "clr-namespace:Obleza.Helpers");
            __typeArgs13.Add("viewmodels", "clr-namespace:Obleza.ViewModels.Tools");
            __typeArgs13.Add("datadisplay", "clr-namespace:Obleza.ViewModels.DataDisplay");
            __typeArgs13.Add("android", "clr-namespace:Xamarin.Forms.PlatformConfiguration.AndroidSpecific;assembly=Xamarin.Forms.Core");
            __typeArgs13.Add("ff", "clr-namespace:FFImageLoading.Svg.Forms;assembly=FFImageLoading.Svg.Forms");
            __typeArgs13.Add("enum", "clr-namespace:Obleza.Contracts.Enums");
            __typeArgs13.Add("uc", "clr-namespace:Obleza.Views.UserControls");
            __serviceProvider13.Add(typeof(global::Xamarin.Forms.Xaml.IXamlTypeResolver), new global::Xamarin.Forms.Xaml.Internals.XamlTypeResolver(__typeArgs13, typeof(global::Obleza.Views.Tools.OverduePage).GetTypeInfo().Assembly));
            __serviceProvider13.Add(typeof(global::Xamarin.Forms.Xaml.IXmlLineInfoProvider), new global::Xamarin.Forms.Xaml.Internals.XmlLineInfoProvider(new global::Xamarin.Forms.Xaml.XmlLineInfo(48, 58)));
            __value13 = __valueProvider13.ProvideValue(__serviceProvider13);
            __AppThemeBindingExtension3.Light = __value13;
            global::Xamarin.Forms.Xaml.AppThemeBindingExtension __valueProvider14 = __AppThemeBindingExtension3;
            global::Xamarin.Forms.Xaml.Internals.XamlServiceProvider __serviceProvider14 = new global::Xamarin.Forms.Xaml.Internals.XamlServiceProvider();
            System.Type targetType14;
            global::Xamarin.Forms.Xaml.Internals.SimpleValueTargetProvider __vtpr14;
            System.Object __vp14;
            System.Object __value14;
            targetType14 = typeof(global::Xamarin.Forms.Xaml.IProvideValueTarget);
            __vp14 = __valueProvider14;
            __vtpr14 = new global::Xamarin.Forms.Xaml.Internals.SimpleValueTargetProvider(new object[] {
                            __BoxView2,
                            __StackLayout3,
                            __FlexLayout1,
                            __StackLayout1,
                            __Frame1,
                            __content,
                            __parentOblezaViewsToolsOverduePage}, global::Xamarin.Forms.VisualElement.BackgroundColorProperty, __nameScope);
            __serviceProvider14.Add(targetType14, __vtpr14);
            __serviceProvider14.Add(typeof(global::Xamarin.Forms.Xaml.IReferenceProvider), __vtpr14);
            var __typeArgs14 = new global::Xamarin.Forms.Xaml.Internals.XmlNamespaceResolver();
            __typeArgs14.Add("", "http://xamarin.com/schemas/2014/forms");
            __typeArgs14.Add("x", "http://schemas.microsoft.com/winfx/2009/xaml");
            __typeArgs14.Add("h", "clr-namespace:Obleza.Helpers");
            __typeArgs14.Add("viewmodels", "clr-namespace:Obleza.ViewModels.Tools");
            __typeArgs14.Add("datadisplay", "clr-namespace:Obleza.ViewModels.DataDisplay");
            __typeArgs14.Add("android", "clr-namespace:Xamarin.Forms.PlatformConfiguration.AndroidSpecific;assembly=Xamarin.Forms.Core");
            __typeArgs14.Add("ff", "clr-namespace:FFImageLoading.Svg.Forms;assembly=FFImageLoading.Svg.Forms");
            __typeArgs14.Add("enum", "clr-namespace:Obleza.Contracts.Enums");
            __typeArgs14.Add("uc", "clr-namespace:Obleza.Views.UserControls");
            __serviceProvider14.Add(typeof(global::Xamarin.Forms.Xaml.IXamlTypeResolver), new global::Xamarin.Forms.Xaml.Internals.XamlTypeResolver(__typeArgs14, typeof(global::Obleza.Views.Tools.OverduePage).GetTypeInfo().Assembly));
            __serviceProvider14.Add(typeof(global::Xamarin.Forms.Xaml.IXmlLineInfoProvider), new global::Xamarin.Forms.Xaml.Internals.XmlLineInfoProvider(new global::Xamarin.Forms.Xaml.XmlLineInfo(48, 58)));
            global::Xamarin.Forms.BindingBase __binding7 = ((global::Xamarin.Forms.Xaml.IMarkupExtension<global::Xamarin.Forms.BindingBase>)__valueProvider14).ProvideValue(__serviceProvider14);
            __BoxView2.SetBinding(global::Xamarin.Forms.VisualElement.BackgroundColorProperty, __binding7);
            __StackLayout3.Children.Add(__BoxView2);
            __TranslateExtension4.Text = "ExpenseString";
            global::Obleza.Helpers.TranslateExtension __valueProvider15 = __TranslateExtension4;
            global::Xamarin.Forms.Xaml.Internals.XamlServiceProvider __serviceProvider15 = new global::Xamarin.Forms.Xaml.Internals.XamlServiceProvider();
            System.Type targetType15;
            global::Xamarin.Forms.Xaml.Internals.SimpleValueTargetProvider __vtpr15;
            System.Object __vp15;
            System.Object __value15;
            targetType15 = typeof(global::Xamarin.Forms.Xaml.IProvideValueTarget);
            __vp15 = __valueProvider15;
            __vtpr15 = new global::Xamarin.Forms.Xaml.Internals.SimpleValueTargetProvider(new object[] {
                            __Label3,
                            __StackLayout3,
                            __FlexLayout1,
                            __StackLayout1,
                            __Frame1,
                            __content,
                            __parentOblezaViewsToolsOverduePage}, global::Xamarin.Forms.Label.TextProperty, __nameScope);
            __serviceProvider15.Add(targetType15, __vtpr15);
            __serviceProvider15.Add(typeof(global::Xamarin.Forms.Xaml.IReferenceProvider), __vtpr15);
            var __typeArgs15 = new global::Xamarin.Forms.Xaml.Internals.XmlNamespaceResolver();
            __typeArgs15.Add("", "http://xamarin.com/schemas/2014/forms");
            __typeArgs15.Add("x", "http://schemas.microsoft.com/winfx/2009/xaml");
            __typeArgs15.Add("h", "clr-namespace:Obleza.Helpers");
            __typeArgs15.Add("viewmodels", "clr-namespace:Obleza.ViewModels.Tools");
            __typeArgs15.Add("datadisplay", "clr-namespace:Obleza.ViewModels.DataDisplay");
            __typeArgs15.Add("android", "clr-namespace:Xamarin.Forms.PlatformConfiguration.AndroidSpecific;assembly=Xamarin.Forms.Core");
            __typeArgs15.Add("ff", "clr-namespace:FFImageLoading.Svg.Forms;assembly=FFImageLoading.Svg.Forms");
            __typeArgs15.Add("enum", "clr-namespace:Obleza.Contracts.Enums");
            __typeArgs15.Add("uc", "clr-namespace:Obleza.Views.UserControls");
            __serviceProvider15.Add(typeof(global::Xamarin.Forms.Xaml.IXamlTypeResolver), new global::Xamarin.Forms.Xaml.Internals.XamlTypeResolver(__typeArgs15, typeof(global::Obleza.Views.Tools.OverduePage).GetTypeInfo().Assembly));
            __serviceProvider15.Add(typeof(global::Xamarin.Forms.Xaml.IXmlLineInfoProvider), new global::Xamarin.Forms.Xaml.Internals.XmlLineInfoProvider(new global::Xamarin.Forms.Xaml.XmlLineInfo(49, 32)));
            __value15 = __valueProvider15.ProvideValue(__serviceProvider15);
            __Label3.Text = ((string)(__value15));
            __StaticResourceExtension10.Key = "LegendLabelStyle";
            global::Xamarin.Forms.Xaml.StaticResourceExtension __valueProvider16 = __StaticResourceExtension10;
            global::Xamarin.Forms.Xaml.Internals.XamlServiceProvider __serviceProvider16 = new global::Xamarin.Forms.Xaml.Internals.XamlServiceProvider();
            System.Type targetType16;
            global::Xamarin.Forms.Xaml.Internals.SimpleValueTargetProvider __vtpr16;
            System.Object __vp16;
            System.Object __value16;
            targetType16 = typeof(global::Xamarin.Forms.Xaml.IProvideValueTarget);
            __vp16 = __valueProvider16;
            __vtpr16 = new global::Xamarin.Forms.Xaml.Internals.SimpleValueTargetProvider(new object[] {
                            __Label3,
                            __StackLayout3,
                            __FlexLayout1,
                            __StackLayout1,
                            __Frame1,
                            __content,
                            __parentOblezaViewsToolsOverduePage}, global::Xamarin.Forms.VisualElement.StyleProperty, __nameScope);
            __serviceProvider16.Add(targetType16, __vtpr16);
            __serviceProvider16.Add(typeof(global::Xamarin.Forms.Xaml.IReferenceProvider), __vtpr16);
            var __typeArgs16 = new global::Xamarin.Forms.Xaml.Internals.XmlNamespaceResolver();
            __typeArgs16.Add("", "http://xamarin.com/schemas/2014/forms");
            __typeArgs16.Add("x", "http://schemas.microsoft.com/winfx/2009/xaml");
            __typeArgs16.Add("h", "clr-namespace:Obleza.Helpers");
            __typeArgs16.Add("viewmodels", "clr-namespace:Obleza.ViewModels.Tools");
            __typeArgs16.Add("datadisplay", "clr-namespace:Obleza.ViewModels.DataDisplay");
            __typeArgs16.Add("android", "clr-namespace:Xamarin.Forms.PlatformConfiguration.AndroidSpecific;assembly=Xamarin.Forms.Core");
            __typeArgs16.Add("ff", "clr-namespace:FFImageLoading.Svg.Forms;assembly=FFImageLoading.Svg.Forms");
            __typeArgs16.Add("enum", "clr-namespace:Obleza.Contracts.Enums");
            __typeArgs16.Add("uc", "clr-namespace:Obleza.Views.UserControls");
            __serviceProvider16.Add(typeof(global::Xamarin.Forms.Xaml.IXamlTypeResolver), new global::Xamarin.Forms.Xaml.Internals.XamlTypeResolver(__typeArgs16, typeof(global::Obleza.Views.Tools.OverduePage).GetTypeInfo().Assembly));
            __serviceProvider16.Add(typeof(global::Xamarin.Forms.Xaml.IXmlLineInfoProvider), new global::Xamarin.Forms.Xaml.Internals.XmlLineInfoProvider(new global::Xamarin.Forms.Xaml.XmlLineInfo(49, 67)));
            __value16 = __valueProvider16.ProvideValue(__serviceProvider16);
            __Label3.Style = (global::Xamarin.Forms.Style)(__value16);
            __StackLayout3.Children.Add(__Label3);
            __FlexLayout1.Children.Add(__StackLayout3);
            __StackLayout4.SetValue(global::Xamarin.Forms.StackLayout.OrientationProperty, global::Xamarin.Forms.StackOrientation.Horizontal);
            __StackLayout4.SetValue(global::Xamarin.Forms.View.MarginProperty, new global::Xamarin.Forms.Thickness(0));
            __BindingExtension6.Path = "IsAnyLoan";
            __BindingExtension6.TypedBinding = new global::Xamarin.Forms.Internals.TypedBinding<global::Obleza.ViewModels.Tools.OverdueViewModel, bool>(
                (_) => ValueTuple.Create(((global::Obleza.ViewModels.Tools.OverdueViewModel)_).IsAnyLoan, true), 
                (_, value) => ((global::Obleza.ViewModels.Tools.OverdueViewModel)_).IsAnyLoan = value, 
                new global::System.Tuple<global::System.Func<global::Obleza.ViewModels.Tools.OverdueViewModel, object>, string>[] {
                    new global::System.Tuple<global::System.Func<global::Obleza.ViewModels.Tools.OverdueViewModel, object>, string>(
                        (__ctx__) => __ctx__, "IsAnyLoan")});
            global::Xamarin.Forms.BindingBase __binding8 = ((global::Xamarin.Forms.Xaml.IMarkupExtension<global::Xamarin.Forms.BindingBase>)__BindingExtension6).ProvideValue(null);
            __StackLayout4.SetBinding(global::Xamarin.Forms.VisualElement.IsVisibleProperty, __binding8);
            __BoxView3.SetValue(global::Xamarin.Forms.BoxView.CornerRadiusProperty, new global::Xamarin.Forms.CornerRadiusTypeConverter().ConvertFromInvariantString("2"));
            __BoxView3.SetValue(global::Xamarin.Forms.VisualElement.WidthRequestProperty, (double)(20));
            __BoxView3.SetValue(global::Xamarin.Forms.VisualElement.HeightRequestProperty, (double)(20));
            __BoxView3.SetValue(global::Xamarin.Forms.View.MarginProperty, new global::Xamarin.Forms.Thickness(16, 2, 2, 2));
            __StaticResourceExtension11.Key = "LoanColor_Dark";
            global::Xamarin.Forms.Xaml.StaticResourceExtension __valueProvider17 = __StaticResourceExtension11;
            global::Xamarin.Forms.Xaml.Internals.XamlServiceProvider __serviceProvider17 = new global::Xamarin.Forms.Xaml.Internals.XamlServiceProvider();
            System.Type targetType17;
            global::Xamarin.Forms.Xaml.Internals.SimpleValueTargetProvider __vtpr17;
            System.Object __vp17;
            System.Object __value17;
            targetType17 = typeof(global::Xamarin.Forms.Xaml.IProvideValueTarget);
            __vp17 = __valueProvider17;
            __vtpr17 = new global::Xamarin.Forms.Xaml.Internals.SimpleValueTargetProvider(new object[] {
                            __AppThemeBindingExtension4,
                            __BoxView3,
                            __StackLayout4,
                            __FlexLayout1,
                            __StackLayout1,
                            __Frame1,
                            __content,
                            __parentOblezaViewsToolsOverduePage}, typeof(global::Xamarin.Forms.Xaml.AppThemeBindingExtension).GetRuntimeProperty("Dark"), __nameScope);
            __serviceProvider17.Add(targetType17, __vtpr17);
            __serviceProvider17.Add(typeof(global::Xamarin.Forms.Xaml.IReferenceProvider), __vtpr17);
            var __typeArgs17 = new global::Xamarin.Forms.Xaml.Internals.XmlNamespaceResolver();
            __typeArgs17.Add("", "http://xamarin.com/schemas/2014/forms");
            __typeArgs17.Add("x", "http://schemas.microsoft.com/winfx/2009/xaml");
            __typeArgs17.Add("h", "clr-namespace:Obleza.Helpers");
            __typeArgs17.Add("viewmodels", "clr-namespace:Obleza.ViewModels.Tools");
            __typeArgs17.Add("datadisplay", "clr-namespace:Obleza.ViewModels.DataDisplay");
            __typeArgs17.Add("android", "clr-namespace:Xamarin.Forms.PlatformConfiguration.AndroidSpecific;assembly=Xamarin.Forms.Core");
            __typeArgs17.Add("ff", "clr-namespace:FFImageLoading.Svg.Forms;assembly=FFImageLoading.Svg.Forms");
            __typeArgs17.Add("enum", "clr-namespace:Obleza.Contracts.Enums");
            __typeArgs17.Add("uc", "clr-namespace:Obleza.Views.UserControls");
            __serviceProvider17.Add(typeof(global::Xamarin.Forms.Xaml.IXamlTypeResolver), new global::Xamarin.Forms.Xaml.Internals.XamlTypeResolver(__typeArgs17, typeof(global::Obleza.Views.Tools.OverduePage).GetTypeInfo().Assembly));
            __serviceProvider17.Add(typeof(global::Xamarin.Forms.Xaml.IXmlLineInfoProvider), new global::Xamarin.Forms.Xaml.Internals.XmlLineInfoProvider(new global::Xamarin.Forms.Xaml.XmlLineInfo(54, 58)));
            __value17 = __valueProvider17.ProvideValue(__serviceProvider17);
            __AppThemeBindingExtension4.Dark = __value17;
            __StaticResourceExtension12.Key = "LoanColor_Light";
            global::Xamarin.Forms.Xaml.StaticResourceExtension __valueProvider18 = __StaticResourceExtension12;
            global::Xamarin.Forms.Xaml.Internals.XamlServiceProvider __serviceProvider18 = new global::Xamarin.Forms.Xaml.Internals.XamlServiceProvider();
            System.Type targetType18;
            global::Xamarin.Forms.Xaml.Internals.SimpleValueTargetProvider __vtpr18;
            System.Object __vp18;
            System.Object __value18;
            targetType18 = typeof(global::Xamarin.Forms.Xaml.IProvideValueTarget);
            __vp18 = __valueProvider18;
            __vtpr18 = new global::Xamarin.Forms.Xaml.Internals.SimpleValueTargetProvider(new object[] {
                            __AppThemeBindingExtension4,
                            __BoxView3,
                            __StackLayout4,
                            __FlexLayout1,
                            __StackLayout1,
                            __Frame1,
                            __content,
                            __parentOblezaViewsToolsOverduePage}, typeof(global::Xamarin.Forms.Xaml.AppThemeBindingExtension).GetRuntimeProperty("Light"), __nameScope);
            __serviceProvider18.Add(targetType18, __vtpr18);
            __serviceProvider18.Add(typeof(global::Xamarin.Forms.Xaml.IReferenceProvider), __vtpr18);
            var __typeArgs18 = new global::Xamarin.Forms.Xaml.Internals.XmlNamespaceResolver();
            __typeArgs18.Add("", "http://xamarin.com/schemas/2014/forms");
            __typeArgs18.Add("x", "http://schemas.microsoft.com/winfx/2009/xaml");
            __typeArgs18.Add("h", "clr-namespace:Obleza.Helpers");
            __typeArgs18.Add("viewmodels", "clr-namespace:Obleza.ViewModels.Tools");
            __typeArgs18.Add("datadisplay", "clr-namespace:Obleza.ViewModels.DataDisplay");
            __typeArgs18.Add("android", "clr-namespace:Xamarin.Forms.PlatformConfiguration.AndroidSpecific;assembly=Xamarin.Forms.Core");
            __typeArgs18.Add("ff", "clr-namespace:FFImageLoading.Svg.Forms;assembly=FFImageLoading.Svg.Forms");
            __typeArgs18.Add("enum", "clr-namespace:Obleza.Contracts.Enums");
            __typeArgs18.Add("uc", "clr-namespace:Obleza.Views.UserControls");
            __serviceProvider18.Add(typeof(global::Xamarin.Forms.Xaml.IXamlTypeResolver), new global::Xamarin.Forms.Xaml.Internals.XamlTypeResolver(__typeArgs18, typeof(global::Obleza.Views.Tools.OverduePage).GetTypeInfo().Assembly));
            __serviceProvider18.Add(typeof(global::Xamarin.Forms.Xaml.IXmlLineInfoProvider), new global::Xamarin.Forms.Xaml.Internals.XmlLineInfoProvider(new global::Xamarin.Forms.Xaml.XmlLineInfo(54, 58)));
            __value18 = __valueProvider18.ProvideValue(__serviceProvider18);
            __AppThemeBindingExtension4.Light = __value18;
            global::Xamarin.Forms.Xaml.AppThemeBindingExtension __valueProvider19 = __AppThemeBindingExtension4;
            global::Xamarin.Forms.Xaml.Internals.XamlServiceProvider __serviceProvider19 = new global::Xamarin.Forms.Xaml.Internals.XamlServiceProvider();
            System.Type targetType19;
            global::Xamarin.Forms.Xaml.Internals.SimpleValueTargetProvider __vtpr19;
            System.Object __vp19;
            System.Object __value19;
            targetType19 = typeof(global::Xamarin.Forms.Xaml.IProvideValueTarget);
            __vp19 = __valueProvider19;
            __vtpr19 = new global::Xamarin.Forms.Xaml.Internals.SimpleValueTargetProvider(new object[] {
                            __BoxView3,
                            __StackLayout4,
                            __FlexLayout1,
                            __StackLayout1,
                            __Frame1,
                            __content,
                            __parentOblezaViewsToolsOverduePage}, global::Xamarin.Forms.VisualElement.BackgroundColorProperty, __nameScope);
            __serviceProvider19.Add(targetType19, __vtpr19);
            __serviceProvider19.Add(typeof(global::Xamarin.Forms.Xaml.IReferenceProvider), __vtpr19);
            var __typeArgs19 = new global::Xamarin.Forms.Xaml.Internals.XmlNamespaceResolver();
            __typeArgs19.Add("", "http://xamarin.com/schemas/2014/forms");
            __typeArgs19.Add("x", "http://schemas.microsoft.com/winfx/2009/xaml");
            __typeArgs19.Add("h", "clr-namespace:Obleza.Helpers");
            __typeArgs19.Add("viewmodels", "clr-namespace:Obleza.ViewModels.Tools");
            __typeArgs19.Add("datadisplay", "clr-namespace:Obleza.ViewModels.DataDisplay");
            __typeArgs19.Add("android", "clr-namespace:Xamarin.Forms.PlatformConfiguration.AndroidSpecific;assembly=Xamarin.Forms.Core");
            __typeArgs19.Add("ff", "clr-namespace:FFImageLoading.Svg.Forms;assembly=FFImageLoading.Svg.Forms");
            __typeArgs19.Add("enum", "clr-namespace:Obleza.Contracts.Enums");
            __typeArgs19.Add("uc", "clr-namespace:Obleza.Views.UserControls");
            __serviceProvider19.Add(typeof(global::Xamarin.Forms.Xaml.IXamlTypeResolver), new global::Xamarin.Forms.Xaml.Internals.XamlTypeResolver(__typeArgs19, typeof(global::Obleza.Views.Tools.OverduePage).GetTypeInfo().Assembly));
            __serviceProvider19.Add(typeof(global::Xamarin.Forms.Xaml.IXmlLineInfoProvider), new global::Xamarin.Forms.Xaml.Internals.XmlLineInfoProvider(new global::Xamarin.Forms.Xaml.XmlLineInfo(54, 58)));
            global::Xamarin.Forms.BindingBase __binding9 = ((global::Xamarin.Forms.Xaml.IMarkupExtension<global::Xamarin.Forms.BindingBase>)__valueProvider19).ProvideValue(__serviceProvider19);
            __BoxView3.SetBinding(global::Xamarin.Forms.VisualElement.BackgroundColorProperty, __binding9);
            __StackLayout4.Children.Add(__BoxView3);
            __TranslateExtension5.Text = "LoanString";
            global::Obleza.Helpers.TranslateExtension __valueProvider20 = __TranslateExtension5;
            global::Xamarin.Forms.Xaml.Internals.XamlServiceProvider __serviceProvider20 = new global::Xamarin.Forms.Xaml.Internals.XamlServiceProvider();
            System.Type targetType20;
            global::Xamarin.Forms.Xaml.Internals.SimpleValueTargetProvider __vtpr20;
            System.Object __vp20;
            System.Object __value20;
            targetType20 = typeof(global::Xamarin.Forms.Xaml.IProvideValueTarget);
            __vp20 = __valueProvider20;
            __vtpr20 = new global::Xamarin.Forms.Xaml.Internals.SimpleValueTargetProvider(new object[] {
                            __Label4,
                            __StackLayout4,
                            __FlexLayout1,
                            __StackLayout1,
                            __Frame1,
                            __content,
                            __parentOblezaViewsToolsOverduePage}, global::Xamarin.Forms.Label.TextProperty, __nameScope);
            __serviceProvider20.Add(targetType20, __vtpr20);
            __serviceProvider20.Add(typeof(global::Xamarin.Forms.Xaml.IReferenceProvider), __vtpr20);
            var __typeArgs20 = new global::Xamarin.Forms.Xaml.Internals.XmlNamespaceResolver();
            __typeArgs20.Add("", "http://xamarin.com/schemas/2014/forms");
            __typeArgs20.Add("x", "http://schemas.microsoft.com/winfx/2009/xaml");
            __typeArgs20.Add("h", "clr-namespace:Obleza.Helpers");
            __typeArgs20.Add("viewmodels", "clr-namespace:Obleza.ViewModels.Tools");
            __typeArgs20.Add("datadisplay", "clr-namespace:Obleza.ViewModels.DataDisplay");
            __typeArgs20.Add("android", "clr-namespace:Xamarin.Forms.PlatformConfiguration.AndroidSpecific;assembly=Xamarin.Forms.Core");
            __typeArgs20.Add("ff", "clr-namespace:FFImageLoading.Svg.Forms;assembly=FFImageLoading.Svg.Forms");
            __typeArgs20.Add("enum", "clr-namespace:Obleza.Contracts.Enums");
            __typeArgs20.Add("uc", "clr-namespace:Obleza.Views.UserControls");
            __serviceProvider20.Add(typeof(global::Xamarin.Forms.Xaml.IXamlTypeResolver), new global::Xamarin.Forms.Xaml.Internals.XamlTypeResolver(__typeArgs20, typeof(global::Obleza.Views.Tools.OverduePage).GetTypeInfo().Assembly));
            __serviceProvider20.Add(typeof(global::Xamarin.Forms.Xaml.IXmlLineInfoProvider), new global::Xamarin.Forms.Xaml.Internals.XmlLineInfoProvider(new global::Xamarin.Forms.Xaml.XmlLineInfo(55, 32)));
            __value20 = __valueProvider20.ProvideValue(__serviceProvider20);
            __Label4.Text = ((string)(__value20));
            __StaticResourceExtension13.Key = "LegendLabelStyle";
            global::Xamarin.Forms.Xaml.StaticResourceExtension __valueProvider21 = __StaticResourceExtension13;
            global::Xamarin.Forms.Xaml.Internals.XamlServiceProvider __serviceProvider21 = new global::Xamarin.Forms.Xaml.Internals.XamlServiceProvider();
            System.Type targetType21;
            global::Xamarin.Forms.Xaml.Internals.SimpleValueTargetProvider __vtpr21;
            System.Object __vp21;
            System.Object __value21;
            targetType21 = typeof(global::Xamarin.Forms.Xaml.IProvideValueTarget);
            __vp21 = __valueProvider21;
            __vtpr21 = new global::Xamarin.Forms.Xaml.Internals.SimpleValueTargetProvider(new object[] {
                            __Label4,
                            __StackLayout4,
                            __FlexLayout1,
                            __StackLayout1,
                            __Frame1,
                            __content,
                            __parentOblezaViewsToolsOverduePage}, global::Xamarin.Forms.VisualElement.StyleProperty, __nameScope);
            __serviceProvider21.Add(targetType21, __vtpr21);
            __serviceProvider21.Add(typeof(global::Xamarin.Forms.Xaml.IReferenceProvider), __vtpr21);
            var __typeArgs21 = new global::Xamarin.Forms.Xaml.Internals.XmlNamespaceResolver();
            __typeArgs21.Add("", "http://xamarin.com/schemas/2014/forms");
            __typeArgs21.Add("x", "http://schemas.microsoft.com/winfx/2009/xaml");
            __typeArgs21.Add("h", "clr-namespace:Obleza.Helpers");
            __typeArgs21.Add("viewmodels", "clr-namespace:Obleza.ViewModels.Tools");
            __typeArgs21.Add("datadisplay", "clr-namespace:Obleza.ViewModels.DataDisplay");
            __typeArgs21.Add("android", "clr-namespace:Xamarin.Forms.PlatformConfiguration.AndroidSpecific;assembly=Xamarin.Forms.Core");
            __typeArgs21.Add("ff", "clr-namespace:FFImageLoading.Svg.Forms;assembly=FFImageLoading.Svg.Forms");
            __typeArgs21.Add("enum", "clr-namespace:Obleza.Contracts.Enums");
            __typeArgs21.Add("uc", "clr-namespace:Obleza.Views.UserControls");
            __serviceProvider21.Add(typeof(global::Xamarin.Forms.Xaml.IXamlTypeResolver), new global::Xamarin.Forms.Xaml.Internals.XamlTypeResolver(__typeArgs21, typeof(global::Obleza.Views.Tools.OverduePage).GetTypeInfo().Assembly));
            __serviceProvider21.Add(typeof(global::Xamarin.Forms.Xaml.IXmlLineInfoProvider), new global::Xamarin.Forms.Xaml.Internals.XmlLineInfoProvider(new global::Xamarin.Forms.Xaml.XmlLineInfo(55, 64)));
            __value21 = __valueProvider21.ProvideValue(__serviceProvider21);
            __Label4.Style = (global::Xamarin.Forms.Style)(__value21);
            __StackLayout4.Children.Add(__Label4);
            __FlexLayout1.Children.Add(__StackLayout4);
            __StackLayout1.Children.Add(__FlexLayout1);
            __TranslateExtension6.Text = "SwipeLeftForActionsString";
            global::Obleza.Helpers.TranslateExtension __valueProvider22 = __TranslateExtension6;
            global::Xamarin.Forms.Xaml.Internals.XamlServiceProvider __serviceProvider22 = new global::Xamarin.Forms.Xaml.Internals.XamlServiceProvider();
            System.Type targetType22;
            global::Xamarin.Forms.Xaml.Internals.SimpleValueTargetProvider __vtpr22;
            System.Object __vp22;
            System.Object __value22;
            targetType22 = typeof(global::Xamarin.Forms.Xaml.IProvideValueTarget);
            __vp22 = __valueProvider22;
            __vtpr22 = new global::Xamarin.Forms.Xaml.Internals.SimpleValueTargetProvider(new object[] {
                            __Label5,
                            __StackLayout1,
                            __Frame1,
                            __content,
                            __parentOblezaViewsToolsOverduePage}, global::Xamarin.Forms.Label.TextProperty, __nameScope);
            __serviceProvider22.Add(targetType22, __vtpr22);
            __serviceProvider22.Add(typeof(global::Xamarin.Forms.Xaml.IReferenceProvider), __vtpr22);
            var __typeArgs22 = new global::Xamarin.Forms.Xaml.Internals.XmlNamespaceResolver();
            __typeArgs22.Add("", "http://xamarin.com/schemas/2014/forms");
            __typeArgs22.Add("x", "http://schemas.microsoft.com/winfx/2009/xaml");
            __typeArgs22.Add("h", "clr-namespace:Obleza.Helpers");
            __typeArgs22.Add("viewmodels", "clr-namespace:Obleza.ViewModels.Tools");
            __typeArgs22.Add("datadisplay", "clr-namespace:Obleza.ViewModels.DataDisplay");
            __typeArgs22.Add("android", "clr-namespace:Xamarin.Forms.PlatformConfiguration.AndroidSpecific;assembly=Xamarin.Forms.Core");
            __typeArgs22.Add("ff", "clr-namespace:FFImageLoading.Svg.Forms;assembly=FFImageLoading.Svg.Forms");
            __typeArgs22.Add("enum", "clr-namespace:Obleza.Contracts.Enums");
            __typeArgs22.Add("uc", "clr-namespace:Obleza.Views.UserControls");
            __serviceProvider22.Add(typeof(global::Xamarin.Forms.Xaml.IXamlTypeResolver), new global::Xamarin.Forms.Xaml.Internals.XamlTypeResolver(__typeArgs22, typeof(global::Obleza.Views.Tools.OverduePage).GetTypeInfo().Assembly));
            __serviceProvider22.Add(typeof(global::Xamarin.Forms.Xaml.IXmlLineInfoProvider), new global::Xamarin.Forms.Xaml.Internals.XmlLineInfoProvider(new global::Xamarin.Forms.Xaml.XmlLineInfo(58, 24)));
            __value22 = __valueProvider22.ProvideValue(__serviceProvider22);
            __Label5.Text = ((string)(__value22));
            __StaticResourceExtension14.Key = "SmallInfoLabelStyle";
            global::Xamarin.Forms.Xaml.StaticResourceExtension __valueProvider23 = __StaticResourceExtension14;
            global::Xamarin.Forms.Xaml.Internals.XamlServiceProvider __serviceProvider23 = new global::Xamarin.Forms.Xaml.Internals.XamlServiceProvider();
            System.Type targetType23;
            global::Xamarin.Forms.Xaml.Internals.SimpleValueTargetProvider __vtpr23;
            System.Object __vp23;
            System.Object __value23;
            targetType23 = typeof(global::Xamarin.Forms.Xaml.IProvideValueTarget);
            __vp23 = __valueProvider23;
            __vtpr23 = new global::Xamarin.Forms.Xaml.Internals.SimpleValueTargetProvider(new object[] {
                            __Label5,
                            __StackLayout1,
                            __Frame1,
                            __content,
                            __parentOblezaViewsToolsOverduePage}, global::Xamarin.Forms.VisualElement.StyleProperty, __nameScope);
            __serviceProvider23.Add(targetType23, __vtpr23);
            __serviceProvider23.Add(typeof(global::Xamarin.Forms.Xaml.IReferenceProvider), __vtpr23);
            var __typeArgs23 = new global::Xamarin.Forms.Xaml.Internals.XmlNamespaceResolver();
            __typeArgs23.Add("", "http://xamarin.com/schemas/2014/forms");
            __typeArgs23.Add("x", "http://schemas.microsoft.com/winfx/2009/xaml");
            __typeArgs23.Add("h", "clr-namespace:Obleza.Helpers");
            __typeArgs23.Add("viewmodels", "clr-namespace:Obleza.ViewModels.Tools");
            __typeArgs23.Add("datadisplay", "clr-namespace:Obleza.ViewModels.DataDisplay");
            __typeArgs23.Add("android", "clr-namespace:Xamarin.Forms.PlatformConfiguration.AndroidSpecific;assembly=Xamarin.Forms.Core");
            __typeArgs23.Add("ff", "clr-namespace:FFImageLoading.Svg.Forms;assembly=FFImageLoading.Svg.Forms");
            __typeArgs23.Add("enum", "clr-namespace:Obleza.Contracts.Enums");
            __typeArgs23.Add("uc", "clr-namespace:Obleza.Views.UserControls");
            __serviceProvider23.Add(typeof(global::Xamarin.Forms.Xaml.IXamlTypeResolver), new global::Xamarin.Forms.Xaml.Internals.XamlTypeResolver(__typeArgs23, typeof(global::Obleza.Views.Tools.OverduePage).GetTypeInfo().Assembly));
            __serviceProvider23.Add(typeof(global::Xamarin.Forms.Xaml.IXmlLineInfoProvider), new global::Xamarin.Forms.Xaml.Internals.XmlLineInfoProvider(new global::Xamarin.Forms.Xaml.XmlLineInfo(58, 71)));
            __value23 = __valueProvider23.ProvideValue(__serviceProvider23);
            __Label5.Style = (global::Xamarin.Forms.Style)(__value23);
            __Label5.SetValue(global::Xamarin.Forms.VisualElement.IsVisibleProperty, new global::Xamarin.Forms.VisualElement.VisibilityConverter().ConvertFromInvariantString("False"));
            __BindingExtension7.Path = "IsWindows";
            global::Xamarin.Forms.BindingBase __binding10 = ((global::Xamarin.Forms.Xaml.IMarkupExtension<global::Xamarin.Forms.BindingBase>)__BindingExtension7).ProvideValue(null);
            __BindingCondition1.Binding = __binding10;
            __BindingCondition1.Value = "False";
            __MultiTrigger1.Conditions.Add(__BindingCondition1);
            __BindingExtension8.Path = "IsItemsEmpty";
            global::Xamarin.Forms.BindingBase __binding11 = ((global::Xamarin.Forms.Xaml.IMarkupExtension<global::Xamarin.Forms.BindingBase>)__BindingExtension8).ProvideValue(null);
            __BindingCondition2.Binding = __binding11;
            __BindingCondition2.Value = "False";
            __MultiTrigger1.Conditions.Add(__BindingCondition2);
            __Setter2.Property = global::Xamarin.Forms.VisualElement.IsVisibleProperty;
            __Setter2.Value = "True";
            __Setter2.Value = new global::Xamarin.Forms.VisualElement.VisibilityConverter().ConvertFromInvariantString("True");
            __MultiTrigger1.Setters.Add(__Setter2);
            ((global::System.Collections.Generic.ICollection<global::Xamarin.Forms.TriggerBase>)(__Label5.GetValue(global::Xamarin.Forms.VisualElement.TriggersProperty))).Add(__MultiTrigger1);
            __StackLayout1.Children.Add(__Label5);
            __Frame1.SetValue(global::Xamarin.Forms.ContentView.ContentProperty, __StackLayout1);
            __content.Children.Add(__Frame1);
            __CollectionView1.SetValue(global::Xamarin.Forms.Grid.RowProperty, (int)(3));
            __CollectionView1.SetValue(global::Xamarin.Forms.View.MarginProperty, new global::Xamarin.Forms.Thickness(8));
            __CollectionView1.SetValue(global::Xamarin.Forms.View.HorizontalOptionsProperty, global::Xamarin.Forms.LayoutOptions.FillAndExpand);
            __CollectionView1.SetValue(global::Xamarin.Forms.GroupableItemsView.IsGroupedProperty, true);
            __CollectionView1.SetValue(global::Xamarin.Forms.StructuredItemsView.ItemSizingStrategyProperty, global::Xamarin.Forms.ItemSizingStrategy.MeasureAllItems);
            __BindingExtension9.Path = "DateItems";
            __BindingExtension9.TypedBinding = new global::Xamarin.Forms.Internals.TypedBinding<global::Obleza.ViewModels.Tools.OverdueViewModel, global::Xamarin.CommunityToolkit.ObjectModel.ObservableRangeCollection<global::Xamarin.CommunityToolkit.ObjectModel.Grouping<global::System.DateTime, global::Obleza.Contracts.Interfaces.IDateItem>>>(
                (_) => ValueTuple.Create(((global::Obleza.ViewModels.Tools.OverdueViewModel)_).DateItems, true), 
                (_, value) => ((global::Obleza.ViewModels.Tools.OverdueViewModel)_).DateItems = value, 
                new global::System.Tuple<global::System.Func<global::Obleza.ViewModels.Tools.OverdueViewModel, object>, string>[] {
                    new global::System.Tuple<global::System.Func<global::Obleza.ViewModels.Tools.OverdueViewModel, object>, string>(
                        (__ctx__) => __ctx__, "DateItems")});
            global::Xamarin.Forms.BindingBase __binding12 = ((global::Xamarin.Forms.Xaml.IMarkupExtension<global::Xamarin.Forms.BindingBase>)__BindingExtension9).ProvideValue(null);
            __CollectionView1.SetBinding(global::Xamarin.Forms.ItemsView.ItemsSourceProperty, __binding12);
            __CollectionView1.SetValue(global::Xamarin.Forms.SelectableItemsView.SelectionModeProperty, global::Xamarin.Forms.SelectionMode.None);
            global::Xamarin.Forms.DataTemplate __dataTemplate1 = __DataTemplate1;
            ItemTemplateClosure __c__ = new ItemTemplateClosure();
            var __dataTemplateClosure1 = __c__;
            __dataTemplateClosure1.parentValues = new object [] {
                __DataTemplate1,
                __CollectionView1,
                __content,
                __parentOblezaViewsToolsOverduePage};
            __dataTemplateClosure1.root = __parentOblezaViewsToolsOverduePage;
            ((global::Xamarin.Forms.Internals.IDataTemplate)__dataTemplate1).LoadTemplate = new global::System.Func<global::System.Object>(__dataTemplateClosure1.LoadDataTemplate);;
            __CollectionView1.SetValue(global::Xamarin.Forms.ItemsView.ItemTemplateProperty, __DataTemplate1);
            global::Xamarin.Forms.DataTemplate __dataTemplate2 = __DataTemplate2;
            GroupHeaderTemplateClosure __c___1 = new GroupHeaderTemplateClosure();
            var __dataTemplateClosure2 = __c___1;
            __dataTemplateClosure2.parentValues = new object [] {
                __DataTemplate2,
                __CollectionView1,
                __content,
                __parentOblezaViewsToolsOverduePage};
            __dataTemplateClosure2.root = __parentOblezaViewsToolsOverduePage;
            ((global::Xamarin.Forms.Internals.IDataTemplate)__dataTemplate2).LoadTemplate = new global::System.Func<global::System.Object>(__dataTemplateClosure2.LoadDataTemplate);;
            __CollectionView1.SetValue(global::Xamarin.Forms.GroupableItemsView.GroupHeaderTemplateProperty, __DataTemplate2);
            __content.Children.Add(__CollectionView1);
            __StackLayout5.SetValue(global::Xamarin.Forms.Grid.RowProperty, (int)(3));
            __StackLayout5.SetValue(global::Xamarin.Forms.StackLayout.OrientationProperty, global::Xamarin.Forms.StackOrientation.Vertical);
            __StackLayout5.SetValue(global::Xamarin.Forms.View.VerticalOptionsProperty, global::Xamarin.Forms.LayoutOptions.Center);
            __StackLayout5.SetValue(global::Xamarin.Forms.View.HorizontalOptionsProperty, global::Xamarin.Forms.LayoutOptions.Center);
            __StackLayout5.SetValue(global::Xamarin.Forms.VisualElement.IsVisibleProperty, new global::Xamarin.Forms.VisualElement.VisibilityConverter().ConvertFromInvariantString("False"));
            __BindingExtension10.Path = "IsItemsEmpty";
            global::Xamarin.Forms.BindingBase __binding13 = ((global::Xamarin.Forms.Xaml.IMarkupExtension<global::Xamarin.Forms.BindingBase>)__BindingExtension10).ProvideValue(null);
            __DataTrigger2.Binding = __binding13;
            __DataTrigger2.Value = "True";
            __Setter3.Property = global::Xamarin.Forms.VisualElement.IsVisibleProperty;
            __Setter3.Value = "True";
            __Setter3.Value = new global::Xamarin.Forms.VisualElement.VisibilityConverter().ConvertFromInvariantString("True");
            __DataTrigger2.Setters.Add(__Setter3);
            ((global::System.Collections.Generic.ICollection<global::Xamarin.Forms.TriggerBase>)(__StackLayout5.GetValue(global::Xamarin.Forms.VisualElement.TriggersProperty))).Add(__DataTrigger2);
            __ImageExtension1.Source = "Other.great";
            global::Obleza.Helpers.ImageExtension __valueProvider24 = __ImageExtension1;
            global::Xamarin.Forms.Xaml.Internals.XamlServiceProvider __serviceProvider24 = new global::Xamarin.Forms.Xaml.Internals.XamlServiceProvider();
            System.Type targetType24;
            global::Xamarin.Forms.Xaml.Internals.SimpleValueTargetProvider __vtpr24;
            System.Object __vp24;
            System.Object __value24;
            targetType24 = typeof(global::Xamarin.Forms.Xaml.IProvideValueTarget);
            __vp24 = __valueProvider24;
            __vtpr24 = new global::Xamarin.Forms.Xaml.Internals.SimpleValueTargetProvider(new object[] {
                            __SvgCachedImage1,
                            __StackLayout5,
                            __content,
                            __parentOblezaViewsToolsOverduePage}, global::FFImageLoading.Forms.CachedImage.SourceProperty, __nameScope);
            __serviceProvider24.Add(targetType24, __vtpr24);
            __serviceProvider24.Add(typeof(global::Xamarin.Forms.Xaml.IReferenceProvider), __vtpr24);
            var __typeArgs24 = new global::Xamarin.Forms.Xaml.Internals.XmlNamespaceResolver();
            __typeArgs24.Add("", "http://xamarin.com/schemas/2014/forms");
            __typeArgs24.Add("x", "http://schemas.microsoft.com/winfx/2009/xaml");
            __typeArgs24.Add("h", "clr-namespace:Obleza.Helpers");
            __typeArgs24.Add("viewmodels", "clr-namespace:Obleza.ViewModels.Tools");
            __typeArgs24.Add("datadisplay", "clr-namespace:Obleza.ViewModels.DataDisplay");
            __typeArgs24.Add("android", "clr-namespace:Xamarin.Forms.PlatformConfiguration.AndroidSpecific;assembly=Xamarin.Forms.Core");
            __typeArgs24.Add("ff", "clr-namespace:FFImageLoading.Svg.Forms;assembly=FFImageLoading.Svg.Forms");
            __typeArgs24.Add("enum", "clr-namespace:Obleza.Contracts.Enums");
            __typeArgs24.Add("uc", "clr-namespace:Obleza.Views.UserControls");
            __serviceProvider24.Add(typeof(global::Xamarin.Forms.Xaml.IXamlTypeResolver), new global::Xamarin.Forms.Xaml.Internals.XamlTypeResolver(__typeArgs24, typeof(global::Obleza.Views.Tools.OverduePage).GetTypeInfo().Assembly));
            __serviceProvider24.Add(typeof(global::Xamarin.Forms.Xaml.IXmlLineInfoProvider), new global::Xamarin.Forms.Xaml.Internals.XmlLineInfoProvider(new global::Xamarin.Forms.Xaml.XmlLineInfo(213, 32)));
            __value24 = __valueProvider24.ProvideValue(__serviceProvider24);
            __SvgCachedImage1.Source = (global::Xamarin.Forms.ImageSource)(string)(__value24);
            __SvgCachedImage1.SetValue(global::Xamarin.Forms.VisualElement.HeightRequestProperty, (double)(48));
            __SvgCachedImage1.SetValue(global::Xamarin.Forms.VisualElement.WidthRequestProperty, (double)(48));
            __StackLayout5.Children.Add(__SvgCachedImage1);
            __TranslateExtension7.Text = "EmptyOverdueString";
            global::Obleza.Helpers.TranslateExtension __valueProvider25 = __TranslateExtension7;
            global::Xamarin.Forms.Xaml.Internals.XamlServiceProvider __serviceProvider25 = new global::Xamarin.Forms.Xaml.Internals.XamlServiceProvider();
            System.Type targetType25;
            global::Xamarin.Forms.Xaml.Internals.SimpleValueTargetProvider __vtpr25;
            System.Object __vp25;
            System.Object __value25;
            targetType25 = typeof(global::Xamarin.Forms.Xaml.IProvideValueTarget);
            __vp25 = __valueProvider25;
            __vtpr25 = new global::Xamarin.Forms.Xaml.Internals.SimpleValueTargetProvider(new object[] {
                            __Label6,
                            __StackLayout5,
                            __content,
                            __parentOblezaViewsToolsOverduePage}, global::Xamarin.Forms.Label.TextProperty, __nameScope);
            __serviceProvider25.Add(targetType25, __vtpr25);
            __serviceProvider25.Add(typeof(global::Xamarin.Forms.Xaml.IReferenceProvider), __vtpr25);
            var __typeArgs25 = new global::Xamarin.Forms.Xaml.Internals.XmlNamespaceResolver();
            __typeArgs25.Add("", "http://xamarin.com/schemas/2014/forms");
            __typeArgs25.Add("x", "http://schemas.microsoft.com/winfx/2009/xaml");
            __typeArgs25.Add("h", "clr-namespace:Obleza.Helpers");
            __typeArgs25.Add("viewmodels", "clr-namespace:Obleza.ViewModels.Tools");
            __typeArgs25.Add("datadisplay", "clr-namespace:Obleza.ViewModels.DataDisplay");
            __typeArgs25.Add("android", "clr-namespace:Xamarin.Forms.PlatformConfiguration.AndroidSpecific;assembly=Xamarin.Forms.Core");
            __typeArgs25.Add("ff", "clr-namespace:FFImageLoading.Svg.Forms;assembly=FFImageLoading.Svg.Forms");
            __typeArgs25.Add("enum", "clr-namespace:Obleza.Contracts.Enums");
            __typeArgs25.Add("uc", "clr-namespace:Obleza.Views.UserControls");
            __serviceProvider25.Add(typeof(global::Xamarin.Forms.Xaml.IXamlTypeResolver), new global::Xamarin.Forms.Xaml.Internals.XamlTypeResolver(__typeArgs25, typeof(global::Obleza.Views.Tools.OverduePage).GetTypeInfo().Assembly));
            __serviceProvider25.Add(typeof(global::Xamarin.Forms.Xaml.IXmlLineInfoProvider), new global::Xamarin.Forms.Xaml.Internals.XmlLineInfoProvider(new global::Xamarin.Forms.Xaml.XmlLineInfo(214, 20)));
            __value25 = __valueProvider25.ProvideValue(__serviceProvider25);
            __Label6.Text = ((string)(__value25));
            __StaticResourceExtension15.Key = "InfoLabelStyle";
            global::Xamarin.Forms.Xaml.StaticResourceExtension __valueProvider26 = __StaticResourceExtension15;
            global::Xamarin.Forms.Xaml.Internals.XamlServiceProvider __serviceProvider26 = new global::Xamarin.Forms.Xaml.Internals.XamlServiceProvider();
            System.Type targetType26;
            global::Xamarin.Forms.Xaml.Internals.SimpleValueTargetProvider __vtpr26;
            System.Object __vp26;
            System.Object __value26;
            targetType26 = typeof(global::Xamarin.Forms.Xaml.IProvideValueTarget);
            __vp26 = __valueProvider26;
            __vtpr26 = new global::Xamarin.Forms.Xaml.Internals.SimpleValueTargetProvider(new object[] {
                            __Label6,
                            __StackLayout5,
                            __content,
                            __parentOblezaViewsToolsOverduePage}, global::Xamarin.Forms.VisualElement.StyleProperty, __nameScope);
            __serviceProvider26.Add(targetType26, __vtpr26);
            __serviceProvider26.Add(typeof(global::Xamarin.Forms.Xaml.IReferenceProvider), __vtpr26);
            var __typeArgs26 = new global::Xamarin.Forms.Xaml.Internals.XmlNamespaceResolver();
            __typeArgs26.Add("", "http://xamarin.com/schemas/2014/forms");
            __typeArgs26.Add("x", "http://schemas.microsoft.com/winfx/2009/xaml");
            __typeArgs26.Add("h", "clr-namespace:Obleza.Helpers");
            __typeArgs26.Add("viewmodels", "clr-namespace:Obleza.ViewModels.Tools");
            __typeArgs26.Add("datadisplay", "clr-namespace:Obleza.ViewModels.DataDisplay");
            __typeArgs26.Add("android", "clr-namespace:Xamarin.Forms.PlatformConfiguration.AndroidSpecific;assembly=Xamarin.Forms.Core");
            __typeArgs26.Add("ff", "clr-namespace:FFImageLoading.Svg.Forms;assembly=FFImageLoading.Svg.Forms");
            __typeArgs26.Add("enum", "clr-namespace:Obleza.Contracts.Enums");
            __typeArgs26.Add("uc", "clr-namespace:Obleza.Views.UserControls");
            __serviceProvider26.Add(typeof(global::Xamarin.Forms.Xaml.IXamlTypeResolver), new global::Xamarin.Forms.Xaml.Internals.XamlTypeResolver(__typeArgs26, typeof(global::Obleza.Views.Tools.OverduePage).GetTypeInfo().Assembly));
            __serviceProvider26.Add(typeof(global::Xamarin.Forms.Xaml.IXmlLineInfoProvider), new global::Xamarin.Forms.Xaml.Internals.XmlLineInfoProvider(new global::Xamarin.Forms.Xaml.XmlLineInfo(215, 25)));
            __value26 = __valueProvider26.ProvideValue(__serviceProvider26);
            __Label6.Style = (global::Xamarin.Forms.Style)(__value26);
            __StackLayout5.Children.Add(__Label6);
            __content.Children.Add(__StackLayout5);
            __Frame2.SetValue(global::Xamarin.Forms.Grid.RowProperty, (int)(4));
            __StaticResourceExtension16.Key = "EditionFrameStyle";
            global::Xamarin.Forms.Xaml.StaticResourceExtension __valueProvider27 = __StaticResourceExtension16;
            global::Xamarin.Forms.Xaml.Internals.XamlServiceProvider __serviceProvider27 = new global::Xamarin.Forms.Xaml.Internals.XamlServiceProvider();
            System.Type targetType27;
            global::Xamarin.Forms.Xaml.Internals.SimpleValueTargetProvider __vtpr27;
            System.Object __vp27;
            System.Object __value27;
            targetType27 = typeof(global::Xamarin.Forms.Xaml.IProvideValueTarget);
            __vp27 = __valueProvider27;
            __vtpr27 = new global::Xamarin.Forms.Xaml.Internals.SimpleValueTargetProvider(new object[] {
                            __Frame2,
                            __content,
                            __parentOblezaViewsToolsOverduePage}, global::Xamarin.Forms.VisualElement.StyleProperty, __nameScope);
            __serviceProvider27.Add(targetType27, __vtpr27);
            __serviceProvider27.Add(typeof(global::Xamarin.Forms.Xaml.IReferenceProvider), __vtpr27);
            var __typeArgs27 = new global::Xamarin.Forms.Xaml.Internals.XmlNamespaceResolver();
            __typeArgs27.Add("", "http://xamarin.com/schemas/2014/forms");
            __typeArgs27.Add("x", "http://schemas.microsoft.com/winfx/2009/xaml");
            __typeArgs27.Add("h", "clr-namespace:Obleza.Helpers");
            __typeArgs27.Add("viewmodels", "clr-namespace:Obleza.ViewModels.Tools");
            __typeArgs27.Add("datadisplay", "clr-namespace:Obleza.ViewModels.DataDisplay");
            __typeArgs27.Add("android", "clr-namespace:Xamarin.Forms.PlatformConfiguration.AndroidSpecific;assembly=Xamarin.Forms.Core");
            __typeArgs27.Add("ff", "clr-namespace:FFImageLoading.Svg.Forms;assembly=FFImageLoading.Svg.Forms");
            __typeArgs27.Add("enum", "clr-namespace:Obleza.Contracts.Enums");
            __typeArgs27.Add("uc", "clr-namespace:Obleza.Views.UserControls");
            __serviceProvider27.Add(typeof(global::Xamarin.Forms.Xaml.IXamlTypeResolver), new global::Xamarin.Forms.Xaml.Internals.XamlTypeResolver(__typeArgs27, typeof(global::Obleza.Views.Tools.OverduePage).GetTypeInfo().Assembly));
            __serviceProvider27.Add(typeof(global::Xamarin.Forms.Xaml.IXmlLineInfoProvider), new global::Xamarin.Forms.Xaml.Internals.XmlLineInfoProvider(new global::Xamarin.Forms.Xaml.XmlLineInfo(218, 29)));
            __value27 = __valueProvider27.ProvideValue(__serviceProvider27);
            __Frame2.Style = (global::Xamarin.Forms.Style)(__value27);
            __Frame2.SetValue(global::Xamarin.Forms.View.MarginProperty, new global::Xamarin.Forms.Thickness(8));
            __StaticResourceExtension17.Key = "FrameTotalColor_Dark";
            global::Xamarin.Forms.Xaml.StaticResourceExtension __valueProvider28 = __StaticResourceExtension17;
            global::Xamarin.Forms.Xaml.Internals.XamlServiceProvider __serviceProvider28 = new global::Xamarin.Forms.Xaml.Internals.XamlServiceProvider();
            System.Type targetType28;
            global::Xamarin.Forms.Xaml.Internals.SimpleValueTargetProvider __vtpr28;
            System.Object __vp28;
            System.Object __value28;
            targetType28 = typeof(global::Xamarin.Forms.Xaml.IProvideValueTarget);
            __vp28 = __valueProvider28;
            __vtpr28 = new global::Xamarin.Forms.Xaml.Internals.SimpleValueTargetProvider(new object[] {
                            __AppThemeBindingExtension5,
                            __Frame2,
                            __content,
                            __parentOblezaViewsToolsOverduePage}, typeof(global::Xamarin.Forms.Xaml.AppThemeBindingExtension).GetRuntimeProperty("Dark"), __nameScope);
            __serviceProvider28.Add(targetType28, __vtpr28);
            __serviceProvider28.Add(typeof(global::Xamarin.Forms.Xaml.IReferenceProvider), __vtpr28);
            var __typeArgs28 = new global::Xamarin.Forms.Xaml.Internals.XmlNamespaceResolver();
            __typeArgs28.Add("", "http://xamarin.com/schemas/2014/forms");
            __typeArgs28.Add("x", "http://schemas.microsoft.com/winfx/2009/xaml");
            __typeArgs28.Add("h", "clr-namespace:Obleza.Helpers");
            __typeArgs28.Add("viewmodels", "clr-namespace:Obleza.ViewModels.Tools");
            __typeArgs28.Add("datadisplay", "clr-namespace:Obleza.ViewModels.DataDisplay");
            __typeArgs28.Add("android", "clr-namespace:Xamarin.Forms.PlatformConfiguration.AndroidSpecific;assembly=Xamarin.Forms.Core");
            __typeArgs28.Add("ff", "clr-namespace:FFImageLoading.Svg.Forms;assembly=FFImageLoading.Svg.Forms");
            __typeArgs28.Add("enum", "clr-namespace:Obleza.Contracts.Enums");
            __typeArgs28.Add("uc", "clr-namespace:Obleza.Views.UserControls");
            __serviceProvider28.Add(typeof(global::Xamarin.Forms.Xaml.IXamlTypeResolver), new global::Xamarin.Forms.Xaml.Internals.XamlTypeResolver(__typeArgs28, typeof(global::Obleza.Views.Tools.OverduePage).GetTypeInfo().Assembly));
            __serviceProvider28.Add(typeof(global::Xamarin.Forms.Xaml.IXmlLineInfoProvider), new global::Xamarin.Forms.Xaml.Internals.XmlLineInfoProvider(new global::Xamarin.Forms.Xaml.XmlLineInfo(219, 20)));
            __value28 = __valueProvider28.ProvideValue(__serviceProvider28);
            __AppThemeBindingExtension5.Dark = __value28;
            __StaticResourceExtension18.Key = "FrameTotalColor_Light";
            global::Xamarin.Forms.Xaml.StaticResourceExtension __valueProvider29 = __StaticResourceExtension18;
            global::Xamarin.Forms.Xaml.Internals.XamlServiceProvider __serviceProvider29 = new global::Xamarin.Forms.Xaml.Internals.XamlServiceProvider();
            System.Type targetType29;
            global::Xamarin.Forms.Xaml.Internals.SimpleValueTargetProvider __vtpr29;
            System.Object __vp29;
            System.Object __value29;
            targetType29 = typeof(global::Xamarin.Forms.Xaml.IProvideValueTarget);
            __vp29 = __valueProvider29;
            __vtpr29 = new global::Xamarin.Forms.Xaml.Internals.SimpleValueTargetProvider(new object[] {
                            __AppThemeBindingExtension5,
                            __Frame2,
                            __content,
                            __parentOblezaViewsToolsOverduePage}, typeof(global::Xamarin.Forms.Xaml.AppThemeBindingExtension).GetRuntimeProperty("Light"), __nameScope);
            __serviceProvider29.Add(targetType29, __vtpr29);
            __serviceProvider29.Add(typeof(global::Xamarin.Forms.Xaml.IReferenceProvider), __vtpr29);
            var __typeArgs29 = new global::Xamarin.Forms.Xaml.Internals.XmlNamespaceResolver();
            __typeArgs29.Add("", "http://xamarin.com/schemas/2014/forms");
            __typeArgs29.Add("x", "http://schemas.microsoft.com/winfx/2009/xaml");
            __typeArgs29.Add("h", "clr-namespace:Obleza.Helpers");
            __typeArgs29.Add("viewmodels", "clr-namespace:Obleza.ViewModels.Tools");
            __typeArgs29.Add("datadisplay", "clr-namespace:Obleza.ViewModels.DataDisplay");
            __typeArgs29.Add("android", "clr-namespace:Xamarin.Forms.PlatformConfiguration.AndroidSpecific;assembly=Xamarin.Forms.Core");
            __typeArgs29.Add("ff", "clr-namespace:FFImageLoading.Svg.Forms;assembly=FFImageLoading.Svg.Forms");
            __typeArgs29.Add("enum", "clr-namespace:Obleza.Contracts.Enums");
            __typeArgs29.Add("uc", "clr-namespace:Obleza.Views.UserControls");
            __serviceProvider29.Add(typeof(global::Xamarin.Forms.Xaml.IXamlTypeResolver), new global::Xamarin.Forms.Xaml.Internals.XamlTypeResolver(__typeArgs29, typeof(global::Obleza.Views.Tools.OverduePage).GetTypeInfo().Assembly));
            __serviceProvider29.Add(typeof(global::Xamarin.Forms.Xaml.IXmlLineInfoProvider), new global::Xamarin.Forms.Xaml.Internals.XmlLineInfoProvider(new global::Xamarin.Forms.Xaml.XmlLineInfo(219, 20)));
            __value29 = __valueProvider29.ProvideValue(__serviceProvider29);
            __AppThemeBindingExtension5.Light = __value29;
            global::Xamarin.Forms.Xaml.AppThemeBindingExtension __valueProvider30 = __AppThemeBindingExtension5;
            global::Xamarin.Forms.Xaml.Internals.XamlServiceProvider __serviceProvider30 = new global::Xamarin.Forms.Xaml.Internals.XamlServiceProvider();
            System.Type targetType30;
            global::Xamarin.Forms.Xaml.Internals.SimpleValueTargetProvider __vtpr30;
            System.Object __vp30;
            System.Object __value30;
            targetType30 = typeof(global::Xamarin.Forms.Xaml.IProvideValueTarget);
            __vp30 = __valueProvider30;
            __vtpr30 = new global::Xamarin.Forms.Xaml.Internals.SimpleValueTargetProvider(new object[] {
                            __Frame2,
                            __content,
                            __parentOblezaViewsToolsOverduePage}, global::Xamarin.Forms.VisualElement.BackgroundColorProperty, __nameScope);
            __serviceProvider30.Add(targetType30, __vtpr30);
            __serviceProvider30.Add(typeof(global::Xamarin.Forms.Xaml.IReferenceProvider), __vtpr30);
            var __typeArgs30 = new global::Xamarin.Forms.Xaml.Internals.XmlNamespaceResolver();
            __typeArgs30.Add("", "http://xamarin.com/schemas/2014/forms");
            __typeArgs30.Add("x", "http://schemas.microsoft.com/winfx/2009/xaml");
            __typeArgs30.Add("h", "clr-namespace:Obleza.Helpers");
            __typeArgs30.Add("viewmodels", "clr-namespace:Obleza.ViewModels.Tools");
            __typeArgs30.Add("datadisplay", "clr-namespace:Obleza.ViewModels.DataDisplay");
            __typeArgs30.Add("android", "clr-namespace:Xamarin.Forms.PlatformConfiguration.AndroidSpecific;assembly=Xamarin.Forms.Core");
            __typeArgs30.Add("ff", "clr-namespace:FFImageLoading.Svg.Forms;assembly=FFImageLoading.Svg.Forms");
            __typeArgs30.Add("enum", "clr-namespace:Obleza.Contracts.Enums");
            __typeArgs30.Add("uc", "clr-namespace:Obleza.Views.UserControls");
            __serviceProvider30.Add(typeof(global::Xamarin.Forms.Xaml.IXamlTypeResolver), new global::Xamarin.Forms.Xaml.Internals.XamlTypeResolver(__typeArgs30, typeof(global::Obleza.Views.Tools.OverduePage).GetTypeInfo().Assembly));
            __serviceProvider30.Add(typeof(global::Xamarin.Forms.Xaml.IXmlLineInfoProvider), new global::Xamarin.Forms.Xaml.Internals.XmlLineInfoProvider(new global::Xamarin.Forms.Xaml.XmlLineInfo(219, 20)));
            global::Xamarin.Forms.BindingBase __binding14 = ((global::Xamarin.Forms.Xaml.IMarkupExtension<global::Xamarin.Forms.BindingBase>)__valueProvider30).ProvideValue(__serviceProvider30);
            __Frame2.SetBinding(global::Xamarin.Forms.VisualElement.BackgroundColorProperty, __binding14);
            __Frame2.SetValue(global::Xamarin.Forms.Frame.HasShadowProperty, (bool)(false));
            __BindingExtension11.Path = "IsItemsEmpty";
            global::Xamarin.Forms.BindingBase __binding15 = ((global::Xamarin.Forms.Xaml.IMarkupExtension<global::Xamarin.Forms.BindingBase>)__BindingExtension11).ProvideValue(null);
            __DataTrigger3.Binding = __binding15;
            __DataTrigger3.Value = "True";
            __Setter4.Property = global::Xamarin.Forms.VisualElement.IsVisibleProperty;
            __Setter4.Value = "False";
            __Setter4.Value = new global::Xamarin.Forms.VisualElement.VisibilityConverter().ConvertFromInvariantString("False");
            __DataTrigger3.Setters.Add(__Setter4);
            ((global::System.Collections.Generic.ICollection<global::Xamarin.Forms.TriggerBase>)(__Frame2.GetValue(global::Xamarin.Forms.VisualElement.TriggersProperty))).Add(__DataTrigger3);
            __ColumnDefinition1.SetValue(global::Xamarin.Forms.ColumnDefinition.WidthProperty, new global::Xamarin.Forms.GridLengthTypeConverter().ConvertFromInvariantString("Auto"));
            ((global::Xamarin.Forms.DefinitionCollection<global::Xamarin.Forms.ColumnDefinition>)(__Grid1.GetValue(global::Xamarin.Forms.Grid.ColumnDefinitionsProperty))).Add(__ColumnDefinition1);
            ((global::Xamarin.Forms.DefinitionCollection<global::Xamarin.Forms.ColumnDefinition>)(__Grid1.GetValue(global::Xamarin.Forms.Grid.ColumnDefinitionsProperty))).Add(__ColumnDefinition2);
            __TranslateExtension8.Text = "TotalString";
            global::Obleza.Helpers.TranslateExtension __valueProvider31 = __TranslateExtension8;
            global::Xamarin.Forms.Xaml.Internals.XamlServiceProvider __serviceProvider31 = new global::Xamarin.Forms.Xaml.Internals.XamlServiceProvider();
            System.Type targetType31;
            global::Xamarin.Forms.Xaml.Internals.SimpleValueTargetProvider __vtpr31;
            System.Object __vp31;
            System.Object __value31;
            targetType31 = typeof(global::Xamarin.Forms.Xaml.IProvideValueTarget);
            __vp31 = __valueProvider31;
            __vtpr31 = new global::Xamarin.Forms.Xaml.Internals.SimpleValueTargetProvider(new object[] {
                            __Label7,
                            __Grid1,
                            __Frame2,
                            __content,
                            __parentOblezaViewsToolsOverduePage}, global::Xamarin.Forms.Label.TextProperty, __nameScope);
            __serviceProvider31.Add(targetType31, __vtpr31);
            __serviceProvider31.Add(typeof(global::Xamarin.Forms.Xaml.IReferenceProvider), __vtpr31);
            var __typeArgs31 = new global::Xamarin.Forms.Xaml.Internals.XmlNamespaceResolver();
            __typeArgs31.Add("", "http://xamarin.com/schemas/2014/forms");
            __typeArgs31.Add("x", "http://schemas.microsoft.com/winfx/2009/xaml");
            __typeArgs31.Add("h", "clr-namespace:Obleza.Helpers");
            __typeArgs31.Add("viewmodels", "clr-namespace:Obleza.ViewModels.Tools");
            __typeArgs31.Add("datadisplay", "clr-namespace:Obleza.ViewModels.DataDisplay");
            __typeArgs31.Add("android", "clr-namespace:Xamarin.Forms.PlatformConfiguration.AndroidSpecific;assembly=Xamarin.Forms.Core");
            __typeArgs31.Add("ff", "clr-namespace:FFImageLoading.Svg.Forms;assembly=FFImageLoading.Svg.Forms");
            __typeArgs31.Add("enum", "clr-namespace:Obleza.Contracts.Enums");
            __typeArgs31.Add("uc", "clr-namespace:Obleza.Views.UserControls");
            __serviceProvider31.Add(typeof(global::Xamarin.Forms.Xaml.IXamlTypeResolver), new global::Xamarin.Forms.Xaml.Internals.XamlTypeResolver(__typeArgs31, typeof(global::Obleza.Views.Tools.OverduePage).GetTypeInfo().Assembly));
            __serviceProvider31.Add(typeof(global::Xamarin.Forms.Xaml.IXmlLineInfoProvider), new global::Xamarin.Forms.Xaml.Internals.XmlLineInfoProvider(new global::Xamarin.Forms.Xaml.XmlLineInfo(232, 24)));
            __value31 = __valueProvider31.ProvideValue(__serviceProvider31);
            __Label7.Text = ((string)(__value31));
            __Label7.SetValue(global::Xamarin.Forms.View.MarginProperty, new global::Xamarin.Forms.Thickness(8, 4));
            __Label7.SetValue(global::Xamarin.Forms.View.VerticalOptionsProperty, global::Xamarin.Forms.LayoutOptions.Center);
            __StaticResourceExtension19.Key = "SectionTitleLabelStyle";
            global::Xamarin.Forms.Xaml.StaticResourceExtension __valueProvider32 = __StaticResourceExtension19;
            global::Xamarin.Forms.Xaml.Internals.XamlServiceProvider __serviceProvider32 = new global::Xamarin.Forms.Xaml.Internals.XamlServiceProvider();
            System.Type targetType32;
            global::Xamarin.Forms.Xaml.Internals.SimpleValueTargetProvider __vtpr32;
            System.Object __vp32;
            System.Object __value32;
            targetType32 = typeof(global::Xamarin.Forms.Xaml.IProvideValueTarget);
            __vp32 = __valueProvider32;
            __vtpr32 = new global::Xamarin.Forms.Xaml.Internals.SimpleValueTargetProvider(new object[] {
                            __Label7,
                            __Grid1,
                            __Frame2,
                            __content,
                            __parentOblezaViewsToolsOverduePage}, global::Xamarin.Forms.VisualElement.StyleProperty, __nameScope);
            __serviceProvider32.Add(targetType32, __vtpr32);
            __serviceProvider32.Add(typeof(global::Xamarin.Forms.Xaml.IReferenceProvider), __vtpr32);
            var __typeArgs32 = new global::Xamarin.Forms.Xaml.Internals.XmlNamespaceResolver();
            __typeArgs32.Add("", "http://xamarin.com/schemas/2014/forms");
            __typeArgs32.Add("x", "http://schemas.microsoft.com/winfx/2009/xaml");
            __typeArgs32.Add("h", "clr-namespace:Obleza.Helpers");
            __typeArgs32.Add("viewmodels", "clr-namespace:Obleza.ViewModels.Tools");
            __typeArgs32.Add("datadisplay", "clr-namespace:Obleza.ViewModels.DataDisplay");
            __typeArgs32.Add("android", "clr-namespace:Xamarin.Forms.PlatformConfiguration.AndroidSpecific;assembly=Xamarin.Forms.Core");
            __typeArgs32.Add("ff", "clr-namespace:FFImageLoading.Svg.Forms;assembly=FFImageLoading.Svg.Forms");
            __typeArgs32.Add("enum", "clr-namespace:Obleza.Contracts.Enums");
            __typeArgs32.Add("uc", "clr-namespace:Obleza.Views.UserControls");
            __serviceProvider32.Add(typeof(global::Xamarin.Forms.Xaml.IXamlTypeResolver), new global::Xamarin.Forms.Xaml.Internals.XamlTypeResolver(__typeArgs32, typeof(global::Obleza.Views.Tools.OverduePage).GetTypeInfo().Assembly));
            __serviceProvider32.Add(typeof(global::Xamarin.Forms.Xaml.IXmlLineInfoProvider), new global::Xamarin.Forms.Xaml.Internals.XmlLineInfoProvider(new global::Xamarin.Forms.Xaml.XmlLineInfo(233, 24)));
            __value32 = __valueProvider32.ProvideValue(__serviceProvider32);
            __Label7.Style = (global::Xamarin.Forms.Style)(__value32);
            ((global::System.Collections.Generic.ICollection<global::Xamarin.Forms.View>)(__Grid1.Children)).Add(__Label7);
            __Label8.SetValue(global::Xamarin.Forms.Grid.ColumnProperty, (int)(1));
            __StaticResourceExtension20.Key = "CurrencyConverter";
            global::Xamarin.Forms.Xaml.StaticResourceExtension __valueProvider33 = __StaticResourceExtension20;
            global::Xamarin.Forms.Xaml.Internals.XamlServiceProvider __serviceProvider33 = new global::Xamarin.Forms.Xaml.Internals.XamlServiceProvider();
            System.Type targetType33;
            global::Xamarin.Forms.Xaml.Internals.SimpleValueTargetProvider __vtpr33;
            System.Object __vp33;
            System.Object __value33;
            targetType33 = typeof(global::Xamarin.Forms.Xaml.IProvideValueTarget);
            __vp33 = __valueProvider33;
            __vtpr33 = new global::Xamarin.Forms.Xaml.Internals.SimpleValueTargetProvider(new object[] {
                            __BindingExtension12,
                            __Label8,
                            __Grid1,
                            __Frame2,
                            __content,
                            __parentOblezaViewsToolsOverduePage}, typeof(global::Xamarin.Forms.Xaml.BindingExtension).GetRuntimeProperty("Converter"), __nameScope);
            __serviceProvider33.Add(targetType33, __vtpr33);
            __serviceProvider33.Add(typeof(global::Xamarin.Forms.Xaml.IReferenceProvider), __vtpr33);
            var __typeArgs33 = new global::Xamarin.Forms.Xaml.Internals.XmlNamespaceResolver();
            __typeArgs33.Add("", "http://xamarin.com/schemas/2014/forms");
            __typeArgs33.Add("x", "http://schemas.microsoft.com/winfx/2009/xaml");
            __typeArgs33.Add("h", "clr-namespace:Obleza.Helpers");
            __typeArgs33.Add("viewmodels", "clr-namespace:Obleza.ViewModels.Tools");
            __typeArgs33.Add("datadisplay", "clr-namespace:Obleza.ViewModels.DataDisplay");
            __typeArgs33.Add("android", "clr-namespace:Xamarin.Forms.PlatformConfiguration.AndroidSpecific;assembly=Xamarin.Forms.Core");
            __typeArgs33.Add("ff", "clr-namespace:FFImageLoading.Svg.Forms;assembly=FFImageLoading.Svg.Forms");
            __typeArgs33.Add("enum", "clr-namespace:Obleza.Contracts.Enums");
            __typeArgs33.Add("uc", "clr-namespace:Obleza.Views.UserControls");
            __serviceProvider33.Add(typeof(global::Xamarin.Forms.Xaml.IXamlTypeResolver), new global::Xamarin.Forms.Xaml.Internals.XamlTypeResolver(__typeArgs33, typeof(global::Obleza.Views.Tools.OverduePage).GetTypeInfo().Assembly));
            __serviceProvider33.Add(typeof(global::Xamarin.Forms.Xaml.IXmlLineInfoProvider), new global::Xamarin.Forms.Xaml.Internals.XmlLineInfoProvider(new global::Xamarin.Forms.Xaml.XmlLineInfo(234, 40)));
            __value33 = __valueProvider33.ProvideValue(__serviceProvider33);
            __BindingExtension12.Converter = (global::Xamarin.Forms.IValueConverter)(__value33);
            __BindingExtension12.Path = "RemindersTotal";
            __BindingExtension12.TypedBinding = new global::Xamarin.Forms.Internals.TypedBinding<global::Obleza.ViewModels.Tools.OverdueViewModel, double>(
                (_) => ValueTuple.Create(((global::Obleza.ViewModels.Tools.OverdueViewModel)_).RemindersTotal, true), 
                (_, value) => ((global::Obleza.ViewModels.Tools.OverdueViewModel)_).RemindersTotal = value, 
                new global::System.Tuple<global::System.Func<global::Obleza.ViewModels.Tools.OverdueViewModel, object>, string>[] {
                    new global::System.Tuple<global::System.Func<global::Obleza.ViewModels.Tools.OverdueViewModel, object>, string>(
                        (__ctx__) => __ctx__, "RemindersTotal")});
            global::Xamarin.Forms.BindingBase __binding16 = ((global::Xamarin.Forms.Xaml.IMarkupExtension<global::Xamarin.Forms.BindingBase>)__BindingExtension12).ProvideValue(null);
            __Label8.SetBinding(global::Xamarin.Forms.Label.TextProperty, __binding16);
            __Label8.SetValue(global::Xamarin.Forms.View.MarginProperty, new global::Xamarin.Forms.Thickness(4, 2));
            __Label8.SetValue(global::Xamarin.Forms.View.VerticalOptionsProperty, global::Xamarin.Forms.LayoutOptions.Start);
            __Label8.SetValue(global::Xamarin.Forms.View.HorizontalOptionsProperty, global::Xamarin.Forms.LayoutOptions.End);
            __StaticResourceExtension21.Key = "AmountLabelStyle";
            global::Xamarin.Forms.Xaml.StaticResourceExtension __valueProvider34 = __StaticResourceExtension21;
            global::Xamarin.Forms.Xaml.Internals.XamlServiceProvider __serviceProvider34 = new global::Xamarin.Forms.Xaml.Internals.XamlServiceProvider();
            System.Type targetType34;
            global::Xamarin.Forms.Xaml.Internals.SimpleValueTargetProvider __vtpr34;
            System.Object __vp34;
            System.Object __value34;
            targetType34 = typeof(global::Xamarin.Forms.Xaml.IProvideValueTarget);
            __vp34 = __valueProvider34;
            __vtpr34 = new global::Xamarin.Forms.Xaml.Internals.SimpleValueTargetProvider(new object[] {
                            __Label8,
                            __Grid1,
                            __Frame2,
                            __content,
                            __parentOblezaViewsToolsOverduePage}, global::Xamarin.Forms.VisualElement.StyleProperty, __nameScope);
            __serviceProvider34.Add(targetType34, __vtpr34);
            __serviceProvider34.Add(typeof(global::Xamarin.Forms.Xaml.IReferenceProvider), __vtpr34);
            var __typeArgs34 = new global::Xamarin.Forms.Xaml.Internals.XmlNamespaceResolver();
            __typeArgs34.Add("", "http://xamarin.com/schemas/2014/forms");
            __typeArgs34.Add("x", "http://schemas.microsoft.com/winfx/2009/xaml");
            __typeArgs34.Add("h", "clr-namespace:Obleza.Helpers");
            __typeArgs34.Add("viewmodels", "clr-namespace:Obleza.ViewModels.Tools");
            __typeArgs34.Add("datadisplay", "clr-namespace:Obleza.ViewModels.DataDisplay");
            __typeArgs34.Add("android", "clr-namespace:Xamarin.Forms.PlatformConfiguration.AndroidSpecific;assembly=Xamarin.Forms.Core");
            __typeArgs34.Add("ff", "clr-namespace:FFImageLoading.Svg.Forms;assembly=FFImageLoading.Svg.Forms");
            __typeArgs34.Add("enum", "clr-namespace:Obleza.Contracts.Enums");
            __typeArgs34.Add("uc", "clr-namespace:Obleza.Views.UserControls");
            __serviceProvider34.Add(typeof(global::Xamarin.Forms.Xaml.IXamlTypeResolver), new global::Xamarin.Forms.Xaml.Internals.XamlTypeResolver(__typeArgs34, typeof(global::Obleza.Views.Tools.OverduePage).GetTypeInfo().Assembly));
            __serviceProvider34.Add(typeof(global::Xamarin.Forms.Xaml.IXmlLineInfoProvider), new global::Xamarin.Forms.Xaml.Internals.XmlLineInfoProvider(new global::Xamarin.Forms.Xaml.XmlLineInfo(236, 105)));
            __value34 = __valueProvider34.ProvideValue(__serviceProvider34);
            __Label8.Style = (global::Xamarin.Forms.Style)(__value34);
            __StaticResourceExtension22.Key = "TotalBalanceFontSize";
            global::Xamarin.Forms.Xaml.StaticResourceExtension __valueProvider35 = __StaticResourceExtension22;
            global::Xamarin.Forms.Xaml.Internals.XamlServiceProvider __serviceProvider35 = new global::Xamarin.Forms.Xaml.Internals.XamlServiceProvider();
            System.Type targetType35;
            global::Xamarin.Forms.Xaml.Internals.SimpleValueTargetProvider __vtpr35;
            System.Object __vp35;
            System.Object __value35;
            targetType35 = typeof(global::Xamarin.Forms.Xaml.IProvideValueTarget);
            __vp35 = __valueProvider35;
            __vtpr35 = new global::Xamarin.Forms.Xaml.Internals.SimpleValueTargetProvider(new object[] {
                            __Label8,
                            __Grid1,
                            __Frame2,
                            __content,
                            __parentOblezaViewsToolsOverduePage}, global::Xamarin.Forms.Label.FontSizeProperty, __nameScope);
            __serviceProvider35.Add(targetType35, __vtpr35);
            __serviceProvider35.Add(typeof(global::Xamarin.Forms.Xaml.IReferenceProvider), __vtpr35);
            var __typeArgs35 = new global::Xamarin.Forms.Xaml.Internals.XmlNamespaceResolver();
            __typeArgs35.Add("", "http://xamarin.com/schemas/2014/forms");
            __typeArgs35.Add("x", "http://schemas.microsoft.com/winfx/2009/xaml");
            __typeArgs35.Add("h", "clr-namespace:Obleza.Helpers");
            __typeArgs35.Add("viewmodels", "clr-namespace:Obleza.ViewModels.Tools");
            __typeArgs35.Add("datadisplay", "clr-namespace:Obleza.ViewModels.DataDisplay");
            __typeArgs35.Add("android", "clr-namespace:Xamarin.Forms.PlatformConfiguration.AndroidSpecific;assembly=Xamarin.Forms.Core");
            __typeArgs35.Add("ff", "clr-namespace:FFImageLoading.Svg.Forms;assembly=FFImageLoading.Svg.Forms");
            __typeArgs35.Add("enum", "clr-namespace:Obleza.Contracts.Enums");
            __typeArgs35.Add("uc", "clr-namespace:Obleza.Views.UserControls");
            __serviceProvider35.Add(typeof(global::Xamarin.Forms.Xaml.IXamlTypeResolver), new global::Xamarin.Forms.Xaml.Internals.XamlTypeResolver(__typeArgs35, typeof(global::Obleza.Views.Tools.OverduePage).GetTypeInfo().Assembly));
            __serviceProvider35.Add(typeof(global::Xamarin.Forms.Xaml.IXmlLineInfoProvider), new global::Xamarin.Forms.Xaml.Internals.XmlLineInfoProvider(new global::Xamarin.Forms.Xaml.XmlLineInfo(237, 57)));
            __value35 = __valueProvider35.ProvideValue(__serviceProvider35);
            __Label8.FontSize = (double)(__value35);
            ((global::System.Collections.Generic.ICollection<global::Xamarin.Forms.View>)(__Grid1.Children)).Add(__Label8);
            __Frame2.SetValue(global::Xamarin.Forms.ContentView.ContentProperty, __Grid1);
            __content.Children.Add(__Frame2);
            __BusyView1.SetValue(global::Xamarin.Forms.Grid.RowProperty, (int)(0));
            __BusyView1.SetValue(global::Xamarin.Forms.Grid.RowSpanProperty, (int)(5));
            __BindingExtension13.Path = "IsBusy";
            __BindingExtension13.TypedBinding = new global::Xamarin.Forms.Internals.TypedBinding<global::Obleza.ViewModels.Tools.OverdueViewModel, bool>(
                (_) => ValueTuple.Create(((global::Obleza.ViewModels.Tools.OverdueViewModel)_).IsBusy, true), 
                (_, value) => ((global::Obleza.ViewModels.Tools.OverdueViewModel)_).IsBusy = value, 
                new global::System.Tuple<global::System.Func<global::Obleza.ViewModels.Tools.OverdueViewModel, object>, string>[] {
                    new global::System.Tuple<global::System.Func<global::Obleza.ViewModels.Tools.OverdueViewModel, object>, string>(
                        (__ctx__) => __ctx__, "IsBusy")});
            global::Xamarin.Forms.BindingBase __binding17 = ((global::Xamarin.Forms.Xaml.IMarkupExtension<global::Xamarin.Forms.BindingBase>)__BindingExtension13).ProvideValue(null);
            __BusyView1.SetBinding(global::Xamarin.Forms.VisualElement.IsVisibleProperty, __binding17);
            __content.Children.Add(__BusyView1);
            __SyncStatusView1.SetValue(global::Xamarin.Forms.Grid.RowProperty, (int)(0));
            __SyncStatusView1.SetValue(global::Xamarin.Forms.Grid.RowSpanProperty, (int)(5));
            __SyncStatusView1.SetValue(global::Xamarin.Forms.View.VerticalOptionsProperty, global::Xamarin.Forms.LayoutOptions.Start);
            __BindingExtension14.Path = "IsSyncing";
            __BindingExtension14.TypedBinding = new global::Xamarin.Forms.Internals.TypedBinding<global::Obleza.ViewModels.Tools.OverdueViewModel, bool>(
                (_) => ValueTuple.Create(((global::Obleza.ViewModels.Tools.OverdueViewModel)_).IsSyncing, true), 
                null, 
                new global::System.Tuple<global::System.Func<global::Obleza.ViewModels.Tools.OverdueViewModel, object>, string>[] {
                    new global::System.Tuple<global::System.Func<global::Obleza.ViewModels.Tools.OverdueViewModel, object>, string>(
                        (__ctx__) => __ctx__, "IsSyncing")});
            global::Xamarin.Forms.BindingBase __binding18 = ((global::Xamarin.Forms.Xaml.IMarkupExtension<global::Xamarin.Forms.BindingBase>)__BindingExtension14).ProvideValue(null);
            __SyncStatusView1.SetBinding(global::Xamarin.Forms.VisualElement.IsVisibleProperty, __binding18);
            __content.Children.Add(__SyncStatusView1);
            __parentOblezaViewsToolsOverduePage.SetValue(global::Xamarin.Forms.ContentPage.ContentProperty, __content);
        }
    }
}
#pragma warning restore CS0169
