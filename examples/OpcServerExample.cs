/*
 * Drives the bridge as a native server would. Strings and string lists are built in unmanaged
 * memory by Uni and List, results come back through pointers to stack locals, and returned strings
 * are read with Auto. Run first exercises the DA side: server parameters, property values, paged
 * browsing with a continuation point carried across Browse calls, item IDs, a refresh, a log entry
 * and shutdown. It then exercises the AE side: a server, a browser moved through areas, and a
 * subscription whose events reach Receive through the function pointer stored in the native
 * subscription block. Finally it removes all three and prints the removals that AppPlugin
 * recorded.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using NSPlugin;

namespace Examples
{
    /// <summary>
    /// Does the native OPC server's part for the bridge of AppWrapper: calls AppWrapper's and
    /// AEWrapper's statics with native buffers and prints what the plug-in answers.
    /// </summary>
    internal static unsafe class OpcServerExample
    {
        /// <summary>
        /// The parameter list matches the unmanaged Stdcall pointer that EventCallback.mOnEvent
        /// calls through m_onEvent.
        /// </summary>
        private delegate void NativeOnEvent(COpcEventSubscription* subscription, char* source, char* message, int eventType, int category, int severity);

        // The native subscription's event receiver; kept here so that it is not collected.
        private static NativeOnEvent receiver = Receive;

        /// <summary>
        /// source and message are pinned only for the duration of mOnEvent's call, so they are
        /// copied into managed strings here, before it returns.
        /// </summary>
        private static void Receive(COpcEventSubscription* subscription, char* source, char* message, int eventType, int category, int severity)
        {
            Console.WriteLine("  event: " + new string(source) + ": " + new string(message) + " (type " + eventType + ", category " + category + ", severity " + severity + ")");
        }

        /// <summary>A zero-terminated UTF-16 string in native memory, as the native server passes them.</summary>
        private static char* Uni(string s)
        {
            return (char*)Marshal.StringToHGlobalUni(s);
        }

        private static char** List(params string[] strings)
        {
            // Math.Max keeps the allocation at least one slot, so List() with no strings still
            // returns a usable pointer, as the empty-area call near the end relies on.
            IntPtr* list = (IntPtr*)Marshal.AllocHGlobal(IntPtr.Size * Math.Max(strings.Length, 1));
            for (int i = 0; i < strings.Length; i++)
                list[i] = (IntPtr)Uni(strings[i]);
            return (char**)list;
        }

        /// <summary>An Auto string that the bridge returns: UTF-8 on Linux.</summary>
        private static string Auto(void* p)
        {
            // Reads UTF-16 on Windows; a null pointer gives a null string.
            return Marshal.PtrToStringAuto((IntPtr)p);
        }

        private static void Browse(string path, uint max, ref string continuation)
        {
            // The continuation is passed by address so the call can replace the pointer. The new
            // text is read back into the caller's ref string, so the second "Tank1" browse
            // continues from the point where the first one stopped.
            char* cont = Uni(continuation);
            uint count;
            tagOPCBROWSEELEMENT* elements;
            int rc = AppWrapper.mciBrowse(Uni(path), max, tagOPCBROWSEFILTER.OPC_BROWSE_FILTER_ALL, Uni(""), Uni(""), &cont, &count, &elements);
            continuation = Auto(cont);
            Console.WriteLine("Browse '" + path + "' (max " + max + "): " + rc + ", count " + count + ", continuation point '" + continuation + "'");
            // Only count elements of the returned array are read, and only their flags are
            // printed.
            for (int i = 0; i < count; i++)
                Console.WriteLine("  element " + i + ": flags " + elements[i].dwFlagValue);
        }

        public static void Run()
        {
            AppWrapper.mciInit();
            // AppCallback's mGetServerInstanceInfo gives the entry program's file name without its
            // extension.
            AppWrapper.createDlg2(new AppCallback());

            int period, browseMode, validateMode;
            char separator;
            int rc = AppWrapper.mciGetServerParameters(&period, &browseMode, &validateMode, &separator);
            Console.WriteLine("Server parameters: " + rc + ", update period " + period + ", browse mode " + browseMode + ", validate mode " + validateMode + ", separator '" + separator + "'");

            tagVARIANT v;
            rc = AppWrapper.mciGetPropertyValue(1, 1, &v);
            // GetObjectForNativeVariant turns the VARIANT's type and value into the matching
            // managed object.
            Console.WriteLine("Item 1, property 1 (data type): " + rc + ", VARIANT type " + v.vt + ", value " + Marshal.GetObjectForNativeVariant((IntPtr)(&v)));
            rc = AppWrapper.mciGetPropertyValue(1, 4, &v);
            // The timestamp is taken as a FILETIME from llVal at byte 8 of the VARIANT and shown
            // in universal sortable form.
            Console.WriteLine("Item 1, property 4 (timestamp): " + rc + ", VARIANT type " + v.vt + ", value " + DateTime.FromFileTimeUtc(v.llVal).ToString("u"));

            string continuation = "";
            Browse("", 0, ref continuation);
            Browse("Tank1", 2, ref continuation);
            Browse("Tank1", 2, ref continuation);

            // COpcString holds only the text pointer, so passing its address gives the bridge the
            // same layout as the native string object.
            COpcString branch = new COpcString { m_text = Uni("Tank1") };
            char* fullID;
            rc = AppWrapper.mciBrowseGetFullItemID(Uni("Level"), &branch, &fullID);
            Console.WriteLine("Full item ID of Level in Tank1: " + rc + ", " + Auto(fullID));
            Console.WriteLine("Item ID for property 3 of Tank1.Level: " + Auto(AppWrapper.mciLookupItemID(0, Uni("Tank1.Level"), 3)));

            // Two item handles sit on the stack, and the count of 2 passed below matches them.
            int* handles = stackalloc int[2];
            handles[0] = 1;
            handles[1] = 4;
            rc = AppWrapper.mciRefreshItems(2, handles);
            // The return code of this read is not kept; property 2 is read again to show item 1's
            // value after the refresh.
            AppWrapper.mciGetPropertyValue(1, 2, &v);
            Console.WriteLine("Refresh of items 1 and 4: " + rc + ", item 1 is now " + Marshal.GetObjectForNativeVariant((IntPtr)(&v)));
            Console.WriteLine("Log entry: " + AppWrapper.mciLogEvent(4, Uni("The example server runs")));
            AppWrapper.mciShutdownSignal();
            AppWrapper.mciShutdownSignal();
            // The plug-in's call log counts how many of the two signals it received.
            Console.WriteLine("Shutdown signalled twice; the plug-in received it " + AppPlugin.Calls.Count(c => c == "ShutdownSignal") + " time(s)");

            int server = AEWrapper.maeCreateAEServer();
            Console.WriteLine("AE server handle: " + server);
            int browser;
            rc = AEWrapper.maeCreateBrowser(server, &browser);
            Console.WriteLine("Browser: " + rc);
            // The browse position goes into Plant and then Plant.Tanks, back up to Plant, and then
            // directly to Plant.Pumps; the qualified names are taken at the first two positions.
            rc = AEWrapper.maeChangeBrowsePosition(browser, OPCAEBROWSEDIRECTION.OPCAE_BROWSE_DOWN, Uni("Plant"));
            char* qualified;
            int rc2 = AEWrapper.maeGetQualifiedAreaName(browser, Uni("Tanks"), &qualified);
            Console.WriteLine("Down into Plant: " + rc + "; area Tanks is " + Auto(qualified) + " (" + rc2 + ")");
            AEWrapper.maeChangeBrowsePosition(browser, OPCAEBROWSEDIRECTION.OPCAE_BROWSE_DOWN, Uni("Tanks"));
            rc = AEWrapper.maeGetQualifiedSourceName(browser, Uni("Tank1"), &qualified);
            Console.WriteLine("Source Tank1 in Plant.Tanks is " + Auto(qualified) + " (" + rc + ")");
            rc = AEWrapper.maeChangeBrowsePosition(browser, OPCAEBROWSEDIRECTION.OPCAE_BROWSE_UP, Uni(""));
            rc2 = AEWrapper.maeChangeBrowsePosition(browser, OPCAEBROWSEDIRECTION.OPCAE_BROWSE_TO, Uni("Plant.Pumps"));
            Console.WriteLine("Back up: " + rc + "; to Plant.Pumps: " + rc2);

            // The block sits in unmanaged memory so that its address stays fixed for the bridge.
            // Only m_onEvent is set here, and m_callbackHandle is read back when the subscription
            // is removed.
            COpcEventSubscription* subscription = (COpcEventSubscription*)Marshal.AllocHGlobal(sizeof(COpcEventSubscription));
            subscription->m_onEvent = Marshal.GetFunctionPointerForDelegate(receiver);
            int sub;
            uint revisedBuffer, revisedMax;
            // The revised buffer time and maximum size come back through the last two pointers.
            rc = AEWrapper.maeCreateSubscription(server, subscription, &sub, 1, 50, 5000, 7, &revisedBuffer, &revisedMax);
            Console.WriteLine("Subscription: " + rc + ", revised buffer time " + revisedBuffer + ", revised max size " + revisedMax);
            // The lists that are not used are passed as a count of 0 with a null pointer; the area
            // list holds one string.
            rc = AEWrapper.maeSetFilter(sub, 7, 0, null, 1, 1000, 1, List("Plant.Tanks"), 0, null);
            Console.WriteLine("Filter on area Plant.Tanks: " + rc);
            uint* attributes = stackalloc uint[2];
            attributes[0] = 1;
            attributes[1] = 2;
            Console.WriteLine("Returned attributes: " + AEWrapper.maeSelectReturnedAttributes(sub, 1, 2, attributes));
            Console.WriteLine("Refresh:");
            // maeRefresh runs before the line is written, so any events delivered during the call
            // are printed by Receive above its return code.
            Console.WriteLine("  " + AEWrapper.maeRefresh(sub, 0));
            Console.WriteLine("Cancel refresh: " + AEWrapper.maeCancelRefresh(sub, 0));

            int active;
            uint bufferTime, maxSize, client;
            AEWrapper.maeGetState(sub, &active, &bufferTime, &maxSize, &client);
            Console.WriteLine("State: active " + active + ", buffer time " + bufferTime + ", max size " + maxSize + ", client handle " + client);
            uint newBuffer = 2000;
            // Null pointers leave out the settings that are not changed; only the buffer time is
            // passed, and the following maeGetState shows the result.
            AEWrapper.maeSetState(sub, null, &newBuffer, null, 9, &revisedBuffer, &revisedMax);
            AEWrapper.maeGetState(sub, &active, &bufferTime, &maxSize, &client);
            Console.WriteLine("State after setting the buffer time: active " + active + ", buffer time " + bufferTime + ", max size " + maxSize + ", client handle " + client);
            uint keepAlive;
            AEWrapper.maeSetKeepAlive(sub, 500, &keepAlive);
            Console.WriteLine("Keep-alive 500 revised to " + keepAlive);
            AEWrapper.maeGetKeepAlive(sub, &keepAlive);
            Console.WriteLine("Keep-alive: " + keepAlive);
            uint mask;
            rc = AEWrapper.maeQueryAvailableFilters(server, &mask);
            Console.WriteLine("Available filters: " + rc + ", mask " + mask);

            // Each enable or disable is followed by a refresh, so Receive prints the events that
            // the changed condition state lets through.
            rc = AEWrapper.maeDisableConditionBySource(server, 1, List("Plant.Tanks.Tank1"));
            Console.WriteLine("Condition of Plant.Tanks.Tank1 disabled: " + rc + "; refresh:");
            AEWrapper.maeRefresh(sub, 0);
            rc = AEWrapper.maeEnableConditionByArea(server, 1, List("Plant"));
            Console.WriteLine("Conditions of Plant enabled: " + rc + "; refresh:");
            AEWrapper.maeRefresh(sub, 0);
            Console.WriteLine("Disable conditions of an empty area list: " + AEWrapper.maeDisableConditionByArea(server, 0, List()));

            // The subscription and browser are removed before the server that created them.
            AEWrapper.maeRemoveSubscription(sub, subscription->m_callbackHandle);
            AEWrapper.maeRemoveBrowser(browser);
            AEWrapper.maeRemoveAEServer(server);
            Console.WriteLine("Removed: " + string.Join(", ", AppPlugin.Calls.Where(c => c.EndsWith(".Remove"))));
        }
    }
}
