/*
 * Forwards native, pointer-based calls to one shared NSPlugin.AppPlugin held in m_drv, converting
 * between native buffers and managed values. mciInit must run first, because the methods that use
 * m_drv dereference it without a null check. Native input strings are copied into managed strings.
 * Output strings and browse arrays go into unmanaged memory from Marshal.StringToHGlobalAuto or
 * Module1.OpcAlloc and are passed back through pointers. Plugin results are generally returned as
 * they are, and negative values are treated as failure.
 */
using NSPlugin;
using System;
using System.Runtime.InteropServices;

public partial class AppWrapper
{
    public static NSPlugin.AddItem dlgCreateOneItem;
    public static bool ServerItemsAreCreated = false;
    public static bool DelegatesAreCreated = false;
    public static NSPlugin.AppPlugin m_drv = null;
    public static AppCallback appCB = null;
    public static bool hasWriteItems2 = true;
    public static bool hasValidateItems2 = true;

    public static void mciInit()
    {
        // Creates the plugin only once, so repeated calls keep the same instance and its state.
        if (m_drv == null)
        {
            m_drv = new NSPlugin.AppPlugin();
        }
    }

    public static void createDlg2(AppCallback ci)
    {
        // Wraps the callback object's method in a delegate and registers it through the
        // GenericServer view of m_drv, so m_drv must also be a GenericServer or the cast throws.
        GetServerInstanceInfo delg = new GetServerInstanceInfo(ci.mGetServerInstanceInfo);
        ((NSPlugin.GenericServer)m_drv).DefineCallbacks2(delg);
    }

    public static unsafe int mciGetServerParameters(int* UpdatePeriod, int* BrowseMode, int* ValidateMode, char* SepChar)
    {
        int iRetVal;
        int iVerMain;
        char cSepChar = '\0';
        int iValMode = 0;
        int iBrOpt = 0;
        int iPeriod = 0;

        // Any version other than 33001 raises an exception before the parameters are read.
        iVerMain = m_drv.GetVersion();
        if (iVerMain != 33001)
        {
            Module1._CxxThrowException(null, null);
        }

        // The plugin fills locals by ref, which are then copied through the caller's pointers.
        iRetVal = m_drv.GetServerParameters(ref iPeriod, ref iBrOpt, ref iValMode, ref cSepChar);
        *UpdatePeriod = iPeriod;
        *BrowseMode = iBrOpt;
        *ValidateMode = iValMode;
        *SepChar = cSepChar;

        return iRetVal;
    }


    public static unsafe int mciLogEvent(int type, char* txt)
    {
        return hlpLogEvent(type, txt);
    }

    public static void mciShutdownSignal()
    {
        // The shared flag means the plugin receives ShutdownSignal at most once while inShutdown
        // stays true.
        if ( !AppCallback.inShutdown )
        {
		    AppCallback.inShutdown = true;
		    m_drv.ShutdownSignal();
	    }
    }

    public static unsafe int mciRefreshItems(int numItems, int* appHandles)
    {
        int i;
        // The plugin gets a managed copy of the native handles. A numItems of 0 yields an empty
        // array.
        int[] mgHandles = new int[numItems];

        for (i = 0; i < numItems; i++)
        {
            mgHandles[i] = appHandles[i];
        }

        return m_drv.RefreshItems(mgHandles);
    }

    public static unsafe int mciGetPropertyValue(uint ItemHandle, uint PropID, tagVARIANT* Value)
    {
        int iRetVal = 0;
        object propValue = null;

        int iPlgRetVal = m_drv.GetPropertyValue((int)ItemHandle, (int)PropID, ref propValue);
        // The VARIANT is written only when the plugin succeeds and returns a non-null value.
        if (iPlgRetVal >= 0)
        {
            if (propValue == null)
            {
                Value = null;
            }
            else
            {
                IntPtr pv = new IntPtr(Value);
                Marshal.GetNativeVariantForObject(propValue, pv);

                // Example: if the plugin returns 1 for PropID 1, the method returns 0. For PropID
                // 2 it falls through and returns 1.
                switch (PropID)
                {
                	case 1:
                        return iRetVal;
                	case 4:
                        Value->vt = 64;
                		return iRetVal;
                }
            }
        }
        iRetVal = iPlgRetVal;
        return iRetVal;
    }

