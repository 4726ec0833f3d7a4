/*
 * Report sections: settings, charts and data.
 */
namespace Obleza.Contracts.Enums
{
    public enum ReportPage
    {
        Settings,
        Charts,
        Data
    }
}
