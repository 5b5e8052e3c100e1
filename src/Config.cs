/*
 * Loads application settings into static fields that other code reads after LoadConfig runs. It
 * derives the temp folder and the executable's directory, reads S2PCI.ini beside the executable,
 * and builds the package description from two text files in that same directory. Any exception is
 * caught and shown in a message box, so fields assigned after the failing step keep their prior
 * values.
 */
using System;

using System.IO;
using System.Windows.Forms;

using simpe;
using aejw;
using S2;
using Config = Sims2Pack_Installer.Config;

namespace Sims2Pack_Installer
{
	public class Config
	{
		public static bool updatingFilelist = false;

		public static bool AutoInstallLotFiles;

		public static string exePath;
		public static string tempFolder;
		public static string iniPath;
		private static string saveGamePath;
		public static S2CIPackageDescription packageDescription;

		public static FileExistsWarningDialog fileExistsWarningDialog;

		public static void LoadConfig()
		{
			try
			{
				tempFolder = Path.GetTempPath() + @"s2pci" + Path.DirectorySeparatorChar;
				fileExistsWarningDialog = new FileExistsWarningDialog();

				string s = System.Windows.Forms.Application.ExecutablePath;
				exePath = Path.GetDirectoryName(s);

				iniPath = exePath + Path.DirectorySeparatorChar + "S2PCI.ini";
				cIni ini = new cIni(iniPath);

				saveGamePath = ini.ReadValue("CONFIG", "SaveGamePath");
				// An empty value keeps the user folder that Sims2Directories already holds.
				if (saveGamePath != "")
				{
					Sims2Directories.UserFolder = saveGamePath;
				}

				// Only "True" or "False" is read, ignoring case. Other text counts as False.
				bool.TryParse(ini.ReadValue("CONFIG", "AutoInstallLotFiles", "False"), out AutoInstallLotFiles);

				string localpkgFile = exePath + Path.DirectorySeparatorChar + "packages.txt";
				string localpkgFile2 = exePath + Path.DirectorySeparatorChar + "localpackages.txt";

				packageDescription = new S2CIPackageDescription(localpkgFile, localpkgFile2);
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.ToString());
			}
		}

		public Config()
		{
		}
	}
}
