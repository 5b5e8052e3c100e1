using System;

namespace Sims2Pack_Installer
{
	public class GameObjectRecognitor : BasicRecognitor
	{
		private bool _objdFile;
		private bool _catDesc;
		private S2CObjectPackageInfo pInfo;
		public GameObjectRecognitor()
		{
			this._objdFile = false;
			this._catDesc = false;
			pInfo = new S2CObjectPackageInfo();
			pInfo.packageType = PackageTypes.ptObject;
		}
		#region Члены ISimsRecognitor
		
		public override void Feed(PackageEntry entry) 
		{

			if (entry.file is DatGen.Types.TS2.nOBJD) 
			{
				DatGen.Types.TS2.nOBJD objd = entry.file as DatGen.Types.TS2.nOBJD;

				// Only these object types count as buyable objects; any other type leaves the
				// package unrecognized here.
				if (	(objd.Data.Type == 5) //Хобби
					|	(objd.Data.Type == 8) //Скиллы
					|	(objd.Data.Type == 11) //Телефоны?
					|	(objd.Data.Type == 12) //Нечто, добавленное в Bon Voyage и World Adventures
					|	(objd.Data.Type == 4) //Все, что касается объекта недвижимости
					|	(objd.Data.Type == 10) //Нечто, добавленное в Университете
					|	(objd.Data.Type == 9) //Растения
					)
				{
					_objdFile = true;
					string name = objd.Data.Name;
					// The first non-empty object name wins, but a later catalog string name still
					// overwrites it.
					if ((pInfo.name == null) || ("" == pInfo.name))
					{
						if ((name != null) && ("" != name)) pInfo.name = name; 
					}

					// Catalog placement is copied only when both sort flags are set, and the last
					// qualifying object wins.
					if ((objd.Data.Flag_FuncSort != 0) && (objd.Data.Flag_RoomSort != 0))
					{
						pInfo._guid = objd.Data.GUID;
						pInfo._roomSort = objd.Data.Flag_RoomSort;
						pInfo._funcSort = objd.Data.Flag_FuncSort;
					}
				}
			}
			if((entry.TypeID == 0x43545353)) 
			{
				if (entry.file == null)
				{
					// The string table is parsed lazily and stored back on the entry, so other
					// recognitors fed the same entry reuse it.
					entry.file = new DatGen.Types.TS2.STRL();
					(entry.file as DatGen.DBPF.IO.Unknown).Load(entry.RawData);
				}
	
				if (entry.file is DatGen.Types.TS2.STRL)
				{
					DatGen.Types.TS2.STRL strl = entry.file as DatGen.Types.TS2.STRL;
					// Prefers language code 1 and falls back to the first language; an empty table
					// sets nothing.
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
							pInfo.description = strl.Languages[langNum].Items[1].Value; //console text

						_catDesc = true;
					}
				}
			}
			// Only instance 133 of this string type supplies the model name.
			if((entry.TypeID == 0x53545223) && (entry.InstanceID == 133)) 
			{
				if (entry.file == null)
				{
					entry.file = new DatGen.Types.TS2.STRL();
					(entry.file as DatGen.DBPF.IO.Unknown).Load(entry.RawData);
				}
	
				if (entry.file is DatGen.Types.TS2.STRL)
				{
					DatGen.Types.TS2.STRL strl = entry.file as DatGen.Types.TS2.STRL;
					// Инфо о классе СТРЛ можно узнать здесь https://www.modthesims.info/siteengine/activity.php?w=page&id=21&dlid=7847
					// значения items приведены к тому, как в Sims2Pack. Он чаще других используется моддерами
					int langNum = strl.Languages.IndexOfCode(Helper.StrlLanguageEncoding.English);
					if (langNum == -1)
						langNum = 0;
					if((strl.Languages.Count > langNum) && (strl.Languages[langNum].Items.Count > 1)) 
						pInfo._modelName = strl.Languages[langNum].Items[1].Value; //а вдруг я где-то просчитался, так его, чтобы запомнить
				}
			}
						
			if(entry.file is DatGen.Types.TS2.Global) 
			{
				DatGen.Types.TS2.Global global = entry.file as DatGen.Types.TS2.Global;
				// Only food globals retype the package; the object flags still decide recognition.
				switch(global.Data) 
				{
					case "Food_Globals": 
						pInfo.packageType = PackageTypes.ptFood;
						break;
				}
			}
		}

		public override bool isRecognized()
		{

			// Needs both a qualifying object and a catalog description, in any order.
			return (_objdFile && _catDesc);
		}
		

		public override S2CIPackageInfo getInfo()
		{

			return this.pInfo;
		}
		#endregion
	}
}
