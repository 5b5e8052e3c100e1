using System;
using System.IO;
using System.Net;
using System.Text;
using System.Windows.Forms;
using aejw;

namespace Sims2Pack_Installer
{
	/// <summary>
	/// Asks the update site (S2PCI.ini's [CONFIG] UpdateURL) for the newest program version
	/// (version.txt) and its package list (packages.txt), and takes a newer list.
	/// </summary>
	public class UpdateForm : Form
	{
		private Label labelResult;

		public UpdateForm()
		{
			Util.SetUpDialog(this, "Check for updates", 400, 130);
			labelResult = Util.AddLabel(this, "", 12, 12, 376, 74);
			AcceptButton = Util.AddButton(this, "OK", DialogResult.OK, 308, 94);
		}

		public void StartWebUpdate(string lastUpdate, string version)
		{
			labelResult.Text = CheckForUpdates(lastUpdate, version);
			ShowDialog();
		}

		/// <summary>
		/// Replaces packages.txt and reloads the package lists when the site's list is newer than
		/// lastUpdate; gives what was found.
		/// </summary>
		internal string CheckForUpdates(string lastUpdate, string version)
		{
			string url = new cIni(Config.iniPath).ReadValue("CONFIG", "UpdateURL");
			if (url == "") return "No update site is set: UpdateURL in S2PCI.ini.";
			if (!url.EndsWith("/")) url += "/";
			try
			{
				using (WebClient client = new WebClient())
				{
					client.Encoding = Encoding.UTF8;
					string newest = client.DownloadString(url + "version.txt").Trim();
					string list = client.DownloadString(url + "packages.txt");
					string listDate = new StringReader(list).ReadLine().Trim();
					StringBuilder found = new StringBuilder();
					if (new Version(newest) > new Version(version))
					{
						found.AppendLine("A newer version of the program is available: " + newest + ".");
					}
					if (string.CompareOrdinal(listDate, lastUpdate) > 0)
					{
						string packagesFile = Path.Combine(Config.exePath, "packages.txt");
						File.WriteAllText(packagesFile, list);
						Config.packageDescription = new S2CIPackageDescription(packagesFile, Path.Combine(Config.exePath, "localpackages.txt"));
						found.AppendLine("The package list was updated to " + listDate + ".");
					}
					return (found.Length == 0) ? "Everything is up to date." : found.ToString();
				}
			}
			catch (Exception e)
			{
				return "Could not reach the update site " + url + "\n" + e.Message;
			}
		}
	}
}
