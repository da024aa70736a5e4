// Stand-in for the .NET plug-in of an OPC server built with the bridge of AppWrapper. The plug-in is
// written by whoever builds such a server, and none can be had here. This one holds exactly what
// the bridge calls and does the plug-in's work on a small tree held in memory: DA branches and
// items, AE areas with their sources and conditions. Every call is recorded in AppPlugin.Calls.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace NSPlugin
{
    public delegate void AddItem(string itemID, int appHandle);
    public delegate string GetServerInstanceInfo();
    public delegate void CoInitForThread();
    public delegate void OnEvent(string source, string message, int eventType, int category, int severity);

    public enum OPCBROWSEDIRECTION
    {
        OPC_BROWSE_UP = 1,
        OPC_BROWSE_DOWN = 2,
        OPC_BROWSE_TO = 3
    }

    public class BrowseNodeInfo
    {
        public string Name;
        public string ItemID;
        /// <summary>1: has children, 2: is an item.</summary>
        public int Flags;
    }

    public class GenericServer
    {
        internal GetServerInstanceInfo serverInstanceInfo;

        public void DefineCallbacks2(GetServerInstanceInfo getServerInstanceInfo)
        {
            AppPlugin.Calls.Add("DefineCallbacks2");
            serverInstanceInfo = getServerInstanceInfo;
        }
    }

    public class AppPlugin : GenericServer
    {
        public const int E_INVALIDARG = -2147024809;
        public const int E_FAIL = -2147467259;

        public static readonly List<string> Calls = new List<string>();

        private class Node
        {
            public string Name;
            public string ItemID;
            public List<Node> Children;   // null for an item
            public int Handle;
            public short DataType;         // a VARTYPE code
            public object Value;           // null until the item first has a value
            public short Quality;
            public DateTime Timestamp;
            public int AccessRights;
        }

        private readonly Node root = new Node { Name = "", ItemID = "", Children = new List<Node>() };
        private readonly Dictionary<int, Node> items = new Dictionary<int, Node>();
        private bool shutDown;

        public AppPlugin()
        {
            Node tank = Branch(root, "Tank1");
            Item(tank, "Level", 5, 42.5, 3);
            Item(tank, "Temperature", 4, 18.25f, 1);
            Item(tank, "Setpoint", 5, null, 3);
            Item(tank, "Valve", 11, true, 3);
            Node pump = Branch(root, "Pump1");
            Item(pump, "Running", 11, false, 1);
            Item(pump, "Speed", 3, 1450, 3);
            Item(root, "Alarm", 2, (short)0, 1);
        }

        private Node Branch(Node parent, string name)
        {
            Node n = new Node { Name = name, ItemID = Join(parent.ItemID, name), Children = new List<Node>() };
            parent.Children.Add(n);
            return n;
        }

        private void Item(Node parent, string name, short dataType, object value, int rights)
        {
            Node n = new Node { Name = name, ItemID = Join(parent.ItemID, name), Handle = items.Count + 1, DataType = dataType, Value = value,
                Quality = (short)(value == null ? 0 : 192), Timestamp = new DateTime(2026, 1, 1, 0, 0, 0, DateTimeKind.Utc), AccessRights = rights };
            parent.Children.Add(n);
            items[n.Handle] = n;
        }

        private static string Join(string branch, string name)
        {
            return branch == "" ? name : branch + "." + name;
        }

        private Node Find(string itemID)
        {
            Node n = root;
            if (itemID == "")
                return n;
            foreach (string part in itemID.Split('.'))
            {
                n = n.Children == null ? null : n.Children.FirstOrDefault(c => c.Name == part);
                if (n == null)
                    return null;
            }
            return n;
        }

        internal static bool Matches(string name, string filter)
        {
            if (string.IsNullOrEmpty(filter))
                return true;
            return Regex.IsMatch(name, "^" + Regex.Escape(filter).Replace("\\*", ".*").Replace("\\?", ".") + "$");
        }

        public int GetVersion()
        {
            Calls.Add("GetVersion");
            return 33001;
        }

        public int GetServerParameters(ref int updatePeriod, ref int browseMode, ref int validateMode, ref char separator)
        {
            Calls.Add("GetServerParameters");
            updatePeriod = 500;
            browseMode = 0;
            validateMode = 1;
            separator = '.';
            return 0;
        }

        public void ShutdownSignal()
        {
            Calls.Add("ShutdownSignal");
            shutDown = true;
        }

        /// <summary>
        /// Gives each item new values: a number grows by one, a bool flips, an item without a value
        /// gets its type's default; the timestamp becomes now.
        /// </summary>
        public int RefreshItems(int[] handles)
        {
            Calls.Add("RefreshItems");
            if (handles.Any(h => !items.ContainsKey(h)))
                return E_INVALIDARG;
            foreach (int h in handles)
            {
                Node n = items[h];
                if (n.Value == null)
                    n.Value = n.DataType == 5 ? (object)0.0 : 0;
                else if (n.Value is bool)
                    n.Value = !(bool)n.Value;
                else
                    n.Value = Convert.ChangeType(Convert.ToDouble(n.Value) + 1, n.Value.GetType());
                n.Quality = 192;
                n.Timestamp = DateTime.UtcNow;
            }
            return 0;
        }

        /// <summary>
        /// Properties 1 to 5: data type (a VARTYPE code), value, quality, timestamp (a FILETIME)
        /// and access rights. An item that has no value yet gives none for property 2.
        /// </summary>
        public int GetPropertyValue(int handle, int propertyID, ref object value)
        {
            Calls.Add("GetPropertyValue");
            Node n;
            if (!items.TryGetValue(handle, out n))
                return E_INVALIDARG;
            switch (propertyID)
            {
                case 1: value = n.DataType; return 0;
                case 2: value = n.Value; return 0;
                case 3: value = n.Quality; return 0;
                case 4: value = n.Timestamp.ToFileTimeUtc(); return 0;
                case 5: value = n.AccessRights; return 0;
            }
            return E_INVALIDARG;
        }

        /// <summary>
        /// The item ID through which a property of an item is read: the item itself for its value,
        /// else the item ID with the property ID after a '#'; null for an unknown item or property.
        /// </summary>
        public string LookupItemID(int clientAppHandle, string fullItemID, int propertyID)
        {
            Calls.Add("LookupItemID");
            Node n = Find(fullItemID);
            if (n == null || n.Children != null || propertyID < 1 || propertyID > 5)
                return null;
            return propertyID == 2 ? n.ItemID : n.ItemID + "#" + propertyID;
        }

        public int BrowseGetFullItemID(string itemDataID, string currentBranch, ref string fullItemID)
        {
            Calls.Add("BrowseGetFullItemID");
            string id = Join(currentBranch, itemDataID);
            if (Find(id) == null)
                return E_INVALIDARG;
            fullItemID = id;
            return 0;
        }

        /// <summary>
        /// Lists the children of a branch by filter (1 all, 2 branches, 3 items) and name filter,
        /// at most maxElements of them (0: all); the continuation point is the index to go on from,
        /// and empty when nothing is left.
        /// </summary>
        public int Browse(string path, int maxElements, int filter, string nameFilter, string vendorFilter,
            ref string continuationPoint, ref int count, ref BrowseNodeInfo[] elements)
        {
            Calls.Add("Browse");
            Node branch = Find(path);
            int start = 0;
            if (branch == null || branch.Children == null || filter < 1 || filter > 3)
                return E_INVALIDARG;
            if (!string.IsNullOrEmpty(continuationPoint) && !int.TryParse(continuationPoint, out start))
                return E_INVALIDARG;
            List<Node> found = branch.Children.Where(c => (filter == 1 || (filter == 2) == (c.Children != null)) && Matches(c.Name, nameFilter)).ToList();
            int take = maxElements > 0 ? Math.Min(maxElements, found.Count - start) : found.Count - start;
            elements = found.Skip(start).Take(take).Select(c => new BrowseNodeInfo { Name = c.Name, ItemID = c.ItemID,
                Flags = c.Children == null ? 2 : (c.Children.Count > 0 ? 1 : 0) }).ToArray();
            count = elements.Length;
            continuationPoint = start + take < found.Count ? (start + take).ToString() : "";
            return 0;
        }

        public AlarmEventServer CreateEventServer()
        {
            Calls.Add("CreateEventServer");
            return new AlarmEventServer();
        }
    }

    public class AlarmEventServer
    {
        internal class Area
        {
            public string Path;
            public List<Area> Areas = new List<Area>();
            public List<Source> Sources = new List<Source>();
        }

        internal class Source
        {
            public string Name;
            public Area Area;
            public string Condition;
            public int Category;
            public int Severity;
            public bool Enabled = true;
            public string QualifiedName { get { return Area.Path + "." + Name; } }
        }

        internal readonly Area root = new Area { Path = "" };

        public AlarmEventServer()
        {
            Area plant = AddArea(root, "Plant");
            Area tanks = AddArea(plant, "Tanks");
            AddSource(tanks, "Tank1", "LevelHigh", 1, 700);
            AddSource(tanks, "Tank2", "TempHigh", 1, 500);
            Area pumps = AddArea(plant, "Pumps");
            AddSource(pumps, "Pump1", "Fault", 2, 900);
        }

        private static Area AddArea(Area parent, string name)
        {
            Area a = new Area { Path = parent.Path == "" ? name : parent.Path + "." + name };
            parent.Areas.Add(a);
            return a;
        }

        private static void AddSource(Area area, string name, string condition, int category, int severity)
        {
            area.Sources.Add(new Source { Name = name, Area = area, Condition = condition, Category = category, Severity = severity });
        }

        internal Area FindArea(string path)
        {
            return path == "" ? root : AllAreas(root).FirstOrDefault(a => a.Path == path);
        }

        private IEnumerable<Area> AllAreas(Area area)
        {
            return area.Areas.Concat(area.Areas.SelectMany(AllAreas));
        }

        internal IEnumerable<Source> AllSources(Area area)
        {
            return area.Sources.Concat(area.Areas.SelectMany(AllSources));
        }

        public void Remove()
        {
            AppPlugin.Calls.Add("AlarmEventServer.Remove");
        }

        public int CreateEventAreaBrowser(ref EventAreaBrowser browser)
        {
            AppPlugin.Calls.Add("CreateEventAreaBrowser");
            browser = new EventAreaBrowser(this);
            return 0;
        }

        public int CreateEventSubscription(bool active, int bufferTime, int maxSize, int clientHandle, ref int revisedBufferTime, ref int revisedMaxSize, ref EventSubscription subscription)
        {
            AppPlugin.Calls.Add("CreateEventSubscription");
            subscription = new EventSubscription(this, clientHandle);
            return subscription.SetState(active, true, bufferTime, true, maxSize, true, clientHandle, ref revisedBufferTime, ref revisedMaxSize);
        }

        /// <summary>
        /// Filters by event type, category, severity, area and source.
        /// </summary>
        public int QueryAvailableFilters(ref int filterMask)
        {
            AppPlugin.Calls.Add("QueryAvailableFilters");
            filterMask = 1 | 2 | 4 | 8 | 16;
            return 0;
        }

        private int SetEnabled(IEnumerable<Source> sources, bool enabled)
        {
            foreach (Source s in sources)
                s.Enabled = enabled;
            return 0;
        }

        private List<Source> InAreas(string[] areas)
        {
            List<Area> found = areas.Select(FindArea).ToList();
            return found.Contains(null) ? null : found.SelectMany(AllSources).ToList();
        }

        private List<Source> Named(string[] sources)
        {
            List<Source> found = sources.Select(n => AllSources(root).FirstOrDefault(s => s.QualifiedName == n)).ToList();
            return found.Contains(null) ? null : found;
        }

        public int EnableConditionByArea(string[] areas)
        {
            AppPlugin.Calls.Add("EnableConditionByArea");
            List<Source> s = InAreas(areas);
            return s == null ? AppPlugin.E_INVALIDARG : SetEnabled(s, true);
        }

        public int DisableConditionByArea(string[] areas)
        {
            AppPlugin.Calls.Add("DisableConditionByArea");
            List<Source> s = InAreas(areas);
            return s == null ? AppPlugin.E_INVALIDARG : SetEnabled(s, false);
        }

        public int EnableConditionBySource(string[] sources)
        {
            AppPlugin.Calls.Add("EnableConditionBySource");
            List<Source> s = Named(sources);
            return s == null ? AppPlugin.E_INVALIDARG : SetEnabled(s, true);
        }

        public int DisableConditionBySource(string[] sources)
        {
            AppPlugin.Calls.Add("DisableConditionBySource");
            List<Source> s = Named(sources);
            return s == null ? AppPlugin.E_INVALIDARG : SetEnabled(s, false);
        }
    }

    public class EventAreaBrowser
    {
        private readonly AlarmEventServer server;
        private AlarmEventServer.Area position;

        internal EventAreaBrowser(AlarmEventServer server)
        {
            this.server = server;
            position = server.root;
        }

        public void Remove()
        {
            AppPlugin.Calls.Add("EventAreaBrowser.Remove");
        }

        public int ChangeBrowsePosition(OPCBROWSEDIRECTION direction, string name)
        {
            AppPlugin.Calls.Add("ChangeBrowsePosition");
            AlarmEventServer.Area to;
            switch (direction)
            {
                case OPCBROWSEDIRECTION.OPC_BROWSE_UP:
                    if (position == server.root)
                        return AppPlugin.E_FAIL;
                    int dot = position.Path.LastIndexOf('.');
                    to = server.FindArea(dot < 0 ? "" : position.Path.Substring(0, dot));
                    break;
                case OPCBROWSEDIRECTION.OPC_BROWSE_DOWN:
                    to = position.Areas.FirstOrDefault(a => a.Path == Qualify(name));
                    break;
                case OPCBROWSEDIRECTION.OPC_BROWSE_TO:
                    to = server.FindArea(name);
                    break;
                default:
                    return AppPlugin.E_INVALIDARG;
            }
            if (to == null)
                return AppPlugin.E_INVALIDARG;
            position = to;
            return 0;
        }

        private string Qualify(string name)
        {
            return position.Path == "" ? name : position.Path + "." + name;
        }

        public int GetQualifiedAreaName(string areaName, ref string qualifiedName)
        {
            AppPlugin.Calls.Add("GetQualifiedAreaName");
            if (!position.Areas.Any(a => a.Path == Qualify(areaName)))
                return AppPlugin.E_INVALIDARG;
            qualifiedName = Qualify(areaName);
            return 0;
        }

        public int GetQualifiedSourceName(string sourceName, ref string qualifiedName)
        {
            AppPlugin.Calls.Add("GetQualifiedSourceName");
            if (!position.Sources.Any(s => s.Name == sourceName))
                return AppPlugin.E_INVALIDARG;
            qualifiedName = Qualify(sourceName);
            return 0;
        }
    }

    public class EventSubscription
    {
        private const int OPC_CONDITION_EVENT = 4;

        private readonly AlarmEventServer server;
        private CoInitForThread coInit;
        private OnEvent onEvent;
        private bool active;
        private int bufferTime;
        private int maxSize;
        private int clientHandle;
        private int keepAlive;
        private int eventType = 7;
        private int[] categories = new int[0];
        private int lowSeverity = 1;
        private int highSeverity = 1000;
        private string[] areas = new string[0];
        private string[] sources = new string[0];
        private readonly Dictionary<int, int[]> returnedAttributes = new Dictionary<int, int[]>();

        internal EventSubscription(AlarmEventServer server, int clientHandle)
        {
            this.server = server;
            this.clientHandle = clientHandle;
        }

        public void DefineCallbacks(CoInitForThread coInitForThread, OnEvent onEvent)
        {
            AppPlugin.Calls.Add("DefineCallbacks");
            coInit = coInitForThread;
            this.onEvent = onEvent;
        }

        public void Remove()
        {
            AppPlugin.Calls.Add("EventSubscription.Remove");
            onEvent = null;
        }

        public int SetFilter(int eventType, int[] categories, int lowSeverity, int highSeverity, string[] areas, string[] sources)
        {
            AppPlugin.Calls.Add("SetFilter");
            if (lowSeverity > highSeverity || areas.Any(a => server.FindArea(a) == null)
                || sources.Any(n => !server.AllSources(server.root).Any(s => s.QualifiedName == n)))
                return AppPlugin.E_INVALIDARG;
            this.eventType = eventType;
            this.categories = categories;
            this.lowSeverity = lowSeverity;
            this.highSeverity = highSeverity;
            this.areas = areas;
            this.sources = sources;
            return 0;
        }

        public int SelectReturnedAttributes(int eventCategory, int[] attributeIDs)
        {
            AppPlugin.Calls.Add("SelectReturnedAttributes");
            returnedAttributes[eventCategory] = attributeIDs;
            return 0;
        }

        /// <summary>
        /// Raises one condition event for each enabled condition that passes the filter, on the
        /// calling thread after CoInitForThread.
        /// </summary>
        public int Refresh()
        {
            AppPlugin.Calls.Add("Refresh");
            if (onEvent == null)
                return AppPlugin.E_FAIL;
            coInit();
            foreach (AlarmEventServer.Source s in server.AllSources(server.root))
            {
                if (s.Enabled && (eventType & OPC_CONDITION_EVENT) != 0
                    && (categories.Length == 0 || categories.Contains(s.Category))
                    && s.Severity >= lowSeverity && s.Severity <= highSeverity
                    && (areas.Length == 0 || areas.Any(a => s.Area.Path == a || s.Area.Path.StartsWith(a + ".")))
                    && (sources.Length == 0 || sources.Contains(s.QualifiedName)))
                {
                    onEvent(s.QualifiedName, s.Condition + " is active", OPC_CONDITION_EVENT, s.Category, s.Severity);
                }
            }
            return 0;
        }

        /// <summary>
        /// A refresh ends before Refresh returns, so there is never one to cancel.
        /// </summary>
        public int CancelRefresh()
        {
            AppPlugin.Calls.Add("CancelRefresh");
            return AppPlugin.E_FAIL;
        }

        public int GetState(ref bool active, ref int bufferTime, ref int maxSize, ref int clientHandle)
        {
            AppPlugin.Calls.Add("GetState");
            active = this.active;
            bufferTime = this.bufferTime;
            maxSize = this.maxSize;
            clientHandle = this.clientHandle;
            return 0;
        }

        /// <summary>
        /// Each value is changed only when its has-flag is set; the buffer time is revised to at
        /// least 100 ms, the max size to at most 1000 (0: 1000).
        /// </summary>
        public int SetState(bool active, bool hasActive, int bufferTime, bool hasBufferTime, int maxSize, bool hasMaxSize, int clientHandle,
            ref int revisedBufferTime, ref int revisedMaxSize)
        {
            AppPlugin.Calls.Add("SetState(" + hasActive + "," + hasBufferTime + "," + hasMaxSize + ")");
            if (hasActive)
                this.active = active;
            if (hasBufferTime)
                this.bufferTime = Math.Max(bufferTime, 100);
            if (hasMaxSize)
                this.maxSize = maxSize <= 0 || maxSize > 1000 ? 1000 : maxSize;
            this.clientHandle = clientHandle;
            revisedBufferTime = this.bufferTime;
            revisedMaxSize = this.maxSize;
            return 0;
        }

        /// <summary>
        /// A keep-alive time is revised to at least 1000 ms; 0 turns it off.
        /// </summary>
        public int SetKeepAlive(int keepAliveTime, ref int revisedKeepAliveTime)
        {
            AppPlugin.Calls.Add("SetKeepAlive");
            keepAlive = keepAliveTime == 0 ? 0 : Math.Max(keepAliveTime, 1000);
            revisedKeepAliveTime = keepAlive;
            return 0;
        }

        public int GetKeepAlive(ref int keepAliveTime)
        {
            AppPlugin.Calls.Add("GetKeepAlive");
            keepAliveTime = keepAlive;
            return 0;
        }
    }
}
