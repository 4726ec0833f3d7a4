using System.ComponentModel;

namespace Obleza.Contracts.Enums
{
    /// <summary>
    /// Each Description is the AppResources key of the field's name.
    /// </summary>
    public enum TransactionField
    {
        [Description("DateString")]
        Date,
        [Description("AmountString")]
        Amount,
        [Description("CategoryString")]
        Category,
        [Description("RemarksString")]
        Remarks
    }
}
