/*
 * Calls AppWrapper's and AEWrapper's static entry points the way native code would. Strings go in
 * as unmanaged UTF-16 buffers, outputs come back through pointers, and results are ints where 0 is
 * success and E_INVALIDARG marks a rejected argument. xUnit builds a new instance per test, so
 * mciInit and createDlg2 run before each test. AppPlugin.Calls records the plug-in members the
 * bridge reached, which lets tests prove that a call did or did not get through. The AE tests
 * create a server, take a browser or subscription handle, act through it and remove it. Events
 * come back through a managed delegate passed to native code as a function pointer.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using NSPlugin;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The bridge of AppWrapper through AppWrapper's and AEWrapper's statics, with native buffers
    /// as the native server passes them, on the stand-in plug-in.
    /// </summary>
    public unsafe class OpcBridgeTests
    {
        private const int E_INVALIDARG = -2147024809;

        public OpcBridgeTests()
        {
            AppWrapper.mciInit();
            AppWrapper.createDlg2(new AppCallback());
        }

        /// <summary>
        /// Copies the string into unmanaged memory as UTF-16 with a terminating null, as the
        /// bridge's char* parameters expect.
        /// </summary>
        private static char* Uni(string s)
        {
            return (char*)Marshal.StringToHGlobalUni(s);
        }

        /// <summary>
        /// Builds a native array of string pointers. At least one slot is always allocated, so
        /// List() with no strings still gives a non-null pointer; that lets a test send an empty
        /// list rather than a null one.
        /// </summary>
        private static char** List(params string[] strings)
        {
            IntPtr* list = (IntPtr*)Marshal.AllocHGlobal(IntPtr.Size * Math.Max(strings.Length, 1));
            for (int i = 0; i < strings.Length; i++)
                list[i] = (IntPtr)Uni(strings[i]);
            return (char**)list;
        }

        /// <summary>
        /// Reads back a null-terminated string that the bridge returned through a pointer.
        /// </summary>
        private static string Auto(void* p)
        {
            return Marshal.PtrToStringAuto((IntPtr)p);
        }

        /// <summary>
        /// Counts how often the plug-in recorded a call with exactly this name.
        /// </summary>
        private static int CallsTo(string name)
        {
            return AppPlugin.Calls.Count(c => c == name);
        }

        [Fact]
        public void ServerParametersAndLogEntry()
        {
            int period, browseMode, validateMode;
            char separator;
            Assert.Equal(0, AppWrapper.mciGetServerParameters(&period, &browseMode, &validateMode, &separator));
            Assert.Equal(new object[] { 500, 0, 1, '.' }, new object[] { period, browseMode, validateMode, separator });

            // With MONO_EVENTLOG_TYPE set to local: and a directory, Mono's EventLog writes
            // entries as files under that directory, in one folder per log. That lets the entry be
            // read back from the Application folder.
            string log = Run.TempDir();
            Environment.SetEnvironmentVariable("MONO_EVENTLOG_TYPE", "local:" + log);
            try
            {
                Assert.Equal(0, AppWrapper.mciLogEvent(2, Uni("Tank1 level is low")));
            }
            finally
            {
                // Cleared in finally so that log writes after this test no longer go to the
                // temporary directory.
                Environment.SetEnvironmentVariable("MONO_EVENTLOG_TYPE", null);
            }
            // Single fails unless exactly one entry file was written.
            string entry = File.ReadAllText(Directory.GetFiles(Path.Combine(log, "Application"), "*.log").Single());
            Assert.Contains("Source: Melbenor", entry);
            Assert.Contains("EntryType: 2", entry);
            Assert.Contains("Tank1 level is low", entry);
        }

        [Fact]
        public void ItemPropertiesAndLookup()
        {
            tagVARIANT v;
            // mciGetPropertyValue fills the caller's tagVARIANT. GetObjectForNativeVariant turns
            // it back into a boxed value, so the box's type shows which VARIANT type was set:
            // short for property 1, int for property 5.
            Assert.Equal(0, AppWrapper.mciGetPropertyValue(1, 1, &v));
            Assert.Equal((short)5, Marshal.GetObjectForNativeVariant((IntPtr)(&v)));
            Assert.Equal(0, AppWrapper.mciGetPropertyValue(1, 5, &v));
            Assert.Equal(3, Marshal.GetObjectForNativeVariant((IntPtr)(&v)));
            // The timestamp's VARIANT becomes a FILETIME (64).
            Assert.Equal(0, AppWrapper.mciGetPropertyValue(1, 4, &v));
            Assert.Equal(64, v.vt);
            // llVal carries the FILETIME ticks, compared with a UTC DateTime converted the same
            // way.
            Assert.Equal(new DateTime(2026, 1, 1, 0, 0, 0, DateTimeKind.Utc).ToFileTimeUtc(), v.llVal);
            // An unknown item number is rejected.
            Assert.Equal(E_INVALIDARG, AppWrapper.mciGetPropertyValue(99, 2, &v));
            // An item without a value leaves the caller's VARIANT as it was.
            v.vt = 77;
            v.llVal = 1234;
            Assert.Equal(0, AppWrapper.mciGetPropertyValue(3, 2, &v));
            Assert.Equal(77, v.vt);
            Assert.Equal(1234, v.llVal);

            // With 3 as the last argument the ID comes back with #3 appended; with 2 it comes back
            // unchanged.
            Assert.Equal("Tank1.Level#3", Auto(AppWrapper.mciLookupItemID(0, Uni("Tank1.Level"), 3)));
            Assert.Equal("Tank1.Level", Auto(AppWrapper.mciLookupItemID(0, Uni("Tank1.Level"), 2)));
            // The branch is joined to the item name with a dot. With a null branch pointer, the
            // name comes back alone.
            COpcString branch = new COpcString { m_text = Uni("Pump1") };
            char* full;
            Assert.Equal(0, AppWrapper.mciBrowseGetFullItemID(Uni("Speed"), &branch, &full));
            Assert.Equal("Pump1.Speed", Auto(full));
            Assert.Equal(0, AppWrapper.mciBrowseGetFullItemID(Uni("Alarm"), null, &full));
            Assert.Equal("Alarm", Auto(full));
        }

        /// <summary>
        /// One call to mciBrowse. The continuation goes in as a native string and comes back
        /// through the same pointer, and flags receives each returned element's dwFlagValue. The
        /// continuation and the flags are read only when rc is not negative.
        /// </summary>
        private static int Browse(string path, uint max, tagOPCBROWSEFILTER filter, string nameFilter, ref string continuation, out int[] flags)
        {
            char* cont = Uni(continuation);
            uint count;
            tagOPCBROWSEELEMENT* elements;
            int rc = AppWrapper.mciBrowse(Uni(path), max, filter, Uni(nameFilter), Uni(""), &cont, &count, &elements);
            flags = new int[count];
            if (rc >= 0)
            {
                continuation = Auto(cont);
                for (int i = 0; i < count; i++)
                    flags[i] = elements[i].dwFlagValue;
            }
            return rc;
        }

        [Fact]
        public void BrowseListsChildrenAndContinues()
        {
            string cont = "";
            int[] flags;
            // max 0 returns every child of the root at once, with an empty continuation. The
            // branch filter yields flag 1 and the item filter flag 2, so the root holds two
            // branches and one item.
            Assert.Equal(0, Browse("", 0, tagOPCBROWSEFILTER.OPC_BROWSE_FILTER_ALL, "", ref cont, out flags));
            Assert.Equal(new[] { 1, 1, 2 }, flags);
            Assert.Equal("", cont);
            // P* matches names by pattern; one branch at the root matches.
            Assert.Equal(0, Browse("", 0, tagOPCBROWSEFILTER.OPC_BROWSE_FILTER_BRANCHES, "P*", ref cont, out flags));
            Assert.Equal(new[] { 1 }, flags);

            // With max 3 the first page has three items, and the continuation is the text 3.
            // Passing it back returns the one item left, and the empty continuation then marks the
            // end.
            Assert.Equal(0, Browse("Tank1", 3, tagOPCBROWSEFILTER.OPC_BROWSE_FILTER_ITEMS, "", ref cont, out flags));
            Assert.Equal(3, flags.Length);
            Assert.Equal("3", cont);
            Assert.Equal(0, Browse("Tank1", 3, tagOPCBROWSEFILTER.OPC_BROWSE_FILTER_ITEMS, "", ref cont, out flags));
            Assert.Equal(new[] { 2 }, flags);
            Assert.Equal("", cont);
            // Browsing a branch that does not exist is rejected.
            Assert.Equal(E_INVALIDARG, Browse("NoSuchBranch", 0, tagOPCBROWSEFILTER.OPC_BROWSE_FILTER_ALL, "", ref cont, out flags));
        }

        [Fact]
        public void SecondShutdownSignalDoesNotReachThePlugin()
        {
            // The bridge stops the second signal: AppCallback.inShutdown is set, and the plug-in
            // records ShutdownSignal once.
            AppWrapper.mciShutdownSignal();
            AppWrapper.mciShutdownSignal();
            Assert.True(AppCallback.inShutdown);
            Assert.Equal(1, CallsTo("ShutdownSignal"));
        }

        [Fact]
        public void AreaBrowserMovesAndQualifiesNames()
        {
            // maeCreateBrowser writes a non-zero browser handle through the pointer.
            int server = AEWrapper.maeCreateAEServer();
            int browser;
            Assert.Equal(0, AEWrapper.maeCreateBrowser(server, &browser));
            Assert.NotEqual(0, browser);
            char* name;
            // DOWN moves into a child area by its short name. Names are then qualified with the
            // current position and a dot.
            Assert.Equal(0, AEWrapper.maeChangeBrowsePosition(browser, OPCAEBROWSEDIRECTION.OPCAE_BROWSE_DOWN, Uni("Plant")));
            Assert.Equal(0, AEWrapper.maeGetQualifiedAreaName(browser, Uni("Pumps"), &name));
            Assert.Equal("Plant.Pumps", Auto(name));
            // TO jumps straight to a full area path.
            Assert.Equal(0, AEWrapper.maeChangeBrowsePosition(browser, OPCAEBROWSEDIRECTION.OPCAE_BROWSE_TO, Uni("Plant.Tanks")));
            Assert.Equal(0, AEWrapper.maeGetQualifiedSourceName(browser, Uni("Tank2"), &name));
            Assert.Equal("Plant.Tanks.Tank2", Auto(name));
            // A marker value shows that a failed call leaves the output untouched; Pump1 is no
            // source under Plant.Tanks.
            name = (char*)7;
            Assert.Equal(E_INVALIDARG, AEWrapper.maeGetQualifiedSourceName(browser, Uni("Pump1"), &name));
            Assert.Equal((IntPtr)7, (IntPtr)name);
            // From Plant.Tanks, two UP moves reach the root, and a third fails with an error code
            // other than E_INVALIDARG.
            Assert.Equal(0, AEWrapper.maeChangeBrowsePosition(browser, OPCAEBROWSEDIRECTION.OPCAE_BROWSE_UP, Uni("")));
            Assert.Equal(0, AEWrapper.maeChangeBrowsePosition(browser, OPCAEBROWSEDIRECTION.OPCAE_BROWSE_UP, Uni("")));
            Assert.Equal(-2147467259, AEWrapper.maeChangeBrowsePosition(browser, OPCAEBROWSEDIRECTION.OPCAE_BROWSE_UP, Uni("")));
            // Moving down into an area that does not exist is rejected.
            Assert.Equal(E_INVALIDARG, AEWrapper.maeChangeBrowsePosition(browser, OPCAEBROWSEDIRECTION.OPCAE_BROWSE_DOWN, Uni("Nowhere")));
            AEWrapper.maeRemoveBrowser(browser);
            AEWrapper.maeRemoveAEServer(server);
        }

        /// <summary>
        /// Matches the native callback that the bridge calls through m_onEvent.
        /// </summary>
        private delegate void NativeOnEvent(COpcEventSubscription* subscription, char* source, char* message, int eventType, int category, int severity);

        /// <summary>
        /// Shared by all subscription tests; Refresh clears it before each refresh.
        /// </summary>
        private static readonly List<string> events = new List<string>();
        /// <summary>
        /// Held in a static field so the delegate stays reachable for as long as native code holds
        /// its function pointer. Each entry reads handle, source, then type/category/severity.
        /// </summary>
        private static readonly NativeOnEvent receiver = (subscription, source, message, eventType, category, severity) =>
            events.Add(subscription->m_callbackHandle + " " + new string(source) + " " + eventType + "/" + category + "/" + severity);

        /// <summary>
        /// Allocates the native subscription block and stores the receiver's function pointer in
        /// it. It then creates the subscription as active, with buffer time 2500, max size 20 and
        /// client handle 42, and checks that buffer time and max size come back unrevised. The
        /// bridge sets m_callbackHandle in the block.
        /// </summary>
        private static int Subscribe(int server, out COpcEventSubscription* subscription)
        {
            subscription = (COpcEventSubscription*)Marshal.AllocHGlobal(sizeof(COpcEventSubscription));
            subscription->m_onEvent = Marshal.GetFunctionPointerForDelegate(receiver);
            int sub;
            uint revisedBuffer, revisedMax;
            Assert.Equal(0, AEWrapper.maeCreateSubscription(server, subscription, &sub, 1, 2500, 20, 42, &revisedBuffer, &revisedMax));
            Assert.Equal(2500u, revisedBuffer);
            Assert.Equal(20u, revisedMax);
            return sub;
        }

        /// <summary>
        /// Drops the leading callback handle from each entry, leaving source and
        /// type/category/severity. The checks rely on the callbacks having run before maeRefresh
        /// returns.
        /// </summary>
        private static string[] Refresh(int sub)
        {
            events.Clear();
            Assert.Equal(0, AEWrapper.maeRefresh(sub, 0));
            return events.Select(e => e.Substring(e.IndexOf(' ') + 1)).ToArray();
        }

        [Fact]
        public void SubscriptionEventsReachTheNativeReceiver()
        {
            int server = AEWrapper.maeCreateAEServer();
            COpcEventSubscription* subscription;
            int sub = Subscribe(server, out subscription);
            Assert.NotEqual(0, subscription->m_callbackHandle);
            // Event type 4, no categories, severity 600 to 1000, no areas or sources. Tank2, at
            // severity 500, drops out.
            Assert.Equal(0, AEWrapper.maeSetFilter(sub, 4, 0, null, 600, 1000, 0, null, 0, null));
            Assert.Equal(new[] { "Plant.Tanks.Tank1 4/1/700", "Plant.Pumps.Pump1 4/2/900" }, Refresh(sub));
            // The dropped prefix is the callback handle that the bridge wrote into the native
            // block.
            Assert.Equal(subscription->m_callbackHandle.ToString(), events[0].Split(' ')[0]);
            uint* categories = stackalloc uint[1];
            categories[0] = 1;
            // Category 1, severity 1 to 1000 and area Plant.Tanks keep both tanks and drop Pump1,
            // which is category 2.
            Assert.Equal(0, AEWrapper.maeSetFilter(sub, 4, 1, categories, 1, 1000, 1, List("Plant.Tanks"), 0, null));
            Assert.Equal(new[] { "Plant.Tanks.Tank1 4/1/700", "Plant.Tanks.Tank2 4/1/500" }, Refresh(sub));
            // A filter naming an unknown area is rejected.
            Assert.Equal(E_INVALIDARG, AEWrapper.maeSetFilter(sub, 4, 0, null, 1, 1000, 1, List("Nowhere"), 0, null));

            int active;
            uint bufferTime, maxSize, client, revisedBuffer, revisedMax;
            Assert.Equal(0, AEWrapper.maeGetState(sub, &active, &bufferTime, &maxSize, &client));
            Assert.Equal(new uint[] { 1, 2500, 20, 42 }, new uint[] { (uint)active, bufferTime, maxSize, client });
            // Null pointers leave those values as they were.
            Assert.Equal(0, AEWrapper.maeSetState(sub, null, null, null, 43, &revisedBuffer, &revisedMax));
            // The plug-in records False for each of the three null pointers.
            Assert.Contains("SetState(False,False,False)", AppPlugin.Calls);
            AEWrapper.maeGetState(sub, &active, &bufferTime, &maxSize, &client);
            Assert.Equal(new uint[] { 1, 2500, 20, 43 }, new uint[] { (uint)active, bufferTime, maxSize, client });
            int inactive = 0;
            uint buffer = 10;
            // Deactivates the subscription and asks for buffer time 10, which comes back revised
            // up to 100.
            Assert.Equal(0, AEWrapper.maeSetState(sub, &inactive, &buffer, null, 43, &revisedBuffer, &revisedMax));
            Assert.Equal(100u, revisedBuffer);
            AEWrapper.maeGetState(sub, &active, &bufferTime, &maxSize, &client);
            Assert.Equal(0, active);

            uint keepAlive;
            // A keep-alive of 200 is revised to 1000, and maeGetKeepAlive later reports the
            // revised value.
            Assert.Equal(0, AEWrapper.maeSetKeepAlive(sub, 200, &keepAlive));
            Assert.Equal(1000u, keepAlive);
            keepAlive = 0;
            Assert.Equal(0, AEWrapper.maeGetKeepAlive(sub, &keepAlive));
            Assert.Equal(1000u, keepAlive);
            // maeCancelRefresh on this subscription fails with an error code other than
            // E_INVALIDARG.
            Assert.Equal(-2147467259, AEWrapper.maeCancelRefresh(sub, 0));
            // Removal takes both the subscription handle and the callback handle, and it reaches
            // the plug-in's EventSubscription.Remove.
            AEWrapper.maeRemoveSubscription(sub, subscription->m_callbackHandle);
            Assert.Contains("EventSubscription.Remove", AppPlugin.Calls);
        }

        [Fact]
        public void RemovedSubscriptionsAndBrowsersAreNoLongerHeld()
        {
            List<WeakReference> removed = new List<WeakReference>();
            // Made and removed on a thread of their own, so that no stack still points at them.
            System.Threading.Thread thread = new System.Threading.Thread(() =>
            {
                int server = AEWrapper.maeCreateAEServer();
                int browser;
                AEWrapper.maeCreateBrowser(server, &browser);
                COpcEventSubscription* subscription;
                int sub = Subscribe(server, out subscription);
                // The three handles are GCHandle values passed as ints. Their targets are held
                // only weakly here, so the test can see whether anything still keeps them after
                // removal.
                foreach (int handle in new[] { browser, sub, subscription->m_callbackHandle })
                    removed.Add(new WeakReference(GCHandle.FromIntPtr((IntPtr)handle).Target));
                AEWrapper.maeRemoveSubscription(sub, subscription->m_callbackHandle);
                AEWrapper.maeRemoveBrowser(browser);
            });
            thread.Start();
            thread.Join();
            // Collects, runs finalizers, then collects again, so objects freed by finalizers are
            // gone too.
            GC.Collect();
            GC.WaitForPendingFinalizers();
            GC.Collect();
            // Every target must be collected, which shows that removal released its handle.
            Assert.Equal(new[] { false, false, false }, removed.Select(w => w.IsAlive).ToArray());
        }

        [Fact]
        public void ConditionsAreEnabledAndDisabledByAreaAndSource()
        {
            int server = AEWrapper.maeCreateAEServer();
            COpcEventSubscription* subscription;
            int sub = Subscribe(server, out subscription);
            // The second argument is the number of names in the list. Disabling area Plant.Tanks
            // leaves only Pump1's event.
            Assert.Equal(0, AEWrapper.maeDisableConditionByArea(server, 1, List("Plant.Tanks")));
            Assert.Equal(new[] { "Plant.Pumps.Pump1 4/2/900" }, Refresh(sub));
            // Enabling source Tank2 brings back that tank alone, and disabling source Pump1 drops
            // Pump1.
            Assert.Equal(0, AEWrapper.maeEnableConditionBySource(server, 1, List("Plant.Tanks.Tank2")));
            Assert.Equal(0, AEWrapper.maeDisableConditionBySource(server, 1, List("Plant.Pumps.Pump1")));
            Assert.Equal(new[] { "Plant.Tanks.Tank2 4/1/500" }, Refresh(sub));
            // Enabling the parent area Plant brings back all three events, including Pump1, which
            // had been disabled by source.
            Assert.Equal(0, AEWrapper.maeEnableConditionByArea(server, 1, List("Plant")));
            Assert.Equal(3, Refresh(sub).Length);
            // An unknown source is rejected.
            Assert.Equal(E_INVALIDARG, AEWrapper.maeEnableConditionBySource(server, 1, List("Plant.Nobody")));
        }

        [Fact]
        public void EmptyListsAndANullMaskPointerAreRejectedBeforeThePlugin()
        {
            int server = AEWrapper.maeCreateAEServer();
            // Taking the call count now lets the test show that none of the rejected calls below
            // reached the plug-in.
            int calls = AppPlugin.Calls.Count;
            Assert.Equal(E_INVALIDARG, AEWrapper.maeQueryAvailableFilters(server, null));
            Assert.Equal(E_INVALIDARG, AEWrapper.maeEnableConditionByArea(server, 0, List("Plant")));
            Assert.Equal(E_INVALIDARG, AEWrapper.maeDisableConditionByArea(server, 1, null));
            // A count of 0 is rejected even with a non-null list pointer.
            Assert.Equal(E_INVALIDARG, AEWrapper.maeEnableConditionBySource(server, 0, List()));
            Assert.Equal(E_INVALIDARG, AEWrapper.maeDisableConditionBySource(server, 0, null));
            Assert.Equal(calls, AppPlugin.Calls.Count);
            uint mask;
            // With a valid pointer, the available filter mask comes back as 31.
            Assert.Equal(0, AEWrapper.maeQueryAvailableFilters(server, &mask));
            Assert.Equal(31u, mask);
        }
    }
}
