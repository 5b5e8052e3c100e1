// Stand-in for DatGen's package (DBPF) reader: index versions 7.0 to 7.2, resources listed in
// the compressed directory (DIR) unpacked with RefPack; and a writer for uncompressed packages.
using System;
using System.Collections.Generic;
using System.IO;

namespace DatGen.DBPF
{
	public class PackedFile
	{
		public uint Type, Group, Instance, ResourceId;
		public byte[] Data;
	}

	public class Package
	{
		public const uint DirType = 0xE86B1EEF;

		public List<PackedFile> Files = new List<PackedFile>();

		public Package(byte[] raw)
		{
			if (raw.Length < 96 || raw[0] != 'D' || raw[1] != 'B' || raw[2] != 'P' || raw[3] != 'F')
				throw new InvalidDataException("Not a package file");
			int count = BitConverter.ToInt32(raw, 36);
			int offset = BitConverter.ToInt32(raw, 40);
			bool withId = BitConverter.ToUInt32(raw, 60) == 2;

			for (int i = 0; i < count; i++)
			{
				PackedFile file = new PackedFile();
				file.Type = BitConverter.ToUInt32(raw, offset);
				file.Group = BitConverter.ToUInt32(raw, offset + 4);
				file.Instance = BitConverter.ToUInt32(raw, offset + 8);
				offset += 12;
				if (withId)
				{
					file.ResourceId = BitConverter.ToUInt32(raw, offset);
					offset += 4;
				}
				file.Data = new byte[BitConverter.ToInt32(raw, offset + 4)];
				Array.Copy(raw, BitConverter.ToInt32(raw, offset), file.Data, 0, file.Data.Length);
				offset += 8;
				Files.Add(file);
			}

			PackedFile dir = Files.Find(delegate(PackedFile f) { return f.Type == DirType; });
			if (dir == null) return;
			Files.Remove(dir);
			int step = withId ? 20 : 16;
			for (int pos = 0; pos + step <= dir.Data.Length; pos += step)
			{
				uint type = BitConverter.ToUInt32(dir.Data, pos);
				uint group = BitConverter.ToUInt32(dir.Data, pos + 4);
				uint instance = BitConverter.ToUInt32(dir.Data, pos + 8);
				uint id = withId ? BitConverter.ToUInt32(dir.Data, pos + 12) : 0;
				foreach (PackedFile file in Files)
					if (file.Type == type && file.Group == group && file.Instance == instance && file.ResourceId == id)
						file.Data = Decompress(file.Data);
			}
		}

		/// <summary>
		/// Unpacks a stored resource: uint32 stored size, 0x10 0xFB, uncompressed size
		/// (3 bytes, big-endian), then the RefPack stream.
		/// </summary>
		public static byte[] Decompress(byte[] data)
		{
			if (data.Length < 9 || data[4] != 0x10 || data[5] != 0xFB)
				throw new InvalidDataException("Not a compressed resource");
			byte[] output = new byte[(data[6] << 16) | (data[7] << 8) | data[8]];
			int p = 9, o = 0;
			bool end = false;
			while (!end)
			{
				int b0 = data[p++], plain, copy = 0, distance = 0;
				if (b0 < 0x80)
				{
					int b1 = data[p++];
					plain = b0 & 3;
					copy = ((b0 >> 2) & 7) + 3;
					distance = ((b0 & 0x60) << 3) + b1 + 1;
				}
				else if (b0 < 0xC0)
				{
					int b1 = data[p++], b2 = data[p++];
					plain = b1 >> 6;
					copy = (b0 & 0x3F) + 4;
					distance = ((b1 & 0x3F) << 8) + b2 + 1;
				}
				else if (b0 < 0xE0)
				{
					int b1 = data[p++], b2 = data[p++], b3 = data[p++];
					plain = b0 & 3;
					copy = ((b0 & 0x0C) << 6) + b3 + 5;
					distance = ((b0 & 0x10) << 12) + (b1 << 8) + b2 + 1;
				}
				else if (b0 < 0xFC)
				{
					plain = ((b0 & 0x1F) << 2) + 4;
				}
				else
				{
					plain = b0 & 3;
					end = true;
				}
				Array.Copy(data, p, output, o, plain);
				p += plain;
				o += plain;
				for (int i = 0; i < copy; i++, o++)
					output[o] = output[o - distance];
			}
			return output;
		}

		/// <summary>Writes the files as an uncompressed package with index version 7.1.</summary>
		public byte[] ToBytes()
		{
			MemoryStream stream = new MemoryStream();
			BinaryWriter writer = new BinaryWriter(stream);
			writer.Write(new byte[96]);
			List<int> offsets = new List<int>();
			foreach (PackedFile file in Files)
			{
				offsets.Add((int) stream.Position);
				writer.Write(file.Data);
			}
			int indexOffset = (int) stream.Position;
			for (int i = 0; i < Files.Count; i++)
			{
				writer.Write(Files[i].Type);
				writer.Write(Files[i].Group);
				writer.Write(Files[i].Instance);
				writer.Write(offsets[i]);
				writer.Write(Files[i].Data.Length);
			}
			int indexSize = (int) stream.Position - indexOffset;
			stream.Position = 0;
			writer.Write(new byte[] { (byte) 'D', (byte) 'B', (byte) 'P', (byte) 'F' });
			writer.Write(1);
			writer.Write(1);
			stream.Position = 36;
			writer.Write(Files.Count);
			writer.Write(indexOffset);
			writer.Write(indexSize);
			stream.Position = 60;
			writer.Write(1);
			return stream.ToArray();
		}
	}
}
