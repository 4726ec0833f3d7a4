/*
 * Ordered welcome steps: welcome, accounts, categories, calendar, reminders.
 */
namespace Obleza.Contracts.Enums
{
    public enum WelcomeStep
    {
        Welcome,
        Accounts,
        Categories,
        Calendar,
        Reminders
    }
}
