using Obleza.Contracts.Enums;

namespace Obleza.Contracts.Interfaces.Helpers
{
    /// <summary>
    /// Anything carrying a BillFrequency, so frequency code can treat such items alike.
    /// </summary>
    public interface IFrequencyItem
    {
        BillFrequency Frequency { get; }
    }
}
