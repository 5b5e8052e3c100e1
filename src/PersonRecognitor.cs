/*
 * Recognizes a person package: isRecognized becomes true as soon as any fed entry of resource type
 * 0x4F424A44 is an object definition with Data.Type 2, and it stays true for the rest of the feed.
 * getInfo returns info typed as a person with an empty name.
 */
namespace Sims2Pack_Installer
{
	
	public class PersonRecognitor : BasicRecognitor
	{
		private bool _objd;
		private S2CIPackageInfo pInfo;
		public PersonRecognitor()
		{
			_objd = false;
			pInfo = new S2CIPackageInfo("");
			pInfo.packageType = PackageTypes.ptPerson;
		}
		#region Члены ISimsRecognitor
		
		public override void Feed(PackageEntry entry) 
		{
			if (entry.TypeID == 0x4F424A44)
			{
				if (entry.file != null)
				{
					if (entry.file is DatGen.Types.TS2.nOBJD)
					{
						DatGen.Types.TS2.nOBJD objd = entry.file as DatGen.Types.TS2.nOBJD;
						if (objd.Data.Type == 2) _objd = true;
					}
				}
			}
		}

		public override bool isRecognized()
		{
			return (_objd);
		}
		
		public override S2CIPackageInfo getInfo()
		{
			return this.pInfo;
		}
		#endregion
	}
}
