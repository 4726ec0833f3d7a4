/*
 * Empty message class; its type alone marks that purchases are initialized.
 */
namespace Obleza.Contracts.Messages
{
    public class PurchasesInitializedMessage
    {}
}
