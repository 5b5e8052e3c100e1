/*
 * Installs everything found in a zip, a RAR or a folder tree through MultiInstallForm and checks
 * where the files land. Rar, Block and Crc32 write a minimal RAR 4 archive by hand. Rar lays out
 * the signature, main header, file header, stored data and end block. Block frames each header
 * with its size and CRC, and Crc32 supplies both the header checksums and the file checksum.
 */
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using Sims2Pack_Installer;
using Xunit;
using S = S2.Sims2Directories;

public class MultiInstallTests
{
	static MultiInstallForm Open(string path)
	{
		// Config is reset after the form is made, as in the single install tests.
		MultiInstallForm form = new MultiInstallForm(path);
		Config.fileExistsWarningDialog = new Answer(false);
		Config.packageDescription = new S2CIPackageDescription("", Path.Combine(S.UserFolder, "localpackages.txt"));
		return form;
	}

	static string[] Installed(string folder)
	{
		// Only sorted file names are returned, so results compare the same whatever the directory
		// order.
		return Directory.GetFiles(folder).Select(Path.GetFileName).OrderBy(f => f).ToArray();
	}

	/// <summary>A RAR 4 archive holding one stored file.</summary>
	static byte[] Rar(string name, byte[] data)
	{
		MemoryStream s = new MemoryStream();
		s.Write(new byte[] { 0x52, 0x61, 0x72, 0x21, 0x1A, 0x07, 0x00 }, 0, 7);
		Block(s, 0x73, 0, new byte[6]);
		MemoryStream file = new MemoryStream();
		BinaryWriter w = new BinaryWriter(file);
		// File header fields in RAR 4 order: packed and unpacked size, which are equal because the
		// data is stored, then host, the data's CRC-32, time, version, method, name length,
		// attributes and name.
		w.Write(data.Length); w.Write(data.Length); w.Write((byte) 0); w.Write(Crc32(data)); w.Write(0x50210000);
		w.Write((byte) 20); w.Write((byte) 0x30); w.Write((ushort) name.Length); w.Write(0x20); w.Write(Encoding.ASCII.GetBytes(name));
		// The file header gets flag 0x8000, and the data follows straight after it.
		Block(s, 0x74, 0x8000, file.ToArray());
		s.Write(data, 0, data.Length);
		Block(s, 0x7B, 0x4000, new byte[0]);
		return s.ToArray();
	}

	static void Block(Stream s, byte type, ushort flags, byte[] rest)
	{
		byte[] head = new byte[5 + rest.Length];
		// The header size counts the 2-byte CRC written in front of it, hence Length + 2. For
		// example, the main header with 6 extra bytes is 11 bytes here and records 13.
		head[0] = type; head[1] = (byte) flags; head[2] = (byte) (flags >> 8); head[3] = (byte) (head.Length + 2); head[4] = (byte) ((head.Length + 2) >> 8);
		rest.CopyTo(head, 5);
		// The CRC covers the header without its own field, and only its low 16 bits are written.
		uint crc = Crc32(head);
		s.WriteByte((byte) crc); s.WriteByte((byte) (crc >> 8));
		s.Write(head, 0, head.Length);
	}

	static uint Crc32(byte[] data)
	{
		uint c = 0xFFFFFFFF;
		foreach (byte b in data)
		{
			c ^= b;
			// Reflected CRC-32 with polynomial 0xEDB88320: -(c & 1) is all ones when the low bit
			// is set and zero otherwise, so the polynomial is XORed in only then.
			for (int k = 0; k < 8; k++) c = (c >> 1) ^ (0xEDB88320 & (uint) -(int) (c & 1));
		}
		return ~c;
	}

	[Fact]
	public void ArchivesInstallTheirSims2PacksAndPackages()
	{
		Build.UserFolder();
		string zip = Path.Combine(S.UserFolder, "stuff.zip"), rar = Path.Combine(S.UserFolder, "more.rar");
		using (ZipArchive archive = ZipFile.Open(zip, ZipArchiveMode.Create))
		{
			using (Stream e = archive.CreateEntry("chair.Sims2Pack").Open()) { byte[] b = Build.Sims2Pack("Object", "chair.package", Build.Object("Chair", 1)); e.Write(b, 0, b.Length); }
			using (Stream e = archive.CreateEntry("sub/lamp.package").Open()) { byte[] b = Build.Object("Lamp", 2); e.Write(b, 0, b.Length); }
		}
		File.WriteAllBytes(rar, Rar("table.package", Build.Object("Table", 3)));

		// The zip yields two installs: the chair from its Sims2Pack and lamp.package from the sub
		// folder.
		using (MultiInstallForm form = Open(zip)) Assert.Equal(2, form.Install().Split('\n').Count(l => l.StartsWith("Installed: ")));
		using (MultiInstallForm form = Open(rar)) Assert.Equal("Installed: table.package", form.Install().Trim());

		// Everything lands flat in Downloads, including the file from the archive's sub folder.
		Assert.Equal(new[] { "chair.package", "lamp.package", "table.package" }, Installed(S.Downloads));
	}

	[Fact]
	public void AFolderTreeInstallsWhereTheDefaultInstallPutsIt()
	{
		Build.UserFolder();
		string folder = Path.Combine(S.UserFolder, "new stuff"), empty = Path.Combine(S.UserFolder, "empty");
		Directory.CreateDirectory(Path.Combine(folder, "deep"));
		Directory.CreateDirectory(empty);
		File.WriteAllBytes(Path.Combine(folder, "deep", "house.Sims2Pack"), Build.Sims2Pack("Lot", "house.package", Build.Lot("House")));
		File.WriteAllBytes(Path.Combine(folder, "lamp.package"), Build.Object("Lamp", 2));

		using (MultiInstallForm form = Open(folder)) form.Install();
		// An empty folder shows a status ending in the nothing-to-install message, without Install
		// being called.
		using (MultiInstallForm form = Open(empty)) Assert.EndsWith("There is nothing to install.", form.labelStatus.Text);

		// The lot from the nested Sims2Pack goes to Teleport with its import file, and the loose
		// package goes to Downloads.
		Assert.Equal(new[] { "house.import", "house.package" }, Installed(S.Teleport));
		Assert.Equal(new[] { "lamp.package" }, Installed(S.Downloads));
	}
}
