/*
 * Groups one object package with the recolor packages that share its guid and turns the group into
 * a list item.
 */
using System.Windows.Forms;

namespace Sims2Pack_Installer
{
	public class S2Object
	{
		public bool _original;
		public S2CPackage _package;
		public S2CObjectPackageInfo _info;

		public S2ObjectRecolorCollection _recolors;
				
		public S2Object(S2CPackage package)
		{
			AddPackage(package);
			_recolors = new S2ObjectRecolorCollection();
		}
		
		/// <summary>
		/// Used when a recolor comes before any object package; AddPackage can later replace this
		/// info with the package's own.
		/// </summary>
		public S2Object(uint guid)
		{
			_info = new S2CObjectPackageInfo();
			_info.name = "Missing object";
			_info._guid = guid;
			_recolors = new S2ObjectRecolorCollection();
		}
		
		public ListViewItem GetItem()
		{
			ListViewItem lvi = new ListViewItem(_info.name);
			lvi.ImageIndex = 0;
			lvi.Tag = this; //this is object package
			if (_original) lvi.BackColor = System.Drawing.Color.DarkSeaGreen;
			// Checked after _original, so an overwriting object shows red even when it is
			// original.
			if (_info.overwriting) lvi.BackColor = System.Drawing.Color.Red;
			return lvi;
		}

		public void AddPackage(S2CPackage package)
		{
			_package = package;
			_info = _package.info as S2CObjectPackageInfo;
		}

		public void AddRecolor(S2CPackage package)
		{
			_recolors.Add(new S2ObjectRecolor(package));
		}
	}
}
