/*
 * Wraps a recolor package with a display name taken from its file name and the guid of the object
 * it recolors, plus a typed list for holding several of them.
 */
using System;
using System.Collections;
using System.Windows.Forms;

namespace Sims2Pack_Installer
{
	public class S2ObjectRecolor
	{
		public S2CPackage _package; //i'll keep the info about package in the package file itself						
		public string _name;		
		public uint _guid;
		public uint _thumbID;
				
		public S2ObjectRecolor(S2CPackage package)
		{
			_package = package;
			_name = System.IO.Path.GetFileNameWithoutExtension(package.fileName);
			// The package info must be object info; with any other type the as-cast yields null
			// and reading _guid throws.
			_guid = (package.info as S2CObjectPackageInfo)._guid;
		}

		public ListViewItem GetItem()
		{
			ListViewItem lvi = new ListViewItem(_name);
			lvi.Tag = this;
			return lvi;
		}
	}

	public class S2ObjectRecolorCollection : CollectionBase
	{
		public S2ObjectRecolor this[int index]
		{
			get { return (S2ObjectRecolor) List[index]; }
			set { List[index] = value; }
		}

		public int Add(S2ObjectRecolor value) { return (List.Add(value)); }
		public void Insert(int index, S2ObjectRecolor value) { List.Insert(index, value); }
		public void Remove(S2ObjectRecolor value) { List.Remove(value); }
		public bool Contains(S2ObjectRecolor value) { return (List.Contains(value)); }
	}

}
