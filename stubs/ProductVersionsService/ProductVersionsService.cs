// Stand-in for Melbenor's product versions web service, which can't be had here: it hosts the
// ProductVersionsSoap contract with BasicHttpBinding and computes every answer from a data file of
// products, their versions, release dates and notes (products.txt beside it, tab separated).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.ServiceModel;
using BrateRex.ServiceNet4;

namespace ProductVersionsService
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single)]
    public class ProductVersionsService : ProductVersionsSoap
    {
        private class Release
        {
            public string Product;
            public Version Version;
            public string Date;
            public string Notes;
        }

        private readonly List<Release> releases = new List<Release>();

        public ProductVersionsService(string dataFile)
        {
            foreach (string line in File.ReadAllLines(dataFile))
            {
                if (line.Trim().Length == 0 || line.StartsWith("#"))
                    continue;
                string[] f = line.Split('\t');
                releases.Add(new Release { Product = f[0], Version = new Version(f[1]), Date = f[2], Notes = f.Length > 3 ? f[3] : "" });
            }
        }

        private IEnumerable<Release> Newest()
        {
            return releases.GroupBy(r => r.Product).Select(g => g.OrderByDescending(r => r.Version).First());
        }

        public GetAllProductVersionsResponse GetAllProductVersions(GetAllProductVersionsRequest request)
        {
            return new GetAllProductVersionsResponse(releases.Select(r => r.Product + " " + r.Version).ToArray());
        }

        public GetProductVersionInfoResponse GetProductVersionInfo(GetProductVersionInfoRequest request)
        {
            Release r = Newest().FirstOrDefault(n => n.Product == request.productName);
            return new GetProductVersionInfoResponse(r == null ? "" : r.Product + " " + r.Version + ", released " + r.Date + ": " + r.Notes);
        }

        public GetCurrentProductVersionsResponse GetCurrentProductVersions(GetCurrentProductVersionsRequest request)
        {
            return new GetCurrentProductVersionsResponse(Newest().Select(r => r.Product + " " + r.Version).ToArray());
        }

        /// <summary>
        /// Hosts the service at the address given; it runs until Enter is pressed.
        /// </summary>
        public static ServiceHost Open(string address, string dataFile)
        {
            ServiceHost host = new ServiceHost(new ProductVersionsService(dataFile));
            host.AddServiceEndpoint(typeof(ProductVersionsSoap), new BasicHttpBinding(), address);
            host.Open();
            return host;
        }

        private static int Main(string[] args)
        {
            if (args.Length != 1)
            {
                Console.WriteLine("usage: ProductVersionsService.exe http://127.0.0.1:8734/Utilities/ProductVersions");
                return 1;
            }
            string dataFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "products.txt");
            ServiceHost host = Open(args[0], dataFile);
            Console.WriteLine("Product versions service at " + args[0] + ", answering from " + dataFile + ". Press Enter to stop.");
            Console.ReadLine();
            host.Close();
            return 0;
        }
    }
}
