/*
 * Calls a SOAP product versions service through a WCF channel at the given address, prints the
 * full and current version lists, then the info for one known and one unknown product name, and
 * closes the factory.
 */
using System;
using System.ServiceModel;
using BrateRex.ServiceNet4;

namespace Examples
{
    /// <summary>
    /// A client of the product versions service at the address given: the three operations, then
    /// the info of a product that does not exist.
    /// </summary>
    internal static class VersionsExample
    {
        public static void Run(string address)
        {
            // BasicHttpBinding speaks SOAP 1.1 over plain HTTP, so the service must use a matching
            // binding.
            ChannelFactory<ProductVersionsSoap> factory = new ChannelFactory<ProductVersionsSoap>(new BasicHttpBinding(), new EndpointAddress(address));
            ProductVersionsSoap client = factory.CreateChannel();

            Console.WriteLine("All product versions:");
            foreach (string v in client.GetAllProductVersions(new GetAllProductVersionsRequest()).GetAllProductVersionsResult)
                Console.WriteLine("  " + v);
            Console.WriteLine("Current product versions:");
            foreach (string v in client.GetCurrentProductVersions(new GetCurrentProductVersionsRequest()).GetCurrentProductVersionsResult)
                Console.WriteLine("  " + v);
            Console.WriteLine("Info on OPCDA.NET: " + client.GetProductVersionInfo(new GetProductVersionInfoRequest("OPCDA.NET")).GetProductVersionInfoResult);
            // The quotes around the result make an empty answer visible in the output.
            Console.WriteLine("Info on No Such Product: '" + client.GetProductVersionInfo(new GetProductVersionInfoRequest("No Such Product")).GetProductVersionInfoResult + "'");
            factory.Close();
        }
    }
}
