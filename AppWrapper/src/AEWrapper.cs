/*
 * Exposes the plugin's alarm and event server, its area browser and its event subscriptions to
 * native callers as int handles made from GCHandles. maeCreateAEServer yields the server handle.
 * maeCreateBrowser and maeCreateSubscription take that handle and hand back handles of their own,
 * which the browse, filter, state, keep-alive and refresh methods then take. Methods that take a
 * handle turn it back into the object with GCHandle.FromIntPtr and a cast of Target, and the
 * remove methods call Remove on the object before freeing its handle. A handle must therefore be
 * created before it is used, and it must not be used again after its remove call. Native strings
 * come in as null-terminated UTF-16 pointers, and string results go out in COM task memory.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using NSPlugin;


/// <summary>
/// The class keeps no state of its own; each object lives only through a GCHandle whose int value
/// the native side stores. The server comes from AppWrapper.m_drv, which mciInit sets up, so
/// mciInit has to run before maeCreateAEServer.
/// </summary>
public class AEWrapper
{
    /// <summary>
    /// Pins the event server in a GCHandle and hands its pointer to native code as an int; 0 means
    /// the plugin created no server.
    /// </summary>
    public static int maeCreateAEServer()
    {
        // If CreateEventServer returns null, no GCHandle is made and handle stays 0, which the
        // caller must not pass to the other methods.
        NSPlugin.AlarmEventServer APlugin = AppWrapper.m_drv.CreateEventServer();
        int handle = 0;

        if (APlugin != null)
        {
            // GCHandle.Alloc without a type argument makes a normal handle, which keeps the server
            // reachable from managed code until maeRemoveAEServer frees it.
            IntPtr ip = (IntPtr)GCHandle.Alloc(APlugin);
            handle = (int)ip;
        }

        return handle;
    }

    /// <summary>
    /// Calls Remove on the plugin object, then frees the GCHandle made for it.
    /// </summary>
    public static void maeRemoveAEServer(int hndPlugin)
    {
        // hndPlugin must be a live value from maeCreateAEServer. Remove runs while the handle
        // still holds the server, and freeing the same handle twice makes GCHandle.Free throw.
        GCHandle gch = GCHandle.FromIntPtr((IntPtr)hndPlugin);
        NSPlugin.AlarmEventServer APlugin = (NSPlugin.AlarmEventServer)gch.Target;
        APlugin.Remove();
        gch.Free();
    }

    /// <summary>
    /// Clears the browser handle first, so the caller sees 0 unless the plugin returns exactly 0.
    /// </summary>
    public static unsafe int maeCreateBrowser(int hndPlugin, int* brwHandle)
    {
        int iRetVal;
        NSPlugin.EventAreaBrowser pAEBrowser = null;
        NSPlugin.AlarmEventServer APlugin = null;

        // The server handle stays valid after this call. The new browser gets a separate handle
        // that has to be released through maeRemoveBrowser.
        GCHandle gch = GCHandle.FromIntPtr((IntPtr)hndPlugin);
        APlugin = (NSPlugin.AlarmEventServer)gch.Target;
        *brwHandle = 0;

        iRetVal = APlugin.CreateEventAreaBrowser(ref pAEBrowser);
        if (iRetVal == 0)
        {
            // The GCHandle keeps the browser alive while only native code holds a reference to it.
            IntPtr ip = (IntPtr)GCHandle.Alloc(pAEBrowser);
            *brwHandle = (int)ip;
        }

        return iRetVal;
    }

    /// <summary>
    /// Reverses maeCreateBrowser: Remove is called while the handle still holds the browser, then
    /// the handle is freed, after which brwHandle must not be used.
    /// </summary>
    public static void maeRemoveBrowser(int brwHandle)
    {
        GCHandle gch = GCHandle.FromIntPtr((IntPtr)brwHandle);
        NSPlugin.EventAreaBrowser pAEBrowser = (NSPlugin.EventAreaBrowser)gch.Target;
        pAEBrowser.Remove();
        gch.Free();
    }

    /// <summary>
    /// The native direction value is cast straight to the plugin enum, so both enums must use the
    /// same numbering.
    /// </summary>
    public static unsafe int maeChangeBrowsePosition(int BrowserHnd, OPCAEBROWSEDIRECTION dwBrowseDirection, char* szString)
    {
        NSPlugin.EventAreaBrowser pAEBrowser = null;
        int iRetVal;

        GCHandle gch = GCHandle.FromIntPtr((IntPtr)BrowserHnd);
        pAEBrowser = (NSPlugin.EventAreaBrowser)gch.Target;
        // The string(char*) constructor reads szString up to its null terminator; a null pointer
        // gives an empty string rather than an exception.
        iRetVal = pAEBrowser.ChangeBrowsePosition((NSPlugin.OPCBROWSEDIRECTION)dwBrowseDirection, new string(szString));
        return iRetVal;
    }

    /// <summary>
    /// The area name is read from a null-terminated UTF-16 pointer, and the plugin fills areaName
    /// by ref; the plugin's status is returned unchanged.
    /// </summary>
    public static unsafe int maeGetQualifiedAreaName(int BrowserHnd, char* szAreaName, char** pszQualifiedAreaName)
    {
        int iRetVal;
        string areaName = null;
        NSPlugin.EventAreaBrowser pAEBrowser = null;

        GCHandle gch = GCHandle.FromIntPtr((IntPtr)BrowserHnd);
        pAEBrowser = (NSPlugin.EventAreaBrowser)gch.Target;
        iRetVal = pAEBrowser.GetQualifiedAreaName(new string(szAreaName), ref areaName);
        if (iRetVal == 0)
        {
            // The result is only allocated on success, in COM task memory, and the caller must
            // free it with CoTaskMemFree. On failure the out pointer is left as it was.
            IntPtr areaNamePtr = Marshal.StringToCoTaskMemAuto(areaName);
            *pszQualifiedAreaName = (char*)areaNamePtr.ToPointer();
        }

        return iRetVal;
    }

    /// <summary>
    /// Works like maeGetQualifiedAreaName for source names. The result is allocated only when the
    /// plugin returns 0, and the caller frees it with CoTaskMemFree.
    /// </summary>
    public static unsafe int maeGetQualifiedSourceName(int BrowserHnd, char* szSourceName, char** pszQualifiedSourceName)
    {
        int iRetVal;
        string sourceName = null;
        NSPlugin.EventAreaBrowser pAEBrowser = null;

        GCHandle gch = GCHandle.FromIntPtr((IntPtr)BrowserHnd);
        pAEBrowser = (NSPlugin.EventAreaBrowser)gch.Target;
        iRetVal = pAEBrowser.GetQualifiedSourceName(new string(szSourceName), ref sourceName);
        if (iRetVal == 0)
        {
            // On Windows, StringToCoTaskMemAuto writes Unicode, which matches the char* the caller
            // reads back.
            IntPtr sourceNamePtr = Marshal.StringToCoTaskMemAuto(sourceName);
            *pszQualifiedSourceName = (char*)sourceNamePtr.ToPointer();
        }

        return iRetVal;
    }

    /// <summary>
    /// On success two GCHandles are made: one for the subscription, returned through subscrHandle,
    /// and one for its EventCallback.
    /// </summary>
    public static unsafe int maeCreateSubscription(int hndPlugin, COpcEventSubscription* subscr, int* subscrHandle, int bActive,
                    uint dwBufferTime, uint dwMaxSize, uint hClientSubscription, uint* pdwRevisedBufferTime, uint* pdwRevisedMaxSize)
    {
        NSPlugin.EventSubscription pEvSubscr = null;
        int iRetVal;
        bool active;
        EventCallback eventCall = null;
        NSPlugin.AlarmEventServer APlugin = null;
        int revisedBufferTime = 0;
        int revisedMaxSize = 0;

        active = bActive != 0;
        GCHandle gch = GCHandle.FromIntPtr((IntPtr)hndPlugin);
        APlugin = (NSPlugin.AlarmEventServer)gch.Target;
        *subscrHandle = 0;
        // Buffer time, max size and client handle are cast from uint to int, so values above
        // int.MaxValue reach the plugin as negative numbers.
        iRetVal = APlugin.CreateEventSubscription(active, (int)dwBufferTime, (int)dwMaxSize, (int)hClientSubscription, ref revisedBufferTime, ref revisedMaxSize, ref pEvSubscr);
        // Unlike maeCreateBrowser, any non-negative result counts as success here, so a positive
        // status also writes the revised values and makes both handles. On a negative result the
        // revised outputs and m_callbackHandle are left as they were, while subscrHandle stays 0.
        if (iRetVal >= 0)
        {
            *pdwRevisedBufferTime = (uint)revisedBufferTime;
            *pdwRevisedMaxSize = (uint)revisedMaxSize;
            // The subscription handle goes back through subscrHandle, and the callback handle is
            // stored in the native struct's m_callbackHandle. Both values must later be passed to
            // maeRemoveSubscription, or the two objects stay reachable.
            IntPtr subscrPtr = (IntPtr)GCHandle.Alloc(pEvSubscr);
            *subscrHandle = (int)subscrPtr;
            // The EventCallback constructor registers its delegates with the plugin and keeps the
            // native subscription pointer, so registration happens before either GCHandle exists.
            eventCall = new EventCallback(pEvSubscr, subscr);
            IntPtr callbackPtr = (IntPtr)GCHandle.Alloc(eventCall);
            subscr->m_callbackHandle = (int)callbackPtr;
        }

        return iRetVal;
    }

    /// <summary>
    /// The subscription is removed, then the GCHandles of the subscription and of its
    /// EventCallback (callbackHnd) are freed.
    /// </summary>
    public static void maeRemoveSubscription(int SubscrHnd, int callbackHnd)
    {
        // SubscrHnd must be the subscrHandle value and callbackHnd the m_callbackHandle value from
        // maeCreateSubscription. Passing either one twice makes GCHandle.Free throw.
        GCHandle gch = GCHandle.FromIntPtr((IntPtr)SubscrHnd);
        NSPlugin.EventSubscription pEvSubscr = (NSPlugin.EventSubscription)gch.Target;
        pEvSubscr.Remove();
        gch.Free();
        GCHandle.FromIntPtr((IntPtr)callbackHnd).Free();
    }

    /// <summary>
    /// Each list is copied with its count; a zero count gives an empty array and its pointer is
    /// never read.
    /// </summary>
    public static unsafe int maeSetFilter(int SubscrHnd, uint dwEventType, uint dwNumCategories, uint* pdwEventCategories,
                   uint dwLowSeverity, uint dwHighSeverity, uint dwNumAreas, char** pszAreaList, uint dwNumSources, char** pszSourceList)
    {
        int i;
        int j;
        int k;
        string[] sources = null;
        int[] categories = null;
        string[] areas = null;
        NSPlugin.EventSubscription pEvSubscr = null;
        int retVal;

        GCHandle gch = GCHandle.FromIntPtr((IntPtr)SubscrHnd);
        pEvSubscr = (NSPlugin.EventSubscription)gch.Target;
        // The count is cast to int without a check. For example, three categories copy three uint
        // values, and a value above int.MaxValue such as 4294967295 arrives as -1.
        categories = new int[(int)dwNumCategories];
        for (k = 0; k < dwNumCategories; k++){
            categories[k] = (int)*(pdwEventCategories + k);
        }
        areas = new string[(int)dwNumAreas];
        for (j = 0; j < dwNumAreas; j++) {
            // Each area entry is read as a null-terminated UTF-16 string; a null entry becomes an
            // empty string.
            areas[j] = new string(*(pszAreaList +j));
        }
        sources = new string[(int)dwNumSources];
        for (i = 0; i < dwNumSources; i++) {
            sources[i] = new string(*(pszSourceList + i));
        }
        // The event type and both severity bounds are cast from uint to int in the same unchecked
        // way before they reach the plugin.
        retVal = pEvSubscr.SetFilter((int)dwEventType, categories, (int)dwLowSeverity, (int)dwHighSeverity, areas, sources);
        return retVal;
    }

    public static unsafe int maeSelectReturnedAttributes(int SubscrHnd, uint dwEventCategory, uint dwCount, uint* dwAttributeIDs)
    {
        uint j;
        int [] attribIDs = null;
        NSPlugin.EventSubscription pEvSubscr = null;
        int retVal;

        GCHandle gch = GCHandle.FromIntPtr((IntPtr)SubscrHnd);
        pEvSubscr = (NSPlugin.EventSubscription)gch.Target;
        // With dwCount 0 the array is empty, the loop does not run and dwAttributeIDs is never
        // read.
        attribIDs = new int [(int)dwCount];
        for (j = 0; j < dwCount; j++)
        {
            // Attribute IDs are read as int from the uint buffer, so their bit patterns carry over
            // unchanged.
            attribIDs[(int)j] = *((int*)dwAttributeIDs + (int)j);
        }
        retVal = pEvSubscr.SelectReturnedAttributes((int)dwEventCategory, attribIDs);
        return retVal;
    }
    
    /// <summary>
    /// The connection argument is not used; the plugin refresh takes no connection.
    /// </summary>
    public static int maeRefresh(int SubscrHnd, uint dwConnection)
    {
        NSPlugin.EventSubscription pEvSubscr = null;
        int iRetVal;

        GCHandle gch = GCHandle.FromIntPtr((IntPtr)SubscrHnd);
        pEvSubscr = (NSPlugin.EventSubscription)gch.Target;
        iRetVal = pEvSubscr.Refresh();
        return iRetVal;
    }
    
    /// <summary>
    /// As in maeRefresh, dwConnection is ignored and only the subscription handle decides which
    /// refresh is cancelled.
    /// </summary>
    public static int maeCancelRefresh(int SubscrHnd, uint dwConnection)
    {
        NSPlugin.EventSubscription pEvSubscr = null;
        int iRetVal;

        GCHandle gch = GCHandle.FromIntPtr((IntPtr)SubscrHnd);
        pEvSubscr = (NSPlugin.EventSubscription)gch.Target;
        iRetVal = pEvSubscr.CancelRefresh();
        return iRetVal;
    }
    
    public static unsafe int maeGetState(int SubscrHnd, int* pbActive, uint* pdwBufferTime, uint* pdwMaxSize, uint* phClientSubscription)
    {
        NSPlugin.EventSubscription pEvSubscr = null;
        int iRetVal;
        bool Active = false;
        int BufferTime = 0;
        int MaxSize = 0;
        int hClientHandle = 0;

        GCHandle gch = GCHandle.FromIntPtr((IntPtr)SubscrHnd);
        pEvSubscr = (NSPlugin.EventSubscription)gch.Target;
        // All four outputs are written whatever GetState returns, so after a failure the caller
        // gets the plugin's values or the defaults false and 0. Each output pointer must be
        // non-null.
        iRetVal = pEvSubscr.GetState(ref Active, ref BufferTime, ref MaxSize, ref hClientHandle);
        *pbActive = Active ? 1 : 0;
        *pdwBufferTime = (uint)BufferTime;
        *pdwMaxSize = (uint)MaxSize;
        *phClientSubscription = (uint)hClientHandle;
        return iRetVal;
    }

    /// <summary>
    /// The three pointer arguments are optional, but hClientSubscription is always passed on, and
    /// both revised outputs must be non-null.
    /// </summary>
    public static unsafe int maeSetState(int SubscrHnd, int* pbActive, uint* pdwBufferTime, uint* pdwMaxSize, uint hClientSubscription, uint* pdwRevisedBufferTime, uint* pdwRevisedMaxSize)
    {
        NSPlugin.EventSubscription pEvSubscr = null;
        int iRetVal;
        bool bActive;
        bool hasActive;
        int dwBufferTime;
        bool hasBufferTime;
        bool hasMaxSize;
        int dwMaxSize;
        int revisedBufferTime = 0;
        int revisedMaxSize = 0;

        GCHandle gch = GCHandle.FromIntPtr((IntPtr)SubscrHnd);
        pEvSubscr = (NSPlugin.EventSubscription)gch.Target;
        hasActive = false;
        hasBufferTime = false;
        hasMaxSize = false;
        bActive = false;
        dwBufferTime = 0;
        dwMaxSize = 0;
        // A null pointer means "leave unchanged": each has flag tells the plugin whether its value
        // was supplied.
        if (pbActive != null)
        {
            bActive = *pbActive != 0;
            hasActive = true;
        }
        if (pdwBufferTime != null)
        {
            dwBufferTime = (int)(*pdwBufferTime);
            hasBufferTime = true;
        }
        if (pdwMaxSize != null)
        {
            dwMaxSize = (int)(*pdwMaxSize);
            hasMaxSize = true;
        }
        // For example, pbActive pointing at 1 with pdwBufferTime null gives bActive true and
        // hasActive true, but dwBufferTime 0 with hasBufferTime false. The plugin has to look at
        // the flags and not the zero.
        iRetVal = pEvSubscr.SetState(bActive, hasActive, dwBufferTime, hasBufferTime, dwMaxSize, hasMaxSize, (int)hClientSubscription, ref revisedBufferTime, ref revisedMaxSize);
        *pdwRevisedBufferTime = (uint)revisedBufferTime;
        *pdwRevisedMaxSize = (uint)revisedMaxSize;
        return iRetVal;
    }
    
    public static unsafe int maeSetKeepAlive(int SubscrHnd, uint dwKeepAliveTime, uint* pdwRevisedKeepAliveTime)
    {
        NSPlugin.EventSubscription pEvSubscr = null;
        int iRetVal;
        int revisedKeepAlive = 0;

        GCHandle gch = GCHandle.FromIntPtr((IntPtr)SubscrHnd);
        pEvSubscr = (NSPlugin.EventSubscription)gch.Target;
        // The keep-alive time is cast from uint to int, and the revised value is written even when
        // the plugin fails.
        iRetVal = pEvSubscr.SetKeepAlive((int)dwKeepAliveTime, ref revisedKeepAlive);
        *pdwRevisedKeepAliveTime = (uint)revisedKeepAlive;
        return iRetVal;
    }
    
    public static unsafe int maeGetKeepAlive(int SubscrHnd, uint* pdwKeepAliveTime)
    {
        NSPlugin.EventSubscription pEvSubscr = null;
        int iRetVal;
        int keepAlive = 0;

        GCHandle gch = GCHandle.FromIntPtr((IntPtr)SubscrHnd);
        pEvSubscr = (NSPlugin.EventSubscription)gch.Target;
        // keepAlive starts at 0, so a plugin that fails without setting it makes the caller read
        // 0.
        iRetVal = pEvSubscr.GetKeepAlive(ref keepAlive);
        *pdwKeepAliveTime = (uint)keepAlive;
        return iRetVal;
    }

    public static unsafe int maeQueryAvailableFilters(int pluginHnd, uint* pdwFilterMask)
    {
        int iRetVal;
        NSPlugin.AlarmEventServer APlugin = null;
        int mask = 0;

        // -2147024809 is returned for a null output pointer before the plugin handle is resolved.
        if (pdwFilterMask == null)
            return -2147024809;
        // The mask is copied out whatever QueryAvailableFilters returns; it starts at 0 if the
        // plugin leaves it untouched.
        GCHandle gch = GCHandle.FromIntPtr((IntPtr)pluginHnd);
        APlugin = (NSPlugin.AlarmEventServer)gch.Target;
        iRetVal = APlugin.QueryAvailableFilters(ref mask);
        *pdwFilterMask = (uint)mask;
        return iRetVal;
    }

    public static unsafe int maeEnableConditionByArea(int pluginHnd, uint dwNumAreas, char** pszAreas)
    {
        int i;
        string[] areas = null;
        int iRetVal;
        NSPlugin.AlarmEventServer APlugin = null;

        // An empty list or null pointer is rejected with -2147024809 before the plugin is called;
        // the same check guards the other enable and disable methods.
        if (((dwNumAreas == 0) || (pszAreas == null)))
            return -2147024809;

        GCHandle gch = GCHandle.FromIntPtr((IntPtr)pluginHnd);
        APlugin = (NSPlugin.AlarmEventServer)gch.Target;
        // For example, dwNumAreas 2 reads two pointers from pszAreas and turns each into a managed
        // string; every entry pointer must be readable.
        areas = new string[(int)dwNumAreas];
        for (i = 0; i < dwNumAreas; i++) {
            areas[i] = new string(*(pszAreas + i));
        }
        iRetVal = APlugin.EnableConditionByArea(areas);
        return iRetVal;
    }

    /// <summary>
    /// Follows maeEnableConditionByArea, with source names in place of area names.
    /// </summary>
    public static unsafe int maeEnableConditionBySource(int pluginHnd, uint dwNumSources, char** pszSources)
    {
        int i;
        string[] sources = null;
        NSPlugin.AlarmEventServer APlugin = null;
        int iRetVal;

        if (((dwNumSources == 0) || (pszSources == null)))
            return -2147024809;

        GCHandle gch = GCHandle.FromIntPtr((IntPtr)pluginHnd);
        APlugin = (NSPlugin.AlarmEventServer)gch.Target;
        sources = new string[(int)dwNumSources];
        for (i = 0; i < dwNumSources; i++) {
            sources[i] = new string(*(pszSources + i));
        }
        iRetVal = APlugin.EnableConditionBySource(sources);
        return iRetVal;
    }

    /// <summary>
    /// The same count and null check and the same copy as the enable-by-area path, ending in the
    /// plugin's disable call.
    /// </summary>
    public static unsafe int maeDisableConditionByArea(int pluginHnd, uint dwNumAreas, char** pszAreas)
    {
        int i;
        string[] areas = null;
        int iRetVal;
        NSPlugin.AlarmEventServer APlugin = null;

        if (((dwNumAreas == 0) || (pszAreas == null)))
            return -2147024809;

        GCHandle gch = GCHandle.FromIntPtr((IntPtr)pluginHnd);
        APlugin = (NSPlugin.AlarmEventServer)gch.Target;
        areas = new string[(int)dwNumAreas];
        for (i = 0; i < dwNumAreas; i++) {
            areas[i] = new string(*(pszAreas + i));
        }
        iRetVal = APlugin.DisableConditionByArea(areas);
        return iRetVal;
    }

    /// <summary>
    /// Mirrors maeEnableConditionBySource and ends in DisableConditionBySource.
    /// </summary>
    public static unsafe int maeDisableConditionBySource(int pluginHnd, uint dwNumSources, char** pszSources)
    {
        int i;
        string[] sources = null;
        NSPlugin.AlarmEventServer APlugin = null;
        int iRetVal;

        if (((dwNumSources == 0) || (pszSources == null)))
            return -2147024809;

        GCHandle gch = GCHandle.FromIntPtr((IntPtr)pluginHnd);
        APlugin = (NSPlugin.AlarmEventServer)gch.Target;
        sources = new string[(int)dwNumSources];
        for (i = 0; i < dwNumSources; i++) {
            sources[i] = new string(*(pszSources + i));
        }
        iRetVal = APlugin.DisableConditionBySource(sources);
        return iRetVal;
    }
}

internal partial class EventCallback
{ 
    /// <summary>
    /// The native subscription passed in by maeCreateSubscription, which is the same struct whose
    /// m_callbackHandle holds this object's handle.
    /// </summary>
    private unsafe COpcEventSubscription* m_ownerSubscription;
    private NSPlugin.EventSubscription m_Plugin;

    /// <summary>
    /// Stores both references before registering, so the plugin's callbacks find the fields already
    /// set if they run during DefineCallbacks.
    /// </summary>
    public unsafe EventCallback(NSPlugin.EventSubscription plg, COpcEventSubscription* ownerSubscription)
    {
        m_ownerSubscription = ownerSubscription;
        m_Plugin = plg;
        // Both delegates are bound to this instance and handed to the plugin: mCoInitForThread
        // lets the plugin set up COM on its own threads, and mOnEvent is bound as the OnEvent
        // delegate.
        CoInitForThread Cti = new CoInitForThread(this.mCoInitForThread);
        OnEvent OEv = new OnEvent(this.mOnEvent);
        plg.DefineCallbacks(Cti, OEv);
    }

    public unsafe void mCoInitForThread()
    {
        // Initialises COM on the calling plugin thread with flag 0, which is the multithreaded
        // apartment.
        Module1.CoInitializeEx(null, 0u);
    }
}
