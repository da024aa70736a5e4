using System.Diagnostics;

public partial class AppWrapper
{
    /// <summary>
    /// Writes the text to the event log under the source "Melbenor"; the type is the entry type
    /// (1 error, 2 warning, 4 information).
    /// </summary>
    public static unsafe int hlpLogEvent(int type, char* txt)
    {
        EventLog.WriteEntry("Melbenor", new string(txt), (EventLogEntryType)type);
        return 0;
    }
}
