/*
 * Runs the example named by the first argument and returns 0, or prints the usage line and returns
 * 1 when no name or an unknown name is given.
 */
using System;

namespace Examples
{
    /// <summary>
    /// Runs the example named by the first argument.
    /// </summary>
    internal static class Program
    {
        [STAThread]
        private static int Main(string[] args)
        {
            string name = args.Length > 0 ? args[0] : "";
            switch (name)
            {
                case "browse": BrowseExample.Run(); return 0;
                case "itemsets": ItemSetsExample.Run(); return 0;
                // This example reads the service address from the second argument, so it needs two
                // arguments.
                case "versions": VersionsExample.Run(args[1]); return 0;
                case "wizard": WizardExample.Run(); return 0;
                case "opcserver": OpcServerExample.Run(); return 0;
            }
            Console.WriteLine("usage: Examples.exe browse | itemsets | versions ADDRESS | wizard | opcserver");
            return 1;
        }
    }
}
