using System.Runtime.InteropServices;

internal partial class EventCallback
{
    /// <summary>
    /// The native subscription's event receiver, the function pointer at byte 0 of it.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.StdCall)]
    public unsafe delegate void NativeOnEvent(COpcEventSubscription* subscription, char* source, char* message, int eventType, int category, int severity);

    /// <summary>
    /// Passes an event that the plug-in raises on to the native subscription, its strings as
    /// zero-terminated UTF-16.
    /// </summary>
    public unsafe void mOnEvent(string source, string message, int eventType, int category, int severity)
    {
        NativeOnEvent receiver = Marshal.GetDelegateForFunctionPointer<NativeOnEvent>(m_ownerSubscription->m_onEvent);
        fixed (char* src = source, msg = message)
        {
            receiver(m_ownerSubscription, src, msg, eventType, category, severity);
        }
    }
}
