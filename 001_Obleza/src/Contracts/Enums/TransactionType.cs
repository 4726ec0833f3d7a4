/*
 * Transaction kinds from Income to LoanAmortization, with All as the last member.
 */
namespace Obleza.Contracts.Enums
{
    public enum TransactionType
    {
        Income,
        Expense,
        Transfer,
        Loan,
        LoanAmortization,
        All
    }
}