    public static unsafe char* mciLookupItemID(int clientAppHnd, char* FullItemId, int propertyID)
    {
        string str = m_drv.LookupItemID(clientAppHnd, new string(FullItemId), propertyID);
        // The returned pointer refers to unmanaged memory, and this method does not free it.
        IntPtr RetString = Marshal.StringToHGlobalAuto(str);

        return (char*)RetString.ToPointer();
    }

    public static unsafe int mciBrowseGetFullItemID(char* szItemDataID,
                                       COpcString *currentBranch, char** szItemID)
    {
        int iRetVal;
        string fullID = null;

        // A null current branch is sent to the plugin as an empty string.
        if (Module1.COpcStringIsNull(currentBranch))
        {
            iRetVal = m_drv.BrowseGetFullItemID(new string(szItemDataID), "", ref fullID);
        }
        else
        {
            iRetVal = m_drv.BrowseGetFullItemID(new string(szItemDataID), new string(Module1.COpcStringCString(currentBranch)), ref fullID);
        }

        // The result is allocated and written out whatever the plugin returned, including on
        // failure.
        IntPtr fullIDPtr = Marshal.StringToHGlobalAuto(fullID);
        *szItemID = (char*)fullIDPtr.ToPointer();
        
        return iRetVal;
    }

    public static unsafe int mciBrowse(char* cPath,
                      uint dwMaxElements,
                      tagOPCBROWSEFILTER dwFilter,
                      char* cNameFilter,
                      char* VendorFilter,
                      char** ContPoint,
                      uint* pdwCount,
                      tagOPCBROWSEELEMENT** ppBrowseElements)
    {

        int i;
        int iPlgRetVal;
        BrowseNodeInfo browNodeInfo = null;
        int iRetVal;
        int n = 0;
        BrowseNodeInfo[] nodeInfoArr = null;

        // The caller's continuation point is passed in, and the plugin may replace it by ref.
        string continuationPoint = new string(*ContPoint);

        iPlgRetVal = m_drv.Browse(new string(cPath), (int)dwMaxElements, (int)dwFilter, new string(cNameFilter), new string(VendorFilter), ref continuationPoint, ref n, ref nodeInfoArr);
        *pdwCount = (uint)n;
        if (iPlgRetVal < 0)
        {
            iRetVal = iPlgRetVal;
        }
        else
        {
            IntPtr contPointPtr = Marshal.StringToHGlobalAuto(continuationPoint);
            *ContPoint = (char*)contPointPtr.ToPointer();
            // The element array is zero-filled, so any field not set below reads as zero.
            tagOPCBROWSEELEMENT* pBrowseTmp = (tagOPCBROWSEELEMENT*)Module1.OpcAlloc((uint)(n * sizeof(tagOPCBROWSEELEMENT)));
            Module1.memset(pBrowseTmp, 0, (uint)(n * sizeof(tagOPCBROWSEELEMENT)));
            *ppBrowseElements = pBrowseTmp;
            for (i = 0; i < n; i++)
            {
                browNodeInfo = nodeInfoArr[i];
                pBrowseTmp[i].dwFlagValue = (int)browNodeInfo.Flags;
                // Each name and item ID gets its own unmanaged string, stored in the element as an
                // int.
                IntPtr namePtr = Marshal.StringToHGlobalAuto(browNodeInfo.Name);
                pBrowseTmp[i].szName = (int)namePtr;
                IntPtr itemIDPtr = Marshal.StringToHGlobalAuto(browNodeInfo.ItemID);
                pBrowseTmp[i].szItemID = (int)itemIDPtr;
            }
            iRetVal = iPlgRetVal;
        }

        return iRetVal;
    }


}
