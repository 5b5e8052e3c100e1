// Stand-in for DatGen's text list (STR# and CTSS): strings grouped by language code in file order.
using System;
using System.Collections.Generic;
using DatGen.DBPF.IO;

namespace DatGen.Types.TS2
{
	public class STRL : Unknown
	{
		public STRLLanguageList Languages = new STRLLanguageList();

		public override void Load(byte[] data)
		{
			Languages = new STRLLanguageList();
			int count = BitConverter.ToUInt16(data, 66);
			int pos = 68;
			for (int i = 0; i < count; i++)
			{
				byte code = data[pos++];
				STRLItem item = new STRLItem();
				item.Value = ReadZeroTerminated(data, ref pos);
				item.Description = ReadZeroTerminated(data, ref pos);
				int index = Languages.IndexOfCode(code);
				if (index == -1)
				{
					STRLLanguage language = new STRLLanguage();
					language.Code = code;
					Languages.Add(language);
					index = Languages.Count - 1;
				}
				Languages[index].Items.Add(item);
			}
		}
	}

	public class STRLLanguage
	{
		public byte Code;
		public List<STRLItem> Items = new List<STRLItem>();
	}

	public class STRLItem
	{
		public string Value;
		public string Description;
	}

	public class STRLLanguageList : List<STRLLanguage>
	{
		public int IndexOfCode(byte code)
		{
			return FindIndex(delegate(STRLLanguage l) { return l.Code == code; });
		}
	}
}
