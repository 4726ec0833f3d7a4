/*
 * Declares read-only access to an app version string and an icon ID.
 */
using System;

namespace Obleza.Contracts.Interfaces.Services
{    public interface IVersionService
    {

        string Version { get; }
        int IconId { get; }
    }
}
