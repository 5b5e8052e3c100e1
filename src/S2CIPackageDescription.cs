using System;
using System.Collections;
using System.IO;

namespace Sims2Pack_Installer
{
	/// <summary>
	/// The lists of known packages: packages.txt (from the update site) and localpackages.txt
	/// (what this program installed). The first line of a list is its date; each other line is
	/// one package, its fields separated by tabs: MD5, name, author, e-mail, web address,
	/// version, overwriting (True or False), description.
	/// </summary>
	public class S2CIPackageDescription
	{
		public string lastUpdate;

		private string localPackagesFile;
		private Hashtable known = new Hashtable();

		public S2CIPackageDescription(string packagesFile, string localPackagesFile)
		{
			this.localPackagesFile = localPackagesFile;
			Read(localPackagesFile);
			lastUpdate = Read(packagesFile);
		}

		/// <summary>
		/// Reads one list into the table and gives its date ("" when there is no list).
		/// </summary>
		private string Read(string listFile)
		{
			if (!File.Exists(listFile)) return "";
			string[] lines = File.ReadAllLines(listFile);
			for (int i = 1; i < lines.Length; i++)
			{
				string[] fields = lines[i].Split('\t');
				Array.Resize(ref fields, 8);
				known[fields[0].Trim().ToLowerInvariant()] = fields;
			}
			return (lines.Length > 0) ? lines[0].Trim() : "";
		}

		/// <summary>
		/// Fills in the info of a listed package. An empty name or description in the list keeps
		/// the recognized one.
		/// </summary>
		public void Describe(string md5, S2CIPackageInfo info)
		{
			string[] fields = known[md5.ToLowerInvariant()] as string[];
			if (fields == null) return;
			if (!string.IsNullOrEmpty(fields[1])) info.name = fields[1];
			info.author = fields[2];
			info.email = fields[3];
			info.url = fields[4];
			info.version = fields[5];
			bool.TryParse(fields[6], out info.overwriting);
			if (!string.IsNullOrEmpty(fields[7])) info.description = fields[7];
		}

		/// <summary>
		/// Records an installed package in localpackages.txt.
		/// </summary>
		public void Add(string md5, S2CIPackageInfo info)
		{
			string[] fields = { md5, info.name, info.author, info.email, info.url, info.version, info.overwriting.ToString(), info.description };
			for (int i = 0; i < fields.Length; i++)
			{
				fields[i] = (fields[i] ?? "").Replace('\t', ' ').Replace('\r', ' ').Replace('\n', ' ');
			}
			if (!File.Exists(localPackagesFile))
			{
				File.WriteAllText(localPackagesFile, DateTime.Now.ToString("yyyy-MM-dd") + Environment.NewLine);
			}
			File.AppendAllText(localPackagesFile, string.Join("\t", fields) + Environment.NewLine);
			known[md5.ToLowerInvariant()] = fields;
		}
	}
}
