namespace Sims2Pack_Installer
{
	/// <summary>
	/// Аннотация к интерфейсу - предоставляет возможно эвристический способ распознать тип файла
	/// </summary>
	public class CollectionRecognitor : BasicRecognitor
	{
		private bool _collectionFile;
		private bool _family;
		private S2CIPackageInfo pInfo;
		public CollectionRecognitor()
		{
			this._collectionFile = false;
			this._family = false;
			pInfo = new S2CIPackageInfo("");
			pInfo.packageType = PackageTypes.ptCollection;
		}
		#region Члены ISimsRecognitor
		
		public override void Feed(PackageEntry entry) 
		{
			// Any family entry vetoes the package as a collection, whatever order the entries
			// arrive in.
			if (entry.TypeID == 0x46414D49) _family = true;
			if (entry.TypeID == 0x6C4F359D) _collectionFile = true;
			// Only the first string of the first language is read here; an entry with no parsed
			// file or no strings leaves the name unset.
			if ((entry.file != null) && (entry.TypeID == 0x53545223) && (entry.file is DatGen.Types.TS2.STRL) && ((entry.file as DatGen.Types.TS2.STRL).Languages.Count > 0)) 
			{
				DatGen.Types.TS2.STRL strl = entry.file as DatGen.Types.TS2.STRL;

				// Инфо о классе СТРЛ можно узнать здесь https://www.modthesims.info/siteengine/activity.php?w=page&id=21&dlid=7847
				string name = strl.Languages[0].Items[0].Value;
				if ((name != null) && ("" != name)) pInfo.name = name;
			}
		}

		public override bool isRecognized()
		{

			// A collection needs the collection entry and no family entry; both flags only ever go
			// from false to true.
			return (_collectionFile && !_family);
		}
		

		/// <summary>
		/// Returns the same info object on every call, so later Feed calls still change what
		/// callers hold.
		/// </summary>
		public override S2CIPackageInfo getInfo()
		{

			return this.pInfo;
		}
		#endregion
	}
}
