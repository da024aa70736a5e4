namespace OPCDA.NET
{
    /// <summary>
    /// One OPC item property: its property ID and its value.
    /// </summary>
    public class Property
    {
        public int ID;
        public object Value;
    }
}
