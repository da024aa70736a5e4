/*
 * Builds a BrowseElement for an item with three properties and one for a branch without
 * properties, and prints each through Print. Print reads property 2 as the value and also prints
 * what the element's data type and access rights getters give.
 */
using System;
using OPCDA.NET;

namespace Examples
{
    /// <summary>
    /// Reads an item's value, data type and access rights from the properties of a BrowseElement.
    /// </summary>
    internal static class BrowseExample
    {
        public static void Run()
        {
            BrowseElement element = new BrowseElement();
            element.Name = "Level";
            element.ItemID = "Tank1.Level";
            element.IsItem = true;
            // Property 1 holds VARTYPE code 5, which types.ConvertToSystemType maps to double.
            // Property 5 holds 3, which is OPC_READABLE | OPC_WRITEABLE.
            element.Properties = new Property[] {
                new Property { ID = 1, Value = (short)5 },
                new Property { ID = 2, Value = 42.5 },
                new Property { ID = 5, Value = 3 } };
            Print(element);

            // The branch gets no Properties, so Print shows how the same getters behave on an
            // element without any.
            BrowseElement branch = new BrowseElement();
            branch.Name = "Tank1";
            branch.ItemID = "Tank1";
            branch.HasChildren = true;
            Print(branch);
        }

        private static void Print(BrowseElement element)
        {
            Property value = element.GetProperty(2);
            Console.WriteLine(element.ItemID + ":");
            // A null result from GetProperty is printed as a placeholder instead of being
            // dereferenced.
            Console.WriteLine("  value:         " + (value == null ? "(no property 2)" : value.Value.ToString()));
            Console.WriteLine("  data type:     " + element.GetPropertyDatatype());
            Console.WriteLine("  access rights: " + element.GetPropertyAccessRights());
        }
    }
}
