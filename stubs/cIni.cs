// Stand-in for the aejw INI library the program was built against: reads and writes
// the plain "[section]" / "key=value" lines of one INI file.
using System;
using System.Collections.Generic;
using System.IO;

namespace aejw
{
	public class cIni
	{
		private string path;

		public cIni(string path)
		{
			this.path = path;
		}

		public string ReadValue(string section, string key)
		{
			return ReadValue(section, key, "");
		}

		public string ReadValue(string section, string key, string defaultValue)
		{
			if (!File.Exists(path)) return defaultValue;
			string current = "";
			foreach (string raw in File.ReadAllLines(path))
			{
				string line = raw.Trim();
				if (line.StartsWith("[") && line.EndsWith("]"))
					current = line.Substring(1, line.Length - 2);
				else if (string.Equals(current, section, StringComparison.OrdinalIgnoreCase) && line.Contains("="))
				{
					int eq = line.IndexOf('=');
					if (string.Equals(line.Substring(0, eq).Trim(), key, StringComparison.OrdinalIgnoreCase))
						return line.Substring(eq + 1).Trim();
				}
			}
			return defaultValue;
		}

		public void WriteValue(string section, string key, string value)
		{
			List<string> lines = new List<string>(File.Exists(path) ? File.ReadAllLines(path) : new string[0]);
			string current = null;
			int sectionEnd = -1;
			for (int i = 0; i < lines.Count; i++)
			{
				string line = lines[i].Trim();
				if (line.StartsWith("[") && line.EndsWith("]"))
				{
					current = line.Substring(1, line.Length - 2);
					if (string.Equals(current, section, StringComparison.OrdinalIgnoreCase)) sectionEnd = i + 1;
				}
				else if (string.Equals(current, section, StringComparison.OrdinalIgnoreCase))
				{
					int eq = line.IndexOf('=');
					if (eq > 0 && string.Equals(line.Substring(0, eq).Trim(), key, StringComparison.OrdinalIgnoreCase))
					{
						lines[i] = key + "=" + value;
						File.WriteAllLines(path, lines.ToArray());
						return;
					}
					if (line != "") sectionEnd = i + 1;
				}
			}
			if (sectionEnd < 0)
			{
				lines.Add("[" + section + "]");
				sectionEnd = lines.Count;
			}
			lines.Insert(sectionEnd, key + "=" + value);
			File.WriteAllLines(path, lines.ToArray());
		}
	}
}
