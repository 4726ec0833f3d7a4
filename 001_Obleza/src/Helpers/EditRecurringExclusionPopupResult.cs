/*
 * Carries a popup's outcome: whether it was saved, and the edited recurring exclusion.
 */
using Obleza.ViewModels.DataDisplay;

namespace Obleza.Helpers
{
    public class EditRecurringExclusionPopupResult
    {
        public bool Saved { get; set; }

        public RecurringExclusionItemViewModel Exclusion { get; set; }
    }
}
