using System.Collections;

namespace Sims2Pack_Installer
{
	/// <summary>
	/// A CollectionBase wrapper that stores and returns S2CPackage items by index.
	/// </summary>
	public class S2CPackageList : CollectionBase
	{
		public S2CPackage this[int index]
		{
			get { return (S2CPackage) List[index]; }
		}

		public int Add(S2CPackage value) { return (List.Add(value)); }
	}
}
