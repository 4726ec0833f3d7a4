/*
 * Message holding the untyped item that a list should scroll to.
 */
namespace Obleza.Contracts.Messages
{
    public class ScrollToItemMessage
    {
        public object Item { get; set; }
    }
}
