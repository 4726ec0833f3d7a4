/*
 * Names a currency together with the culture names linked to it.
 */
using System.Collections.Generic;

namespace Obleza.Helpers
{
    public class CurrencyItem
    {
        public string Name { get; set; }
        public IEnumerable<string> CultureNames { get; set; }
    }
}
