// Stand-in for DatGen's property set (material override, object XML, floor XML, age data),
// read from its binary form or its XML form.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Xml;
using DatGen.DBPF.IO;

namespace DatGen.Types.TS2
{
	public class EXMP : Unknown
	{
		public EXMPPropertyList Properties = new EXMPPropertyList();

		public override void Load(byte[] data)
		{
			Properties = new EXMPPropertyList();
			if (data.Length >= 4 && BitConverter.ToUInt32(data, 0) == 0xCBE750E0)
				LoadBinary(data);
			else
				LoadXml(data);
		}

		private void LoadBinary(byte[] data)
		{
			BinaryReader reader = new BinaryReader(new MemoryStream(data));
			reader.ReadUInt32();
			reader.ReadUInt16();
			uint count = reader.ReadUInt32();
			for (uint i = 0; i < count; i++)
			{
				uint dataType = reader.ReadUInt32();
				EXMPProperty property = new EXMPProperty();
				property.Name = Encoding.UTF8.GetString(reader.ReadBytes(reader.ReadInt32()));
				switch (dataType)
				{
					case 0xEB61E4F7: property.UInt32Value = reader.ReadUInt32(); break;
					case 0x0C264712: property.UInt32Value = (uint) reader.ReadInt32(); break;
					case 0x0B8BEA18: property.StringValue = Encoding.UTF8.GetString(reader.ReadBytes(reader.ReadInt32())); break;
					case 0xABC78708: property.StringValue = reader.ReadSingle().ToString(CultureInfo.InvariantCulture); break;
					case 0xCBA908E1: property.UInt32Value = reader.ReadByte(); break;
					default: throw new InvalidDataException("Unknown property data type 0x" + dataType.ToString("X8"));
				}
				if (property.StringValue == null) property.StringValue = property.UInt32Value.ToString();
				Properties.Add(property);
			}
		}

		private void LoadXml(byte[] data)
		{
			XmlDocument doc = new XmlDocument();
			doc.Load(new MemoryStream(data));
			foreach (XmlNode node in doc.DocumentElement.ChildNodes)
			{
				if (!(node is XmlElement) || ((XmlElement) node).GetAttribute("key") == "") continue;
				EXMPProperty property = new EXMPProperty();
				property.Name = ((XmlElement) node).GetAttribute("key");
				property.StringValue = node.InnerText.Trim();
				string text = property.StringValue;
				if (node.Name == "AnyBoolean")
					property.UInt32Value = string.Equals(text, "true", StringComparison.OrdinalIgnoreCase) ? 1u : 0u;
				else if (text.StartsWith("0x", StringComparison.OrdinalIgnoreCase))
					uint.TryParse(text.Substring(2), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out property.UInt32Value);
				else if (node.Name == "AnySint32")
				{
					int signed;
					if (int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out signed)) property.UInt32Value = (uint) signed;
				}
				else
					uint.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out property.UInt32Value);
				Properties.Add(property);
			}
		}
	}

	public class EXMPProperty
	{
		public string Name;
		public uint UInt32Value;
		public string StringValue;
	}

	public class EXMPPropertyList : List<EXMPProperty>
	{
		public bool HasProperty(string name)
		{
			return GetByName(name) != null;
		}

		public EXMPProperty GetByName(string name)
		{
			return Find(delegate(EXMPProperty p) { return string.Equals(p.Name, name, StringComparison.OrdinalIgnoreCase); });
		}
	}
}
