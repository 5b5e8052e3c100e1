using System.Drawing;

namespace Sims2Pack_Installer.Properties
{
	/// <summary>
	/// The main window's icons. The art is missing, so each is a blank placeholder.
	/// </summary>
	internal static class Resources
	{
		internal static Bitmap everything { get { return Blank(); } }

		internal static Bitmap everything_except_hacks { get { return Blank(); } }

		internal static Bitmap house_family { get { return Blank(); } }

		internal static Bitmap house { get { return Blank(); } }

		internal static Bitmap MTS { get { return Blank(); } }

		private static Bitmap Blank()
		{
			return new Bitmap(40, 40);
		}
	}
}
