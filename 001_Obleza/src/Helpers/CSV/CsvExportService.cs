/*
 * Exports a sequence of T as CSV text by reflection: the public instance properties are read once
 * per exporter, and each item becomes one row of their values, optionally after a header row of
 * the property names.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;

namespace Obleza.Helpers.CSV
{
    /// <summary>
    /// Writes items as CSV: one column per public property, every field between quotes.
    /// </summary>
    public class CsvExportService<T>
    {
        private readonly IEnumerable<T> _items;
        private readonly string _separator;
        private readonly string _quote;
        private readonly PropertyInfo[] _properties = typeof(T).GetProperties(BindingFlags.Public | BindingFlags.Instance);

        public CsvExportService(IEnumerable<T> items, string separator, string quote)
        {
            _items = items;
            _separator = separator;
            _quote = quote;
        }

        public string Export(bool includeHeader)
        {
            var csv = new StringBuilder();
            if (includeHeader)
            {
                csv.AppendLine(string.Join(_separator, _properties.Select(p => Quote(p.Name))));
            }

            foreach (var item in _items)
            {
                // Values are formatted with the current culture, so numbers follow device
                // settings; a DateTime prints its short date only, dropping the time.
                csv.AppendLine(string.Join(_separator, _properties.Select(p => Quote(Format(p.GetValue(item))))));
            }

            return csv.ToString();
        }

        private static string Format(object value)
        {
            return value is DateTime date ? date.ToString("d", CultureInfo.CurrentCulture) : Convert.ToString(value, CultureInfo.CurrentCulture);
        }

        private string Quote(string value)
        {
            value = value ?? string.Empty;
            // A null or empty quote string turns quoting off; otherwise quotes inside a value are
            // doubled, so a"b becomes "a""b".
            return string.IsNullOrEmpty(_quote) ? value : _quote + value.Replace(_quote, _quote + _quote) + _quote;
        }
    }
}
