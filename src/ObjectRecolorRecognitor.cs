/*
 * Recognizes an object recolor package once a material definition, a texture and a material
 * override of type 0x4C697E5A have all been fed, in any order. When the override carries an
 * objectGUID, that value is stored in the package info, so getInfo returns it along with the
 * recolor type.
 */
namespace Sims2Pack_Installer
{
	/// <summary>
	/// Аннотация к интерфейсу - предоставляет возможно эвристический способ распознать тип файла
	/// </summary>
	public class ObjectRecolorRecognitor : BasicRecognitor
	{
		private bool _matDef;
		private bool _texture;
		private bool _matOverride;
		private S2CObjectPackageInfo pInfo;
		public ObjectRecolorRecognitor()
		{
			this._matDef = false;
			this._texture = false;
			this._matOverride = false;
			pInfo = new S2CObjectPackageInfo();
			pInfo.packageType = PackageTypes.ptRecolor;
		}
		#region Члены ISimsRecognitor
		
		public override void Feed(PackageEntry entry) 
		{
			switch(entry.TypeID) 
			{
				case 0x49596978: 
					_matDef = true;
					break;
				case 0x4C697E5A:
					_matOverride = true;
					if (entry.file is DatGen.Types.TS2.EXMP)
					{
						DatGen.Types.TS2.EXMP exmp = entry.file as DatGen.Types.TS2.EXMP;
						// A later override that has this property replaces any GUID stored
						// earlier.
						if (exmp.Properties.HasProperty("objectGUID"))
							pInfo._guid = exmp.Properties.GetByName("objectGUID").UInt32Value;
					}
					break;
				case 0x1C4A276C:
					_texture = true;
					break;
			}
		}

		public override bool isRecognized()
		{

			return (_matDef && _matOverride && _texture);
		}
		

		public override S2CIPackageInfo getInfo()
		{

			return this.pInfo;
		}
		#endregion
	}
}
