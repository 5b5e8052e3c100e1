using System.Collections;

namespace Sims2Pack_Installer
{
	public delegate void LoadingCompleteEvent();

	public delegate void ProgressChangedEvent(string msg, int progress);

	/// <summary>
	/// The game's own objects by GUID and the loaded Downloads folder. The game is not read here,
	/// so objdHT stays empty and recolors of its objects show under "Missing object".
	/// </summary>
	public static class PackageStore
	{
		public static Hashtable objdHT = new Hashtable();

		public static S2CINPackageDirectory downloads;

		public static void Initialize(LoadingCompleteEvent complete, ProgressChangedEvent progress, SplashScreen splash)
		{
			downloads = new S2CINPackageDirectory(progress);
			complete();
		}
	}
}
