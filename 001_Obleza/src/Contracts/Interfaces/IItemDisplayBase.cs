using Obleza.Contracts.Enums;

namespace Obleza.Contracts.Interfaces
{
    /// <summary>
    /// Read-only identity of a displayed item: id, item kind and sync flag.
    /// </summary>
    public interface IItemDisplayBase
    {
        int Id { get; }
        ItemType ItemType { get; }
        bool IsSynced { get; }
    }
}
