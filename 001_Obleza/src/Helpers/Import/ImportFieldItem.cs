/*
 * Holds an import field's key, value and display text, with no logic.
 */
namespace Obleza.Helpers.Import
{
    public class ImportFieldItem
    {
        public string FieldKey { get; set; }

        public string FieldValue { get; set; }

        public string FieldText { get; set; }
    }
}
