/*
 * Account kinds: bank, credit card, wallet and savings, numbered from zero.
 */
namespace Obleza.Contracts.Enums
{
    public enum AccountType
    {
        Bank,
        CreditCard,
        Wallet,
        Savings
    }
}
