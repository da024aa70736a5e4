using System.IO;
using System.Reflection;

/// <summary>
/// The callbacks of the native server that the plug-in calls.
/// </summary>
public class AppCallback
{
    public static bool inShutdown = false;

    /// <summary>
    /// The running server's instance name: the entry program's file name without its extension.
    /// </summary>
    public string mGetServerInstanceInfo()
    {
        return Path.GetFileNameWithoutExtension(Assembly.GetEntryAssembly().Location);
    }
}
