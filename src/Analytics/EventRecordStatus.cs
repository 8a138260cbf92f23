/*
 * Enumerates the outcomes of recording an event, with Failed fixed at zero.
 */
namespace Analytics
{
    public enum EventRecordStatus
    {
        Failed = 0,
        Recorded,
        UniqueCountExceeded,
        ParamsCountExceeded,
        LogCountExceeded,
        LoggingDelayed
    }
}
