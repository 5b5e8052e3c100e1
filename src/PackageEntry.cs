using DatGen.DBPF;
using DatGen.DBPF.IO;
using DatGen.Types.TS2;

namespace Sims2Pack_Installer
{
	/// <summary>
	/// One resource of a package as the recognitors see it: its ids, its uncompressed bytes and,
	/// once parsed, the resource object.
	/// </summary>
	public class PackageEntry
	{
		public uint TypeID;
		public uint InstanceID;
		public byte[] RawData;
		public object file;

		/// <summary>
		/// Object data, semi-globals and property sets are parsed here; text lists are parsed
		/// by the recognitors themselves. A resource that does not parse keeps file null.
		/// </summary>
		public PackageEntry(PackedFile packed)
		{
			TypeID = packed.Type;
			InstanceID = packed.Instance;
			RawData = packed.Data;

			Unknown parsed = null;
			switch (TypeID)
			{
				case 0x4F424A44: parsed = new nOBJD(); break;
				case 0x474C4F42: parsed = new Global(); break;
				case 0x4C697E5A:
				case 0xCCA8E925:
				case 0x4DCADB7E: parsed = new EXMP(); break;
			}
			if (parsed == null) return;
			try
			{
				parsed.Load(RawData);
				file = parsed;
			}
			catch (System.Exception)
			{
				file = null;
			}
		}
	}
}
