/*
 * Same type mapping as its base, reading the TextColor resources instead.
 */
namespace Obleza.Converters
{
    public class TransactionTypeToTextColorConverter : TransactionTypeToColorConverter
    {
        protected override string Suffix => "TextColor";
    }
}
