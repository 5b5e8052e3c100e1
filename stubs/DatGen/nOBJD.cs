// Stand-in for DatGen's object data (OBJD): name, type, GUID and catalog sorts.
using System;
using System.Text;
using DatGen.DBPF.IO;

namespace DatGen.Types.TS2
{
	public class nOBJD : Unknown
	{
		public nOBJDData Data = new nOBJDData();

		public override void Load(byte[] data)
		{
			Data = new nOBJDData();
			Data.Name = Encoding.UTF8.GetString(data, 0, 64).TrimEnd('\0');
			Data.Type = BitConverter.ToUInt16(data, 82);
			Data.GUID = BitConverter.ToUInt32(data, 92);
			Data.Flag_RoomSort = BitConverter.ToUInt16(data, 142);
			Data.Flag_FuncSort = BitConverter.ToUInt16(data, 144);
		}
	}

	public class nOBJDData
	{
		public string Name;
		public ushort Type;
		public uint GUID;
		public ushort Flag_RoomSort;
		public ushort Flag_FuncSort;
	}
}
