using System;

namespace OPC
{
    public class types
    {
        private const short VT_ARRAY = 0x2000;

        /// <summary>
        /// Maps an OPC canonical data type (a COM VARTYPE code) to its System.Type; VT_ARRAY added
        /// to a code gives an array of that type.
        /// </summary>
        public static Type ConvertToSystemType(short vt)
        {
            if ((vt & VT_ARRAY) != 0)
            {
                return ConvertToSystemType((short)(vt & ~VT_ARRAY)).MakeArrayType();
            }
            switch (vt)
            {
                case 2: return typeof(short);
                case 3: return typeof(int);
                case 4: return typeof(float);
                case 5: return typeof(double);
                case 6: return typeof(decimal);
                case 7: return typeof(DateTime);
                case 8: return typeof(string);
                case 11: return typeof(bool);
                case 12: return typeof(object);
                case 16: return typeof(sbyte);
                case 17: return typeof(byte);
                case 18: return typeof(ushort);
                case 19: return typeof(uint);
                case 20: return typeof(long);
                case 21: return typeof(ulong);
            }
            throw new ArgumentException("Unsupported VARTYPE " + vt);
        }
    }
}
