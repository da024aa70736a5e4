using System.ComponentModel;

namespace ServiceManager
{
    public class Win32Errors
    {
        /// <summary>
        /// The system's message text for a Win32 error code.
        /// </summary>
        public static string GetText(int errorCode)
        {
            return new Win32Exception(errorCode).Message;
        }
    }
}
