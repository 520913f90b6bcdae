using System;
using Dorvodor.USBLink2.IQWS;

/// <summary>
/// Prints the IQ web service's version, its time and the manifest items of a product newer than a
/// date: IqwsExample PRODUCT-ID DATE (e.g. 2 2024-01-01).
/// </summary>
static class IqwsExample
{
    static void Main(string[] args)
    {
        using (IQServiceClient client = new IQServiceClient())
        {
            Console.WriteLine("Service version: " + client.getWSVer());
            Console.WriteLine("Server time: " + client.getServerTime());
            manifestItem[] updates;
            int result = client.GetManifest(int.Parse(args[0]), DateTime.Parse(args[1]), out updates);
            Console.WriteLine("Manifest result {0}, {1} item(s):", result, updates.Length);
            foreach (manifestItem item in updates)
            {
                Console.WriteLine("  {0} {1} {2}.{3}.{4}.{5} ({6:yyyy-MM-dd}, application {7}, mandatory {8}): {9}", item.type, item.description,
                    item.major, item.minor, item.build, item.revision, item.date, item.applicationID, item.manditory, item.link);
            }
        }
    }
}
