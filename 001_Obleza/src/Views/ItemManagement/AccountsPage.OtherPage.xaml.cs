/*
 * Styles the view model's accounts after the XAML loads: each account is tinted by its position in
 * a shared color list, its SVG image is recolored with a light and dark shade, and its name is
 * reformatted. The page then rebinds to an anonymous object holding the account and changed-flag
 * pairs.
 */
namespace Obleza.Views.ItemManagement
{
    using FFImageLoading.Svg.Forms;
    using Obleza.Helpers;
    using Obleza.ViewModels.DataDisplay;
    using System.Linq;
    using Xamarin.CommunityToolkit.Helpers;
    using Xamarin.CommunityToolkit.UI.Views;
    using Xamarin.Forms;

    /// <summary>
    /// Page to available accounts externally.
    /// </summary>
    public partial class AccountsPage : InitializableContentPage
    {
        public AccountsPage()
        {
            this.InitializeComponent();

            if (this.BindingContext is AccountsViewModel vm)
            {
                // Default pairing with a false changed flag, kept when any styling step below
                // throws.
                var accounts = vm.Accounts.Select(a => (a, false));

                try
                {
                    var colors = Helper.GetColorList();

                    accounts = vm.Accounts.Select(a => new
                    {
                        acc = a,
                        color = Helper.ChangeColorBrightness(colors[vm.Accounts.IndexOf(a)], .4),
                    })
                    .Select(b =>
                    {
                        Color darkColor;

                        try
                        {
                            // Darkens the brightened color for the image's second shade, and
                            // retries with a stronger factor if that call throws.
                            darkColor = Helper.ChangeColorBrightness(b.color, -0.29);
                        }
                        catch
                        {
                            darkColor = Helper.ChangeColorBrightness(b.color, -.4);
                        }

                        (SvgCachedImage image, bool changed) = ImageManager.SourceToSvgCachedImage(b.acc.Image, b.color.ToHex(), darkColor.ToHex());

                        // Only a recolored image replaces the account's source.
                        if (changed)
                        {
                            b.acc.Image = image.Source;
                        }

                        int index = 0;
                        // Index is already incremented at the lookup, so index - 2 is the previous
                        // character; the first character is uppercased, and underscores, hyphens
                        // and the character after either become spaces.
                        var newName = new string(b.acc.Name.Select(c => index++ == 0 ? char.ToUpperInvariant(c) :
                            (@"_-".Contains(c) || @"_-".Contains(b.acc.Name[index - 2]) ? ' ' : c)).ToArray());

                        b.acc.Name = newName;

                        return (b.acc, changed);
                    }).ToList();
                }
                catch
                {
                }

                // Replaces the view model, so the XAML bindings resolve through the accounts
                // property.
                this.BindingContext = new { accounts, };
            }

            this.AddImageSizeComparisonBehaviourToLabel(this.FirstNameLabel);
            this.AddImageSizeComparisonBehaviourToLabel(this.LastNameLabel);
        }

        public bool IsRootPage { get; } = true;
    }
}
