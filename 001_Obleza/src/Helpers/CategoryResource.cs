/*
 * Pairs a transaction type with a resource name string.
 */
using Obleza.Contracts.Enums;

namespace Obleza.Helpers
{
    public class CategoryResource
    {
        public TransactionType TransactionType { get; set; }
        public string ResourceName { get; set; }
    }
}
