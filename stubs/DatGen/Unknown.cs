// Stand-in for the DatGen library's resource types: each parses the real bytes of one
// Sims 2 resource (shared file formats: STR#/CTSS, property sets, OBJD, GLOB).
namespace DatGen.DBPF.IO
{
	public class Unknown
	{
		public virtual void Load(byte[] data)
		{
		}

		/// <summary>Reads a zero-terminated UTF-8 string starting at pos, moving pos past the zero.</summary>
		protected static string ReadZeroTerminated(byte[] data, ref int pos)
		{
			int start = pos;
			while (pos < data.Length && data[pos] != 0) pos++;
			string s = System.Text.Encoding.UTF8.GetString(data, start, pos - start);
			pos++;
			return s;
		}
	}
}
