namespace SimsDirectories
{
	/// <summary>
	/// One of the game's own objects, as PackageStore keeps them by GUID.
	/// </summary>
	public class maxisObject
	{
		public string ObjectName;
	}
}
