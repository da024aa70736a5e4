using System;
using System.Runtime.InteropServices;

/// <summary>
/// The native helpers that the bridge calls.
/// </summary>
public static unsafe class Module1
{
    /// <summary>
    /// COM task memory, which the native server frees.
    /// </summary>
    public static void* OpcAlloc(uint size)
    {
        return Marshal.AllocCoTaskMem((int)size).ToPointer();
    }

    public static void* memset(void* dest, int value, uint count)
    {
        byte* p = (byte*)dest;
        for (uint i = 0; i < count; i++)
        {
            p[i] = (byte)value;
        }
        return dest;
    }

    /// <summary>
    /// There is no COM here: a thread needs no initialising, and S_OK is returned.
    /// </summary>
    public static int CoInitializeEx(void* reserved, uint coInit)
    {
        return 0;
    }

    /// <summary>
    /// Throws, as the native server's C++ throw does.
    /// </summary>
    public static void _CxxThrowException(void* exceptionObject, void* throwInfo)
    {
        throw new SEHException("The plug-in is of another version.");
    }

    public static bool COpcStringIsNull(COpcString* str)
    {
        return str == null || str->m_text == null || *str->m_text == '\0';
    }

    public static char* COpcStringCString(COpcString* str)
    {
        return str->m_text;
    }
}
