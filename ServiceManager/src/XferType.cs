/*
 * Declares a serializable int-backed enumeration whose five members take the values one to five.
 */
using System;

namespace ServiceManager
{
    [Serializable()]
    public enum XferType : int
    {
        /// <summary>
        /// Numbering starts at one, so a default zero value matches no member.
        /// </summary>
        T1a = 1,
        T2a = 2,
        T2b = 3,
        T3a = 4,
        T3b = 5
    }
}
