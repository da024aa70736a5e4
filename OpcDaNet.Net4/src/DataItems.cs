/*
 * Holds the data passed around when browsing an OPC DA server and when it requests shutdown: an
 * event argument carrying the shutdown reason text, and a browse element whose Properties array is
 * searched by numeric ID to read its datatype and access rights.
 */
using System;

namespace OPCDA.NET
{
    public class ShutdownRequestEventArgs: EventArgs
    {
        public string shutdownReason;
        /// <summary>
        /// Internal, so only code in this assembly can raise it.
        /// </summary>
        internal ShutdownRequestEventArgs(string shutdownReasonp)
        {
            shutdownReason = shutdownReasonp;
        }
    }
    public class BrowseElement
    {
        public string Name = null;
        public string ItemID = null;
        public bool IsItem = false;
        public bool HasChildren = false;
        public int Error = 0;
        public Property[] Properties = null;
        /// <summary>
        /// Returns the first property whose ID matches, or null if Properties is null or nothing
        /// matches.
        /// </summary>
        public Property GetProperty(int id)
        {
            if (Properties != null)
            {
                foreach (Property p in Properties)
                {
                    if (p.ID == id)
                    {
                        return p;
                    }
                }
            }
            return null;
        }
        public Type GetPropertyDatatype()
        {
            // Stays typeof(void) if no ID 1 property exists or its value fails the Int16
            // conversion or mapping.
            Type dt = typeof(void);
            if (Properties != null)
            {
                foreach (Property p in Properties)
                {
                    if (p.ID == 1)
                    {
                        try { dt = OPC.types.ConvertToSystemType(Convert.ToInt16(p.Value)); } catch { }
                        break;
                    }
                }
            }
            return dt;
        }
        public OPCDA.OPCACCESSRIGHTS GetPropertyAccessRights()
        {
            // Stays zero if ID 5 is absent or the unboxing cast throws, since exceptions are
            // swallowed.
            OPCDA.OPCACCESSRIGHTS ac = 0;
            if (Properties != null)
            {
                foreach (Property p in Properties)
                {
                    if (p.ID == 5)
                    {
                        try { ac = (OPCDA.OPCACCESSRIGHTS)(object)p.Value; } catch { }
                        break;
                    }
                }
            }
            return ac;
        }
    }
}
