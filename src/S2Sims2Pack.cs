using System;
using System.Collections;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using DatGen.DBPF;
using S = S2.Sims2Directories;

namespace Sims2Pack_Installer
{
	/// <summary>
	/// A Sims2Pack: the header "Sims2 Packager 1.0", the offset of the first packed file, an XML
	/// list of the packed files, then the files one after another.
	/// </summary>
	public class S2Sims2Pack
	{
		private const string Header = "Sims2 Packager 1.0";

		/// <summary>The Sims2Pack's own type attribute, for example "Lot" or "Object".</summary>
		public string type = "";

		private string fileName;
		private ArrayList packages = new ArrayList();

		/// <summary>
		/// Reads a Sims2Pack and fills the list with its files; a file that is not a Sims2Pack
		/// fills nothing.
		/// </summary>
		public S2Sims2Pack(string fileName, ListView list)
		{
			this.fileName = fileName;
			try
			{
				Read(File.ReadAllBytes(fileName));
			}
			catch (Exception)
			{
				packages.Clear();
			}
			foreach (S2CPackage package in packages)
			{
				list.Items.Add(package.GetItem());
			}
		}

		/// <summary>
		/// Writes a new Sims2Pack of the given package files; the description is kept with the
		/// first.
		/// </summary>
		public S2Sims2Pack(ArrayList files, string description, string fileName)
		{
			this.fileName = fileName;
			foreach (string file in files)
			{
				byte[] raw = File.ReadAllBytes(file);
				S2CPackage package = new S2CPackage(raw, file);
				package.raw = raw;
				package.description = (packages.Count == 0) ? description : "";
				packages.Add(package);
			}
			type = (packages.Count > 0) ? ((S2CPackage) packages[0]).type : "";
			Write(fileName, packages);
		}

		public S2CPackage this[int index]
		{
			get { return (S2CPackage) packages[index]; }
		}

		private void Read(byte[] data)
		{
			if ((data.Length < 22) || (Encoding.ASCII.GetString(data, 0, 18) != Header)) return;
			int first = BitConverter.ToInt32(data, 18);
			XmlDocument doc = new XmlDocument();
			doc.LoadXml(Encoding.UTF8.GetString(data, 22, first - 22).TrimStart('\uFEFF'));
			type = doc.DocumentElement.GetAttribute("type");
			foreach (XmlElement file in doc.DocumentElement.GetElementsByTagName("PackagedFile"))
			{
				byte[] raw = new byte[int.Parse(file["Length"].InnerText)];
				Array.Copy(data, first + int.Parse(file["Offset"].InnerText), raw, 0, raw.Length);
				S2CPackage package = new S2CPackage(raw, file["Name"].InnerText);
				package.raw = raw;
				package.description = (file["Description"] != null) ? file["Description"].InnerText : "";
				if (package.description != "") package.info.description = package.description;
				packages.Add(package);
			}
		}

		private void Write(string target, ICollection files)
		{
			MemoryStream body = new MemoryStream();
			StringBuilder xml = new StringBuilder();
			XmlWriterSettings settings = new XmlWriterSettings();
			settings.Indent = true;
			settings.OmitXmlDeclaration = true;
			using (XmlWriter writer = XmlWriter.Create(xml, settings))
			{
				writer.WriteStartElement("Sims2Package");
				writer.WriteAttributeString("type", type);
				writer.WriteElementString("GameVersion", "1");
				foreach (S2CPackage package in files)
				{
					writer.WriteStartElement("PackagedFile");
					writer.WriteElementString("Name", Path.GetFileName(package.fileName));
					writer.WriteElementString("Crc", package.md5);
					writer.WriteElementString("Length", package.raw.Length.ToString());
					writer.WriteElementString("Type", package.type);
					writer.WriteElementString("Offset", body.Position.ToString());
					writer.WriteElementString("Description", package.description ?? "");
					writer.WriteEndElement();
					body.Write(package.raw, 0, package.raw.Length);
				}
				writer.WriteEndElement();
			}
			byte[] xmlBytes = Encoding.UTF8.GetBytes(xml.ToString());
			using (BinaryWriter output = new BinaryWriter(File.Create(target)))
			{
				output.Write(Encoding.ASCII.GetBytes(Header));
				output.Write(22 + xmlBytes.Length);
				output.Write(xmlBytes);
				body.WriteTo(output.BaseStream);
			}
		}

