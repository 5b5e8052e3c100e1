namespace Sims2Pack_Installer
{
	/// <summary>
	/// Package info of a catalog object or recolor: the object's GUID, catalog sorts and model.
	/// </summary>
	public class S2CObjectPackageInfo : S2CIPackageInfo
	{
		public uint _guid;
		public uint _roomSort;
		public uint _funcSort;
		public string _modelName;

		public S2CObjectPackageInfo() : base("")
		{
		}
	}
}
