/*
 * Starts a python3 HTTP script on the port that the service's exe config gives its first client
 * endpoint, and passes it a CSV manifest. It then calls GetManifest through IQServiceClient for
 * product 2 with a cutoff date. The server process and the temp file are removed in finally. Only
 * then are the returned items compared field by field.
 */
using System;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Configuration;
using Dorvodor.USBLink2.IQWS;
using Xunit;

namespace Dorvodor.Tests
{
	public class IqwsTests
	{
		[Fact]
		public void GetManifestReturnsTheProductsItemsNewerThanTheDate()
		{
			// The client's endpoint as the service's config names it, served by the IQ web service stand-in.
			Configuration config = ConfigurationManager.OpenExeConfiguration(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Dorvodor.USBLink2.exe"));
			// The port of this address is given to the script, so the client and the server meet
			// at the endpoint the config declares.
			Uri address = ServiceModelSectionGroup.GetSectionGroup(config).Client.Endpoints[0].Address;
			string manifest = Path.GetTempFileName();
			// There is one header row and three items. Only the first is both product 2 and newer
			// than the cutoff. The second is product 2 but older, and the third belongs to another
			// product.
			File.WriteAllText(manifest, "productID,applicationID,type,major,minor,build,revision,minSysBundle,manditory,date,description,link\n"
				+ "2,4,Firmware,0,16,50,0,3,true,2024-06-03T14:30:00,Inline 7 firmware,http://127.0.0.1/update.rpm\n"
				+ "2,1,Driver,2,1,0,14,3,false,2023-11-20T09:00:00,Driver,http://127.0.0.1/driver.msi\n"
				+ "5,1,Driver,1,9,2,3,1,false,2024-02-28T10:00:00,Legacy driver,http://127.0.0.1/legacy.msi\n");
			using (Process server = Process.Start(new ProcessStartInfo("python3", Path.Combine(StandIn.Root, "stubs", "iqws", "iqws.py") + " " + address.Port + " " + manifest) { UseShellExecute = false }))
			using (IQServiceClient client = new IQServiceClient(new BasicHttpBinding(), new EndpointAddress(address)))
			{
				manifestItem[] updates = null;
				try
				{
					// Calls are retried while the server starts. A CommunicationException counts
					// as not ready, and a return code of 0 counts as success.
					Assert.True(StandIn.WaitFor(() => { try { return client.GetManifest(2, new DateTime(2024, 1, 1), out updates) == 0; } catch (CommunicationException) { return false; } }, 10));
				}
				finally
				{
					// Killing the server in finally means it and the manifest file are removed
					// even when the wait fails.
					server.Kill();
					server.WaitForExit();
					File.Delete(manifest);
				}
				manifestItem item = Assert.Single(updates);
				// Comparing object arrays compares boxed elements with Equals, so each int field
				// must match an int literal.
				Assert.Equal(new object[] { 2, 4, "Firmware", 0, 16, 50, 0, 3, true, new DateTime(2024, 6, 3, 14, 30, 0), "Inline 7 firmware", "http://127.0.0.1/update.rpm" },
					new object[] { item.productID, item.applicationID, item.type, item.major, item.minor, item.build, item.revision, item.minSysBundle, item.manditory, item.date, item.description, item.link });
			}
		}
	}
}
