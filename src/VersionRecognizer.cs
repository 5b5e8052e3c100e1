using System;
using Sims2Pack_Installer;

namespace simpe
{
	/// <summary>
	/// Reads the version information resource (0xEBFEE342) of a lot.
	/// </summary>
	public class VersionRecognizer
	{
		/// <summary>
		/// The resource's uint32 numbers joined with dots, for example "3.1".
		/// </summary>
		public string VersionString(PackageEntry entry)
		{
			string[] parts = new string[entry.RawData.Length / 4];
			for (int i = 0; i < parts.Length; i++)
			{
				parts[i] = BitConverter.ToUInt32(entry.RawData, i * 4).ToString();
			}
			return string.Join(".", parts);
		}
	}
}
