/*
 * Ordered import steps: load, settings, fields, categories, then import.
 */
namespace Obleza.Contracts.Enums
{
    public enum ImportStep
    {
        Load,
        Settings,
        Fields,
        Categories,
        Import
    }
}
