/*
 * Builds in memory the binary fixtures the tests read: DBPF packages made from lists of resources,
 * optionally RefPack-compressed with a DIR resource, and the string, object, property, lot and
 * Sims2Pack payloads that go in them. Package lays the resources out after a 96-byte header and
 * appends the index. Compress and FlushPlain produce each compressed resource, and Sims2Pack wraps
 * finished packages behind an XML manifest. UserFolder points the program's static user folder and
 * Config at a new temp folder, and Get and Call reach private members of the window; because these
 * statics are shared, test parallelization is turned off for the assembly.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using Sims2Pack_Installer;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Makes the packages, resources and Sims2Packs that the tests read, and a fresh user folder.
/// </summary>
public static class Build
{
	/// <summary>
	/// One resource to pack: its type and instance go into the index entry, and Data is written as
	/// it is, or compressed first when the package is compressed.
	/// </summary>
	public class Res
	{
		public uint Type, Instance;
		public byte[] Data;
		public Res(uint type, uint instance, byte[] data) { Type = type; Instance = instance; Data = data; }
	}

	/// <summary>A package with index version 7.1; compressed resources are listed in a DIR resource.</summary>
	public static byte[] Package(bool compressed, params Res[] resources)
	{
		// Index version 1 writes its entries without a resource id.
		return Package(1, compressed, resources);
	}

	/// <summary>Index version 2 gives every index and DIR entry a resource id.</summary>
	public static byte[] Package(uint indexVersion, bool compressed, params Res[] resources)
	{
		// Uncompressed packages index the given resources directly; the compressed path replaces
		// this list.
		List<Res> all = new List<Res>(resources);
		MemoryStream dir = new MemoryStream();
		if (compressed)
		{
			all = new List<Res>();
			foreach (Res r in resources)
			{
				// Each resource is stored compressed, while its DIR entry records type, group 1,
				// instance, an id for version 2, and the uncompressed length.
				all.Add(new Res(r.Type, r.Instance, Compress(r.Data)));
				Write(dir, r.Type, 1, r.Instance);
				if (indexVersion == 2) Write(dir, 7);
				Write(dir, (uint) r.Data.Length);
			}
			// The DIR resource goes last, uncompressed, and is indexed like any other resource.
			all.Add(new Res(0xE86B1EEF, 0, dir.ToArray()));
		}
		MemoryStream body = new MemoryStream(), index = new MemoryStream();
		// The 96 placeholder bytes keep body positions equal to file offsets, so each index entry
		// can take body.Position as its offset.
		body.Write(new byte[96], 0, 96);
		foreach (Res r in all)
		{
			Write(index, r.Type, 1, r.Instance);
			if (indexVersion == 2) Write(index, 7);
			// Entry layout is type, group 1, instance, an id of 7 for version 2 only, then offset
			// and size.
			Write(index, (uint) body.Position, (uint) r.Data.Length);
			body.Write(r.Data, 0, r.Data.Length);
		}
		byte[] header = new byte[96];
		Encoding.ASCII.GetBytes("DBPF").CopyTo(header, 0);
		BitConverter.GetBytes(1).CopyTo(header, 4);
		BitConverter.GetBytes(1).CopyTo(header, 8);
		// The fields at 36, 40 and 44 hold the entry count, the index offset and the index size;
		// the index offset is body.Position because the index is appended straight after the last
		// resource.
		BitConverter.GetBytes(all.Count).CopyTo(header, 36);
		BitConverter.GetBytes((int) body.Position).CopyTo(header, 40);
		BitConverter.GetBytes((int) index.Length).CopyTo(header, 44);
		BitConverter.GetBytes(indexVersion).CopyTo(header, 60);
		index.WriteTo(body);
		byte[] raw = body.ToArray();
		// The header is copied over the placeholder only now, once the index offset and size are
		// known.
		header.CopyTo(raw, 0);
		return raw;
	}

	/// <summary>
	/// Writes each value as four bytes in BitConverter's byte order, which is little-endian on x86
	/// and x64.
	/// </summary>
	public static void Write(Stream s, params uint[] values)
	{
		foreach (uint v in values) s.Write(BitConverter.GetBytes(v), 0, 4);
	}

	/// <summary>RefPack with short back references (3 to 10 bytes, up to 1024 back) and plain runs.</summary>
	public static byte[] Compress(byte[] input)
	{
		List<byte> output = new List<byte>();
		int plainStart = 0, i = 0;
		while (i < input.Length)
		{
			int bestLength = 0, bestDistance = 0;
			// This is a greedy search over every distance up to 1024 for the longest match of up
			// to 10 bytes. The compare may run into the bytes being matched, so a run of one
			// repeated byte matches at distance 1. Ties keep the shortest distance, since only a
			// strictly longer match replaces the best one.
			for (int d = 1; d <= Math.Min(i, 1024); d++)
			{
				int l = 0;
				while (l < 10 && i + l < input.Length && input[i + l - d] == input[i + l]) l++;
				if (l > bestLength) { bestLength = l; bestDistance = d; }
			}
			// Matches shorter than 3 bytes are not coded; the byte stays pending as plain data.
			if (bestLength < 3) { i++; continue; }
			// Pending plain data is emitted first in 4-byte multiples, which leaves 0 to 3 bytes;
			// those fit in the opcode's two low bits.
			FlushPlain(output, input, ref plainStart, i);
			int plain = i - plainStart;
			// Two-byte opcode: bits 8 and 9 of distance-1 go to bits 5 and 6, length-3 to bits 2
			// to 4, and the pending plain count to bits 0 and 1. For example, distance 5, length 4
			// and 2 plain bytes give 0x06 then 0x04, followed by those 2 plain bytes.
			output.Add((byte) ((((bestDistance - 1) >> 3) & 0x60) | ((bestLength - 3) << 2) | plain));
			output.Add((byte) ((bestDistance - 1) & 0xFF));
			for (; plainStart < i; plainStart++) output.Add(input[plainStart]);
			i += bestLength;
			plainStart = i;
		}
		FlushPlain(output, input, ref plainStart, input.Length);
		// The stop opcode 0xFC carries the last 0 to 3 plain bytes in its low bits, and those
		// bytes follow it.
		output.Add((byte) (0xFC | (input.Length - plainStart)));
		for (; plainStart < input.Length; plainStart++) output.Add(input[plainStart]);

		// The stored form starts with its total length, which counts this 4-byte field and the 5
		// header bytes, hence the 9.
		List<byte> stored = new List<byte>(BitConverter.GetBytes(output.Count + 9));
		// Next come 0x10 0xFB and the uncompressed length as 3 big-endian bytes, so inputs must
		// stay under 16 MiB.
		stored.AddRange(new byte[] { 0x10, 0xFB, (byte) (input.Length >> 16), (byte) (input.Length >> 8), (byte) input.Length });
		stored.AddRange(output);
		return stored.ToArray();
	}

	private static void FlushPlain(List<byte> output, byte[] input, ref int start, int end)
	{
		while (end - start >= 4)
		{
			// Runs of 4 to 112 bytes, in steps of 4, take opcode 0xE0 + (n-4)/4. For example, 9
			// pending bytes give 0xE1 with 8 bytes and leave 1, and 120 give 112 bytes (0xFB) then
			// 8 (0xE1).
			int n = Math.Min(112, (end - start) & ~3);
			output.Add((byte) (0xE0 + ((n - 4) >> 2)));
			for (int k = 0; k < n; k++) output.Add(input[start++]);
		}
	}

	/// <summary>A text list (STR# or CTSS) of US English strings.</summary>
	public static byte[] Strings(params string[] values)
	{
		MemoryStream s = new MemoryStream();
		// The list starts with 64 zero bytes, then the 0xFFFD marker and the entry count.
		s.Write(new byte[64], 0, 64);
		s.Write(BitConverter.GetBytes((ushort) 0xFFFD), 0, 2);
		s.Write(BitConverter.GetBytes((ushort) values.Length), 0, 2);
		foreach (string v in values)
		{
			// Each entry is language byte 1, the UTF-8 text, then two zero bytes.
			s.WriteByte(1);
			byte[] b = Encoding.UTF8.GetBytes(v);
			s.Write(b, 0, b.Length);
			s.Write(new byte[2], 0, 2);
		}
		return s.ToArray();
	}

	public static byte[] Objd(string name, ushort type, uint guid, ushort roomSort, ushort funcSort)
	{
		// A fixed 200-byte record: the name sits at 0, and the type, GUID and two sort values sit
		// at offsets 82, 92, 142 and 144. All other bytes stay zero, and a name of more than 82
		// bytes would reach the type field.
		byte[] d = new byte[200];
		Encoding.ASCII.GetBytes(name).CopyTo(d, 0);
		BitConverter.GetBytes(type).CopyTo(d, 82);
		BitConverter.GetBytes(guid).CopyTo(d, 92);
		BitConverter.GetBytes(roomSort).CopyTo(d, 142);
		BitConverter.GetBytes(funcSort).CopyTo(d, 144);
		return d;
	}

	/// <summary>A binary property set of uint32 values.</summary>
	public static byte[] Properties(string name, uint value)
	{
		MemoryStream s = new MemoryStream();
		Write(s, 0xCBE750E0);
		s.Write(new byte[2], 0, 2);
		// One property: count 1, a type value, the name length and the ASCII name, then the uint32
		// value.
		Write(s, 1, 0xEB61E4F7, (uint) name.Length);
		s.Write(Encoding.ASCII.GetBytes(name), 0, name.Length);
		Write(s, value);
		return s.ToArray();
	}

	public static byte[] Object(string name, uint guid)
	{
		// An object package: the record with type 4 and sorts 2 and 4 at instance 0x41A7, plus a
		// string list whose two entries are the name and a description.
		return Package(false, new Res(0x4F424A44, 0x41A7, Objd(name, 4, guid, 2, 4)), new Res(0x43545353, 1, Strings(name, name + " description")));
	}

	public static byte[] Lot(string name)
	{
		// A lot package whose name string sits at instance 2630, bundled with a sofa object record
		// with GUID 7; the lot install test expects that record not to survive into Teleport.
		return Package(false, new Res(0x484F5553, 0, new byte[16]), new Res(0x53545223, 2630, Strings(name, "A lot")),
			new Res(0x4F424A44, 0x41A7, Objd("Sofa", 4, 7, 2, 4)));
	}

	/// <summary>A Sims2Pack of the named files, written as the format describes.</summary>
	public static byte[] Sims2Pack(string type, params object[] namesAndFiles)
	{
		// Arguments alternate a name and the file's bytes. Each file gets a manifest entry with an
		// all-zero Crc, its length and its offset from the start of the file data.
		StringBuilder xml = new StringBuilder("<Sims2Package type=\"" + type + "\"><GameVersion>1</GameVersion>");
		MemoryStream body = new MemoryStream();
		for (int i = 0; i < namesAndFiles.Length; i += 2)
		{
			byte[] file = (byte[]) namesAndFiles[i + 1];
			xml.Append("<PackagedFile><Name>" + namesAndFiles[i] + "</Name><Crc>00000000000000000000000000000000</Crc><Length>" + file.Length +
				"</Length><Type>x</Type><Offset>" + body.Position + "</Offset><Description>Packed " + namesAndFiles[i] + "</Description></PackagedFile>");
			body.Write(file, 0, file.Length);
		}
		byte[] x = Encoding.UTF8.GetBytes(xml.Append("</Sims2Package>").ToString());
		MemoryStream s = new MemoryStream();
		s.Write(Encoding.ASCII.GetBytes("Sims2 Packager 1.0"), 0, 18);
		// After the 18-byte signature comes a 4-byte value of 22 plus the manifest length, which
		// is where the file data begins: 18 + 4 + manifest.
		s.Write(BitConverter.GetBytes(22 + x.Length), 0, 4);
		s.Write(x, 0, x.Length);
		body.WriteTo(s);
		return s.ToArray();
	}

	/// <summary>A fresh user folder with an empty Downloads, made the program's user folder.</summary>
	public static string UserFolder()
	{
		// A new GUID on each call gives every test its own folder; the folders are not deleted
		// here.
		string folder = Path.Combine(Path.GetTempPath(), "s2test-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(Path.Combine(folder, "Downloads"));
		S2.Sims2Directories.UserFolder = folder;
		// Config is reset as well: there is no package description list, and the overwrite dialog
		// always refuses.
		Config.packageDescription = null;
		Config.fileExistsWarningDialog = new Answer(false);
		return folder;
	}

	public static object Get(object target, string field)
	{
		// Finds the field on the target's runtime type by name, public or not, instance or static;
		// a missing name makes GetField return null, and the call then throws.
		return target.GetType().GetField(field, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static).GetValue(target);
	}

	public static void Call(object target, string method, params object[] args)
	{
		// Looks the method up on WinFormMain whatever the target's type, so it reaches private
		// instance handlers, which take (sender, args). Exceptions arrive wrapped in
		// TargetInvocationException.
		typeof(WinFormMain).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(target, args);
	}
}

/// <summary>Answers the overwrite question without a window, and counts the questions.</summary>
class Answer : FileExistsWarningDialog
{
	private bool overwrite;
	public int asked;
	public Answer(bool overwrite) { this.overwrite = overwrite; }
	/// <summary>
	/// Counts every question and gives the fixed answer, so tests can check both how often
	/// overwriting was asked and what happened to the files.
	/// </summary>
	public override bool Ask(string fileName) { asked++; return overwrite; }
}
