/*
 * Empty message class; its type alone is the signal sent.
 */
namespace Obleza.Contracts.Messages
{
    public class DataUpdatedMessage
    {}
}
