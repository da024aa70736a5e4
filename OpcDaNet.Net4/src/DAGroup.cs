using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using OPCDA.NET.Controls;

namespace OPCDA.NET
{
    /// <summary>
    /// An OPC DA group: its OPC items and the item sets defined on them.
    /// </summary>
    public class DAGroup
    {
        public List<DAOpcItem> Items = new List<DAOpcItem>();

        /// <summary>
        /// The group's item sets (DAItemSet objects), edited in the designer by the item set editor.
        /// </summary>
        [Editor(typeof(ItemSetCollectionEditor), typeof(UITypeEditor))]
        public ArrayList ItemSets { get; set; } = new ArrayList();
    }

    /// <summary>
    /// An OPC item of a group.
    /// </summary>
    public class DAOpcItem
    {
        public string ItemName;
        public string Alias;
    }

    /// <summary>
    /// A value of an item set: the item it refers to and its alias.
    /// </summary>
    public class DAItemValue
    {
        public string ItemID;
        public string Alias;
    }

    /// <summary>
    /// A named set of item values; an item ID stands in a set at most once.
    /// </summary>
    public class DAItemSet : IEnumerable
    {
        public string Name;
        private ArrayList values = new ArrayList();

        public void Add(DAItemValue value)
        {
            foreach (DAItemValue v in values)
            {
                if (v.ItemID == value.ItemID)
                {
                    throw new ArgumentException("The item " + value.ItemID + " is already in the set " + Name + ".");
                }
            }
            values.Add(value);
        }

        public void Remove(DAItemValue value)
        {
            values.Remove(value);
        }

        public IEnumerator GetEnumerator()
        {
            return values.GetEnumerator();
        }
    }
}
