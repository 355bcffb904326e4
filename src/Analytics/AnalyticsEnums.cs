/*
 * Analytics enums for event-recording outcomes, logging verbosity and user gender; the zero
 * default is Failed, None and None.
 */
namespace Analytics
{
    public enum EventRecordStatus
    {
        Failed,
        Recorded,
        UniqueCountExceeded,
        ParamsCountExceeded,
        LogCountExceeded,
        LoggingDelayed,
    }

    public enum LogLevel
    {
        None,
        CriticalOnly,
        Debug,
        All,
    }

    public enum UserGender
    {
        None,
        Male,
        Female,
    }
}
