// Stand-in for DatGen's semi-global (GLOB): 64 bytes of file name, then the semi-global's
// name as a length byte and its characters.
using System;
using System.Text;
using DatGen.DBPF.IO;

namespace DatGen.Types.TS2
{
	public class Global : Unknown
	{
		public string Data = "";

		public override void Load(byte[] data)
		{
			int length = Math.Min(data[64], data.Length - 65);
			Data = Encoding.ASCII.GetString(data, 65, length);
		}
	}
}
