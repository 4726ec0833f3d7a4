/*
 * Recurring entry kinds: a reminder or a loan.
 */
namespace Obleza.Contracts.Enums
{
    public enum RecurringType
    {
        Reminder,
        Loan
    }
}
