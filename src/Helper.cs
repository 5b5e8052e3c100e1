namespace Sims2Pack_Installer
{
	public class Helper
	{
		/// <summary>
		/// Language codes of the text lists.
		/// </summary>
		public class StrlLanguageEncoding
		{
			public const byte English = 0x01;
		}
	}
}
