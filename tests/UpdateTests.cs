/*
 * Tests the update check against a local HTTP server. Serve answers /version.txt with a version
 * string and every other path with a package list. The test points UpdateURL in the ini at that
 * server and checks the reported program version, that packages.txt is replaced, and that the new
 * author info is used. A second check with the current date and version reports nothing new. Once
 * the server is disposed, the check reports that the site cannot be reached.
 */
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Sims2Pack_Installer;
using Xunit;

public class UpdateTests
{
	/// <summary>A local update site serving version.txt and packages.txt.</summary>
	static HttpListener Serve(int port, string version, string list)
	{
		HttpListener site = new HttpListener();
		site.Prefixes.Add("http://127.0.0.1:" + port + "/");
		site.Start();
		Thread thread = new Thread(() =>
		{
			try
			{
				// The loop runs until the listener stops, when GetContext throws and the catch
				// blocks end the thread.
				while (true)
				{
					HttpListenerContext context = site.GetContext();
					byte[] body = Encoding.UTF8.GetBytes(context.Request.Url.AbsolutePath == "/version.txt" ? version : list);
					context.Response.OutputStream.Write(body, 0, body.Length);
					context.Response.Close();
				}
			}
			catch (HttpListenerException) { }
			catch (System.ObjectDisposedException) { }
		});
		// A background thread cannot keep the test process alive after the run.
		thread.IsBackground = true;
		thread.Start();
		return site;
	}

	[Fact]
	public void ANewerListReplacesPackagesTxtAndTheNextCheckIsUpToDate()
	{
		string user = Build.UserFolder();
		// Binding to port 0 lets the system choose a free port; stopping the probe frees that port
		// for the HttpListener.
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint) probe.LocalEndpoint).Port;
		probe.Stop();
		Config.exePath = user;
		Config.iniPath = Path.Combine(user, "S2PCI.ini");
		File.WriteAllText(Config.iniPath, "[CONFIG]\nUpdateURL=http://127.0.0.1:" + port + "\n");
		// The old list date makes the served 2026-12-01 list count as newer.
		File.WriteAllText(Path.Combine(user, "packages.txt"), "2026-01-01\n");
		Config.packageDescription = new S2CIPackageDescription(Path.Combine(user, "packages.txt"), "");
		// The served line is keyed by this md5, so a chair built the same way later matches it.
		string md5 = new S2CPackage(Build.Object("Chair", 1), "chair.package").md5;
		UpdateForm update = new UpdateForm();

		using (Serve(port, "1.2.0", "2026-12-01\n" + md5 + "\tChair\tAnn\t\t\t1.0\tFalse\tA chair\n"))
		{
			string first = update.CheckForUpdates(Config.packageDescription.lastUpdate, "1.0.0");
			Assert.Contains("newer version of the program is available: 1.2.0", first);
			Assert.Contains("package list was updated to 2026-12-01", first);
			// A freshly built chair now gets author Ann, so the downloaded list is in use.
			Assert.Equal("Ann", new S2CPackage(Build.Object("Chair", 1), "chair.package").info.author);
			Assert.StartsWith("2026-12-01", File.ReadAllText(Path.Combine(user, "packages.txt")));

			Assert.Equal("Everything is up to date.", update.CheckForUpdates(Config.packageDescription.lastUpdate, "1.2.0"));
		}
		// The server is disposed by now, so the request fails.
		Assert.StartsWith("Could not reach the update site", update.CheckForUpdates("", "1.2.0"));
	}
}
