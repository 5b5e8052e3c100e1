using System;
using System.IO;

namespace S2
{
	/// <summary>
	/// The game's user folder ("My Documents/EA Games/The Sims 2") and the folders in it. Each
	/// folder path ends with a separator, so that a file name can be added to it.
	/// </summary>
	public static class Sims2Directories
	{
		private static string userFolder = DefaultUserFolder();

		private static string DefaultUserFolder()
		{
			string folder = Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "EA Games"), "The Sims 2");
			return Directory.Exists(folder) ? folder : "";
		}

		public static string UserFolder
		{
			get { return userFolder; }
			set { userFolder = value; }
		}

		public static string Downloads { get { return Folder("Downloads"); } }

		public static string LotCatalog { get { return Folder("LotCatalog"); } }

		public static string SavedSims { get { return Folder("SavedSims"); } }

		public static string Teleport { get { return Folder("Teleport"); } }

		private static string Folder(string name)
		{
			return Path.Combine(userFolder, name) + Path.DirectorySeparatorChar;
		}
	}
}
