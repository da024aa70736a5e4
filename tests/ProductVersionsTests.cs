/*
 * Hosts ProductVersionsService at a loopback HTTP address, reading a tab-separated file that each
 * test writes, and calls it through a ChannelFactory channel with BasicHttpBinding. The
 * constructor writes the file, picks a port, opens the host and creates the client. Dispose aborts
 * the factory and then closes the host.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.ServiceModel;
using BrateRex.ServiceNet4;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The contract's operations through a ChannelFactory channel, against the stand-in service
    /// hosted on a free loopback port with the test's own data.
    /// </summary>
    public class ProductVersionsTests : IDisposable
    {
        private readonly ServiceHost host;
        private readonly ChannelFactory<ProductVersionsSoap> factory;
        private readonly ProductVersionsSoap client;

        public ProductVersionsTests()
        {
            string data = Path.Combine(Run.TempDir(), "products.txt");
            // The header line starts with # and does not appear in any result. Alpha has two
            // releases so the tests can check that 1.10.0 counts as newer than 1.9.0, which an
            // ordinal string comparison would get wrong.
            File.WriteAllLines(data, new[] {
                "# product\tversion\tdate\tnotes",
                "Alpha\t1.9.0\t2020-01-01\tfirst",
                "Alpha\t1.10.0\t2021-02-02\tsecond",
                "Beta\t3.0\t2019-05-05\tonly" });
            // Binding to port 0 lets the system choose a free port. The listener is stopped at
            // once so the service host can bind that port.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            string address = "http://127.0.0.1:" + port + "/Utilities/ProductVersions";
            host = ProductVersionsService.ProductVersionsService.Open(address, data);
            factory = new ChannelFactory<ProductVersionsSoap>(new BasicHttpBinding(), new EndpointAddress(address));
            client = factory.CreateChannel();
        }

        public void Dispose()
        {
            factory.Abort();
            host.Close();
        }

        [Fact]
        public void AllProductVersionsListsEveryRelease()
        {
            // Every data line in file order, as product and version joined by a space.
            Assert.Equal(new[] { "Alpha 1.9.0", "Alpha 1.10.0", "Beta 3.0" },
                client.GetAllProductVersions(new GetAllProductVersionsRequest()).GetAllProductVersionsResult);
        }

        [Fact]
        public void CurrentProductVersionsGivesTheNewestOfEachProduct()
        {
            Assert.Equal(new[] { "Alpha 1.10.0", "Beta 3.0" },
                client.GetCurrentProductVersions(new GetCurrentProductVersionsRequest()).GetCurrentProductVersionsResult);
        }

        [Fact]
        public void ProductVersionInfoGivesTheNewestReleaseOrNothing()
        {
            // The newest release's version, date and notes appear in the returned text.
            string info = client.GetProductVersionInfo(new GetProductVersionInfoRequest("Alpha")).GetProductVersionInfoResult;
            Assert.Contains("1.10.0", info);
            Assert.Contains("2021-02-02", info);
            Assert.Contains("second", info);
            // An unknown product gives an empty string.
            Assert.Equal("", client.GetProductVersionInfo(new GetProductVersionInfoRequest("Gamma")).GetProductVersionInfoResult);
        }
    }
}
