using System;

namespace Obleza.Contracts.Interfaces
{
    /// <summary>
    /// Any item exposing a read-only Date, so date handling can treat such items alike.
    /// </summary>
    public interface IDateItem
    {
        DateTime Date { get; }
    }
}
