/*
 * Enumerates logging verbosity, from None at zero up to All.
 */
namespace Analytics
{
    public enum LogLevel
    {
        None = 0,
        CriticalOnly,
        Debug,
        All
    };
}
