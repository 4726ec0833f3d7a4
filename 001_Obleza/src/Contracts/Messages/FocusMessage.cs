/*
 * Empty message class; its type alone carries the focus signal.
 */
namespace Obleza.Contracts.Messages
{
    public class FocusMessage
    {}
}
