namespace Sims2Pack_Installer
{
	/// <summary>
	/// The downloads browser that the splash screen opens: the main window in browse mode.
	/// </summary>
	internal class DownloadsBrowseForm : WinFormMain
	{
		public SplashScreen splash;
	}
}
