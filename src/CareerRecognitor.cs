/*
 * Recognizes a career package by watching every entry fed to it for three things: an object
 * definition whose Data.Type is 7, a global whose Data is "JobDataGlobals", and a string list of
 * type 0x43545353. Each match raises its own flag, so the entries can arrive in any order.
 * isRecognized reports true only once all three flags are set. The package info is typed as a
 * career in the constructor and takes its name from the string list.
 */
namespace Sims2Pack_Installer
{
	
	public class CareerRecognitor : BasicRecognitor
	{
		private bool _objd;
		private bool _globals;
		private bool _catDesc;
		private S2CIPackageInfo pInfo;
		public CareerRecognitor()
		{
			this._objd = false;
			this._globals = false;
			this._catDesc = false;
			pInfo = new S2CIPackageInfo("");
			pInfo.packageType = PackageTypes.ptCareer;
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
						if (objd.Data.Type == 7) _objd = true;
					}
				}
			}

			if (entry.TypeID == 0x474C4F42)
			{
				if (entry.file != null)
				{
					if (entry.file is DatGen.Types.TS2.Global)
					{
						DatGen.Types.TS2.Global global = entry.file as DatGen.Types.TS2.Global;
						if (global.Data == "JobDataGlobals") _globals = true;
					}
				}
			}

			if((entry.TypeID == 0x43545353)) 
			{
				if (entry.file == null)
				{
					entry.file = new DatGen.Types.TS2.STRL();
					(entry.file as DatGen.DBPF.IO.Unknown).Load(entry.RawData);
				}
	
				if ((entry.file != null) && (entry.file is DatGen.Types.TS2.STRL))
				{
					DatGen.Types.TS2.STRL strl = entry.file as DatGen.Types.TS2.STRL;
					// Prefers the English table. When there is none, IndexOfCode gives -1 and the
					// first table is used instead, so a list with zero tables fails the Count
					// check below (0 > 0) and is skipped.
					int langNum = strl.Languages.IndexOfCode(Helper.StrlLanguageEncoding.English);
					if (langNum == -1)
						langNum = 0;
					if(strl.Languages.Count > langNum) 
					{

						// Инфо о классе СТРЛ можно узнать здесь https://www.modthesims.info/siteengine/activity.php?w=page&id=21&dlid=7847
						// значения items приведены к тому, как в Sims2Pack. Он чаще других используется моддерами
						string name = strl.Languages[langNum].Items[0].Value;
						if ((name != null) && ("" != name)) pInfo.name = name; 
						_catDesc = true;
					}
				}
			}
			
		}

		public override bool isRecognized()
		{

			return (_objd && _globals && _catDesc);
		}
		

		public override S2CIPackageInfo getInfo()
		{

			return this.pInfo;
		}
		#endregion
	}
}
