internal partial class EventCallback
{
    /// <summary>
    /// Passes an event that the plug-in raises on to the native subscription, through the function
    /// pointer at byte 0 of it, with its strings as zero-terminated UTF-16.
    /// </summary>
    public unsafe void mOnEvent(string source, string message, int eventType, int category, int severity)
    {
        var receiver = (delegate* unmanaged[Stdcall]<COpcEventSubscription*, char*, char*, int, int, int, void>)m_ownerSubscription->m_onEvent;
        fixed (char* src = source, msg = message)
        {
            receiver(m_ownerSubscription, src, msg, eventType, category, severity);
        }
    }
}
