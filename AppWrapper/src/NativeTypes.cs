using System;
using System.Runtime.InteropServices;

/// <summary>
/// The native server's string object: one pointer to its zero-terminated UTF-16 text.
/// </summary>
[StructLayout(LayoutKind.Sequential)]
public unsafe struct COpcString
{
    public char* m_text;
}

/// <summary>
/// A VARIANT: the 2-byte type first, then the value (24 bytes on a 64-bit machine).
/// </summary>
[StructLayout(LayoutKind.Explicit, Size = 24)]
public struct tagVARIANT
{
    [FieldOffset(0)] public ushort vt;
    [FieldOffset(8)] public long llVal;
}

public enum tagOPCBROWSEFILTER
{
    OPC_BROWSE_FILTER_ALL = 1,
    OPC_BROWSE_FILTER_BRANCHES = 2,
    OPC_BROWSE_FILTER_ITEMS = 3
}

/// <summary>
/// The 32-byte browse element of the native server: name pointer at byte 0, item ID pointer at 4,
/// flags at 8.
/// </summary>
[StructLayout(LayoutKind.Explicit, Size = 32)]
public struct tagOPCBROWSEELEMENT
{
    [FieldOffset(0)] public int szName;
    [FieldOffset(4)] public int szItemID;
    [FieldOffset(8)] public int dwFlagValue;
}

/// <summary>
/// The AE browse direction, numbered like NSPlugin.OPCBROWSEDIRECTION.
/// </summary>
public enum OPCAEBROWSEDIRECTION
{
    OPCAE_BROWSE_UP = 1,
    OPCAE_BROWSE_DOWN = 2,
    OPCAE_BROWSE_TO = 3
}

/// <summary>
/// The native subscription object: at byte 0 the function pointer through which it receives
/// events, at byte 80 the handle of its EventCallback.
/// </summary>
[StructLayout(LayoutKind.Explicit, Size = 88)]
public struct COpcEventSubscription
{
    [FieldOffset(0)] public IntPtr m_onEvent;
    [FieldOffset(80)] public int m_callbackHandle;
}