		/// <summary>
		/// Writes the Sims2Pack again with only its ticked files.
		/// </summary>
		public void SaveAs(string fileName)
		{
			Write(fileName, Ticked());
		}

		private ArrayList Ticked()
		{
			ArrayList ticked = new ArrayList();
			foreach (S2CPackage package in packages)
			{
				if (package.enabled) ticked.Add(package);
			}
			return ticked;
		}

		/// <summary>
		/// Lots, families and sims go into Teleport with an import file that lists them, the
		/// other ticked files into Downloads.
		/// </summary>
		public bool InstallLotPackage(bool removeFurniture)
		{
			bool success = true;
			ArrayList imported = new ArrayList();
			foreach (S2CPackage package in Ticked())
			{
				if (package.info.installToTeleport)
					success &= Install(package, S.Teleport, ".package", removeFurniture, imported);
				else
					success &= Install(package, S.Downloads, ".package", false, new ArrayList());
			}
			WriteImport(S.Teleport, imported);
			return success;
		}

		/// <summary>
		/// Each ticked file into the folder under its own name, recorded in localpackages.txt
		/// when addToDB.
		/// </summary>
		public bool InstallNormalPackage(string folder, bool addToDB)
		{
			bool success = true;
			foreach (S2CPackage package in Ticked())
			{
				bool installed = Install(package, folder, ".package", false, new ArrayList());
				if (installed && addToDB) Config.packageDescription.Add(package.md5, package.info);
				success &= installed;
			}
			return success;
		}

		/// <summary>
		/// Installs the ticked files with the install dialog's own choices.
		/// </summary>
		public bool InstallPackage(bool defaultInstall, string folder, string extension, bool generateImport, bool removeFurniture)
		{
			if (defaultInstall) return (type == "Lot") ? InstallLotPackage(removeFurniture) : InstallNormalPackage(folder, true);
			bool success = true;
			ArrayList imported = new ArrayList();
			foreach (S2CPackage package in Ticked())
			{
				success &= Install(package, folder, extension, removeFurniture, imported);
			}
			if (generateImport) WriteImport(folder, imported);
			return success;
		}

		/// <summary>
		/// Writes one file into the folder, asking first when it exists. A lot's furniture (its
		/// object data) is taken out when asked.
		/// </summary>
		private bool Install(S2CPackage package, string folder, string extension, bool removeFurniture, ArrayList installed)
		{
			Directory.CreateDirectory(folder);
			string target = Path.Combine(folder, Path.ChangeExtension(Path.GetFileName(package.fileName), extension));
			if (File.Exists(target) && !Config.fileExistsWarningDialog.Ask(target)) return false;
			byte[] data = package.raw;
			if (removeFurniture && (package.type == "Lot"))
			{
				Package lot = new Package(data);
				lot.Files.RemoveAll(delegate(PackedFile file) { return file.Type == 0x4F424A44; });
				data = lot.ToBytes();
			}
			File.WriteAllBytes(target, data);
			installed.Add(Path.GetFileName(target));
			return true;
		}

		/// <summary>
		/// The import file lists the installed files, one a line, under the Sims2Pack's name.
		/// </summary>
		private void WriteImport(string folder, ArrayList imported)
		{
			if (imported.Count == 0) return;
			string import = Path.Combine(folder, Path.GetFileNameWithoutExtension(fileName) + ".import");
			File.WriteAllLines(import, (string[]) imported.ToArray(typeof(string)));
		}
	}
}
