/*
 * Checks how BrowseElement reads an item's properties by ID. GetProperty returns the first
 * Property with a matching ID, or null if there is none. GetPropertyDatatype turns property 1's
 * numeric type code into a System type, and GetPropertyAccessRights reads property 5 as rights
 * flags. Values that do not convert give void and no rights.
 */
using System;
using OPCDA.NET;
using Xunit;

namespace Tests
{
    public class OpcDaNetTests
    {
        private static BrowseElement Element(params Property[] properties)
        {
            BrowseElement e = new BrowseElement();
            e.Properties = properties;
            return e;
        }

        [Fact]
        public void ItemPropertiesGiveValueDataTypeAndAccessRights()
        {
            BrowseElement e = Element(
                new Property { ID = 1, Value = (short)5 },
                new Property { ID = 2, Value = 42.5 },
                new Property { ID = 5, Value = 3 });
            Assert.Equal(42.5, e.GetProperty(2).Value);
            Assert.Equal(typeof(double), e.GetPropertyDatatype());
            // Property 5 holds 3, which gives readable and writeable.
            Assert.Equal(OPCDA.OPCACCESSRIGHTS.OPC_READABLE | OPCDA.OPCACCESSRIGHTS.OPC_WRITEABLE, e.GetPropertyAccessRights());
        }

        [Fact]
        public void FirstMatchWinsWhenIdsRepeat()
        {
            BrowseElement e = Element(
                new Property { ID = 1, Value = 8 }, new Property { ID = 1, Value = 3 },
                new Property { ID = 5, Value = 1 }, new Property { ID = 5, Value = 2 });
            Assert.Equal(8, e.GetProperty(1).Value);
            // Only the first of each repeated ID counts: 8 for ID 1 gives string, and 1 for ID 5
            // gives readable only.
            Assert.Equal(typeof(string), e.GetPropertyDatatype());
            Assert.Equal(OPCDA.OPCACCESSRIGHTS.OPC_READABLE, e.GetPropertyAccessRights());
        }

        [Fact]
        public void NoPropertiesGiveNullVoidAndNoRights()
        {
            BrowseElement e = new BrowseElement();
            Assert.Null(e.GetProperty(2));
            Assert.Equal(typeof(void), e.GetPropertyDatatype());
            Assert.Equal((OPCDA.OPCACCESSRIGHTS)0, e.GetPropertyAccessRights());
        }

        [Fact]
        public void UnconvertibleValuesGiveVoidAndNoRights()
        {
            // A string type code and a short rights value both fail to convert.
            BrowseElement e = Element(new Property { ID = 1, Value = "not a type" }, new Property { ID = 5, Value = (short)3 });
            Assert.Equal(typeof(void), e.GetPropertyDatatype());
            Assert.Equal((OPCDA.OPCACCESSRIGHTS)0, e.GetPropertyAccessRights());
            // An int that maps to no type also gives void.
            Assert.Equal(typeof(void), Element(new Property { ID = 1, Value = 99 }).GetPropertyDatatype());
        }

        [Fact]
        public void ArrayFlagGivesArrayOfTheElementType()
        {
            Assert.Equal(typeof(int), OPC.types.ConvertToSystemType(3));
            // 0x2003 is code 3 with the 0x2000 array flag added, so int becomes int[]; 0x200C
            // likewise gives object[].
            Assert.Equal(typeof(int[]), OPC.types.ConvertToSystemType(0x2003));
            Assert.Equal(typeof(DateTime[]), OPC.types.ConvertToSystemType(0x2007));
            Assert.Equal(typeof(object[]), Element(new Property { ID = 1, Value = 0x200C }).GetPropertyDatatype());
        }
    }
}
