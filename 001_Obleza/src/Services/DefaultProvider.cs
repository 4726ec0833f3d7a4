/*
 * Returns the device culture's currency as a one-item list, named by its region's ISO code or,
 * when there is no region, by its currency symbol.
 */
using System.Collections.Generic;
using System.Globalization;
using Obleza.Helpers;

namespace Obleza.Services
{
    /// <summary>
    /// The app's default values.
    /// </summary>
    public class DefaultProvider
    {
        /// <summary>
        /// The device's currency.
        /// </summary>
        public List<CurrencyItem> GetCurrencies()
        {
            var culture = CultureInfo.CurrentCulture;
            // RegionInfo can't be built for neutral or invariant (LCID 127) cultures, so those
            // cultures use the symbol.
            var region = culture.IsNeutralCulture || culture.LCID == 127 ? null : new RegionInfo(culture.Name);
            return new List<CurrencyItem>
            {
                new CurrencyItem { Name = region?.ISOCurrencySymbol ?? culture.NumberFormat.CurrencySymbol, CultureNames = new[] { culture.Name } }
            };
        }
    }
}
