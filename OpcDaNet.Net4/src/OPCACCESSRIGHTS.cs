namespace OPCDA
{
    /// <summary>
    /// Access rights of an OPC item, as property 5 gives them.
    /// </summary>
    public enum OPCACCESSRIGHTS : int
    {
        OPC_READABLE = 1,
        OPC_WRITEABLE = 2
    }
}
