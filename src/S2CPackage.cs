using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;
using DatGen.DBPF;

namespace Sims2Pack_Installer
{
	/// <summary>
	/// One package file: what it is, and the file actions of the browse list.
	/// </summary>
	public class S2CPackage
	{
		/// <summary>
		/// The folder being browsed; the Subfolder column is relative to it.
		/// </summary>
		public static string browsePath = "";

		public S2CIPackageInfo info;
		/// <summary>Full path of a file on disk, or the name of a file in a Sims2Pack.</summary>
		public string fileName;
		public string type;
		public string md5;
		/// <summary>The description a Sims2Pack keeps with its file.</summary>
		public string description;
		/// <summary>Browse mode: the file is a .package (not .off). Install mode: it will be installed.</summary>
		public bool enabled = true;
		public bool duplicated;
		/// <summary>The bytes of a file in a Sims2Pack (null for files on disk).</summary>
		public byte[] raw;

		private ListViewItem item;
		private ArrayList pictures, textureImages;

		public S2CPackage(byte[] raw, string fileName)
		{
			this.fileName = fileName;
			StringBuilder hash = new StringBuilder();
			foreach (byte b in MD5.Create().ComputeHash(raw))
			{
				hash.Append(b.ToString("x2"));
			}
			md5 = hash.ToString();

			try
			{
				Package package = new Package(raw);
				info = Recognize(package);
				if (package.Files.Count == 0) info.description = "The package is empty.";
			}
			catch (Exception e)
			{
				info = new S2CIPackageInfo("");
				info.description = "The package could not be read: " + e.Message;
			}
			if ((info.name == null) || (info.name == ""))
			{
				info.name = Path.GetFileNameWithoutExtension(fileName);
			}
			if (Config.packageDescription != null)
			{
				Config.packageDescription.Describe(md5, info);
			}
			type = info.TypeName;
		}

		/// <summary>
		/// Feeds every entry to each recognitor and takes the first that recognizes the package,
		/// the more specific before those whose resources it also holds. A recognitor that fails
		/// on an entry is left out.
		/// </summary>
		private static S2CIPackageInfo Recognize(Package package)
		{
			ArrayList recognitors = new ArrayList(new BasicRecognitor[] {
				new CareerRecognitor(), new CharacterSegmentRecognitor(), new PersonRecognitor(),
				new OccupiedLotRecognitor(), new LotSegmentRecognitor(), new FamilySegmentRecognitor(),
				new CollectionRecognitor(), new FenceRecognitor(), new RoofRecognitor(),
				new FloorWallPaintRecognitor(), new GameObjectRecognitor(),
				new ObjectRecolorRecognitor(), new MeshRecognitor() });
			foreach (PackedFile packed in package.Files)
			{
				PackageEntry entry = new PackageEntry(packed);
				foreach (BasicRecognitor recognitor in recognitors.ToArray())
				{
					try
					{
						recognitor.Feed(entry);
					}
					catch (Exception)
					{
						recognitors.Remove(recognitor);
					}
				}
			}
			foreach (BasicRecognitor recognitor in recognitors)
			{
				if (recognitor.isRecognized()) return recognitor.getInfo();
			}
			return new S2CIPackageInfo("");
		}

		/// <summary>The package's pictures (IMG and JPG resources).</summary>
		public ArrayList images
		{
			get { LoadImages(); return pictures; }
		}

		/// <summary>The full-size images of the package's textures.</summary>
		public ArrayList textures
		{
			get { LoadImages(); return textureImages; }
		}

		private void LoadImages()
		{
			if (pictures != null) return;
			pictures = new ArrayList();
			textureImages = new ArrayList();
			try
			{
				foreach (PackedFile packed in new Package(raw ?? File.ReadAllBytes(fileName)).Files)
				{
					try
					{
						if ((packed.Type == 0x856DDBAC) || (packed.Type == 0x0C7E9A76))
						{
							Image image = S2CTexture.Picture(packed.Data);
							if (image != null) pictures.Add(image);
						}
						else if (packed.Type == 0x1C4A276C)
						{
							Image image = S2CTexture.Texture(packed.Data);
							if (image != null) textureImages.Add(image);
						}
					}
					catch (Exception)
					{
						// A picture or texture that does not decode is left out.
					}
				}
			}
			catch (Exception)
			{
				// An unreadable package has nothing to preview.
			}
		}

		/// <summary>
		/// Renames the file to .package (true) or .off (false) and keeps the list item in step.
		/// Setting the value it already has does nothing.
		/// </summary>
		public bool Enabled
		{
			get { return enabled; }
			set
			{
				if (value == enabled) return;
				if (!MoveFile(Path.ChangeExtension(fileName, value ? ".package" : ".off"))) return;
				enabled = value;
				if (item != null)
				{
					item.SubItems[4].Text = Path.GetFileName(fileName);
					item.Checked = value;
				}
			}
		}

		public void Remove()
		{
			File.Delete(fileName);
		}

		public void MoveTo(string folder)
		{
			MoveFile(Path.Combine(folder, Path.GetFileName(fileName)));
		}

		public void Rename(string newFileName)
		{
			MoveFile(Path.Combine(Path.GetDirectoryName(fileName), newFileName));
		}

		/// <summary>
		/// Moves the file, asking first when the target exists; false when the user refuses.
		/// </summary>
		private bool MoveFile(string target)
		{
			if (target == fileName) return true;
			if (File.Exists(target))
			{
				if (!Config.fileExistsWarningDialog.Ask(target)) return false;
				File.Delete(target);
			}
			File.Move(fileName, target);
			fileName = target;
			return true;
		}

		/// <summary>
		/// The list item: check box = enabled, Name, Type, MD5, File name, Subfolder, Date.
		/// </summary>
		public ListViewItem GetItem()
		{
			string subfolder = "", date = "";
			if (raw == null)
			{
				subfolder = Path.GetDirectoryName(fileName);
				string root = browsePath.TrimEnd(Path.DirectorySeparatorChar);
				if (subfolder.StartsWith(root)) subfolder = subfolder.Substring(root.Length).Trim(Path.DirectorySeparatorChar);
				date = File.GetLastWriteTime(fileName).ToString("yyyy-MM-dd HH:mm");
			}
			item = new ListViewItem(new string[] { "", info.name, type, md5, Path.GetFileName(fileName), subfolder, date });
			item.Checked = enabled;
			item.Tag = this;
			item.ToolTipText = info.description;
			if (duplicated) item.BackColor = Color.Yellow;
			if (info.overwriting) item.BackColor = Color.Red;
			return item;
		}
	}
}
