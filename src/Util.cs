using System.IO;

namespace Sims2Pack_Installer
{
	public class Util
	{
		/// <summary>
		/// The last folder name of a path, for example "B" for "C:\A\B\".
		/// </summary>
		public static string getFolderName(string path)
		{
			return Path.GetFileName(path.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar));
		}
	}
}
