namespace Obleza.Services
{
    /// <summary>
    /// Categories of the app's log.
    /// </summary>
    public enum LogCategory
    {
        App,
        Model,
        Exception
    }
}
