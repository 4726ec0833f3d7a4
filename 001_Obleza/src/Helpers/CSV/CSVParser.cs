/*
 * Splits CSV text into rows on a background task and maps each row to a dictionary. ReadRows is a
 * character state machine that tracks whether it is inside quotes, so delimiters and line breaks
 * inside quotes stay in the field. Parse then drops blank rows, takes header names when
 * HasHeaderRow is set, and gives every dictionary the width of the widest row, padding short rows
 * with empty strings.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

namespace Obleza.Helpers.CSV
{
    /// <summary>
    /// Reads CSV text into one dictionary per row, keyed by the header's names, or by "Column N"
    /// when there is no header row. A doubled quote inside a quoted field stands for one quote.
    /// </summary>
    public class CSVParser
    {
        public bool HasHeaderRow { get; set; }

        public char Quote { get; set; } = '"';

        public char Delimiter { get; set; } = ',';

        public string RawText { get; set; }

        public Task<IEnumerable<IDictionary<string, string>>> Parse()
        {
            return Task.Run(() =>
            {
                // A row is blank when every field is empty, such as an empty line or one of bare
                // delimiters; such rows are dropped before the header is picked, so a leading
                // blank line never becomes the header.
                var rows = ReadRows(RawText ?? string.Empty).Where(r => r.Any(f => f.Length > 0)).ToList();
                var header = HasHeaderRow && rows.Count > 0 ? rows[0] : null;
                var width = rows.Count > 0 ? rows.Max(r => r.Count) : 0;
                // Empty or missing header cells get positional names: header Date,,Amount gives
                // keys Date, Column 2, Amount. Duplicate names share one key, and the rightmost
                // column's value wins.
                var keys = Enumerable.Range(0, width)
                    .Select(i => header != null && i < header.Count && header[i].Length > 0 ? header[i] : $"Column {i + 1}")
                    .ToList();

                return rows.Skip(header != null ? 1 : 0)
                    .Select(row =>
                    {
                        IDictionary<string, string> values = new Dictionary<string, string>();
                        for (int i = 0; i < keys.Count; i++)
                        {
                            values[keys[i]] = i < row.Count ? row[i] : string.Empty;
                        }
                        return values;
                    })
                    .ToList()
                    .AsEnumerable();
            });
        }

        private IEnumerable<List<string>> ReadRows(string text)
        {
            var row = new List<string>();
            var field = new StringBuilder();
            bool quoted = false;

            for (int i = 0; i < text.Length; i++)
            {
                char c = text[i];
                if (quoted)
                {
                    // The doubled-quote check must come before the closing test, or the first
                    // quote of a pair would end the field.
                    if (c == Quote && i + 1 < text.Length && text[i + 1] == Quote)
                    {
                        field.Append(c);
                        i++;
                    }
                    else if (c == Quote)
                    {
                        quoted = false;
                    }
                    else
                    {
                        field.Append(c);
                    }
                }
                else if (c == Quote)
                {
                    // A quote opens quoting even in mid-field, and quote characters are never
                    // stored: ab"c,d"e reads as the single field abc,de.
                    quoted = true;
                }
                else if (c == Delimiter)
                {
                    row.Add(field.ToString());
                    field.Clear();
                }
                else if (c == '\n' || c == '\r')
                {
                    // CR LF counts as one break, so Windows line endings add no empty rows; a lone
                    // CR also ends a row.
                    if (c == '\r' && i + 1 < text.Length && text[i + 1] == '\n')
                    {
                        i++;
                    }
                    row.Add(field.ToString());
                    field.Clear();
                    yield return row;
                    row = new List<string>();
                }
                else
                {
                    field.Append(c);
                }
            }

            // Flushes text that has no closing line break; text ending in a break leaves both
            // empty, so no extra row is made.
            if (field.Length > 0 || row.Count > 0)
            {
                row.Add(field.ToString());
                yield return row;
            }
        }
    }
}
