/*
 * Recognizes floor, wall and terrain paint packages from entries fed one at a time. Before
 * isRecognized returns true, it must have seen a texture, a string list with instance 0x7b, an
 * object XML with a "type" property, and either a material definition or an entry of type
 * 0x4DCADB7E. Unlike the career and person recognitors, the constructor does not set a package
 * type. The type is filled in only when the XML's "type" value is "floor", "wall" or
 * "terrainPaint".
 */
using System;

namespace Sims2Pack_Installer
{
	
	public class FloorWallPaintRecognitor : BasicRecognitor
	{
		private bool _texture;
		private bool _catDesc;
		private bool _matDef;
		private bool _objectXML;
		private bool _floorPaint;
		private S2CIPackageInfo pInfo;
		public FloorWallPaintRecognitor()
		{
			_texture = false;
			_catDesc = false;
			_matDef = false;
			_objectXML = false;
			_floorPaint = false;
			pInfo = new S2CIPackageInfo("");
		}
		#region Члены ISimsRecognitor
		
		public override void Feed(PackageEntry entry) 
		{
			switch(entry.TypeID) 
			{
				case 0x1C4A276C:
					_texture = true;
					break;
				case 0x53545223:
					// Only instance 0x7b string lists are used; any other instance leaves the
					// name, the description and the flag untouched.
					if (entry.InstanceID != 0x7b)
						break;
					
					if (entry.file == null)
					{
						entry.file = new DatGen.Types.TS2.STRL();
						(entry.file as DatGen.DBPF.IO.Unknown).Load(entry.RawData);
					}

					if (entry.file is DatGen.Types.TS2.STRL)
					{
						DatGen.Types.TS2.STRL strl = entry.file as DatGen.Types.TS2.STRL;
						int langNum = strl.Languages.IndexOfCode(Helper.StrlLanguageEncoding.English);
						if (langNum == -1)
							langNum = 0;
						if(strl.Languages.Count > langNum) 
						{
							// Инфо о классе СТРЛ можно узнать здесь https://www.modthesims.info/siteengine/activity.php?w=page&id=21&dlid=7847
							// значения items приведены к тому, как в Sims2Pack. Он чаще других используется моддерами
							string name = strl.Languages[langNum].Items[0].Value;
							if ((name != null) && ("" != name)) pInfo.name = name; 
							if (strl.Languages[langNum].Items.Count > 1)
							{
								// This assigns rather than appends, so a catalog placement note
								// added by an XML entry fed earlier is replaced when the string
								// list comes later.
								pInfo.description = strl.Languages[langNum].Items[1].Value; //console text
							}

							_catDesc = true;
						}
					}
					break;

				case 0x49596978:
					_matDef = true;
					break;
				case 0x4DCADB7E:
				case 0xCCA8E925:
					// Both XML types share this branch, but only 0x4DCADB7E counts as floor paint
					// for the either-or test in isRecognized.
					if (entry.TypeID == 0x4DCADB7E)
						_floorPaint = true;
					if (entry.file is DatGen.Types.TS2.EXMP)
					{
						DatGen.Types.TS2.EXMP exmp = entry.file as DatGen.Types.TS2.EXMP;
						if (exmp.Properties.HasProperty("type"))
						{
							_objectXML = true;
							switch(exmp.Properties.GetByName("type").StringValue) 
							{
								case "floor":
									pInfo.packageType = PackageTypes.ptFloor;
									break;
								case "wall":
									pInfo.packageType = PackageTypes.ptWallpaper;
									break;
								case "terrainPaint":
									pInfo.packageType = PackageTypes.ptTerrainPaint;
									break;
							}
						}
						if (exmp.Properties.HasProperty("subsort"))
						{
							String str = exmp.Properties.GetByName("subsort").StringValue;
							pInfo.description += "\n Catalog placement: " + str;
						}
					}
					break;
			}
		}

		public override bool isRecognized()
		{
			return (_catDesc && _objectXML && _texture && (_matDef || _floorPaint));
		}
		

		public override S2CIPackageInfo getInfo()
		{

			return this.pInfo;
		}
		#endregion
	}
}
