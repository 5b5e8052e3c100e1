namespace Sims2Pack_Installer
{
	/// <summary>
	/// What is known of one package: its type and name from recognition, the rest from the
	/// package lists.
	/// </summary>
	public class S2CIPackageInfo
	{
		public PackageTypes packageType = PackageTypes.ptUnknown;
		public string name;
		public string description;
		public string version;
		public string author;
		public string url;
		public string email;
		/// <summary>Lots, families and sims go into the save game's Teleport folder.</summary>
		public bool installToTeleport;
		/// <summary>The package replaces the game's own content.</summary>
		public bool overwriting;

		public S2CIPackageInfo(string name)
		{
			this.name = name;
		}

		/// <summary>
		/// The type as the file list shows it and as the install icons compare it.
		/// </summary>
		public string TypeName
		{
			get
			{
				switch (packageType)
				{
					case PackageTypes.ptPackagedLot:
					case PackageTypes.ptOccupiedLot: return "Lot";
					case PackageTypes.ptPackagedFamily: return "Family";
					case PackageTypes.ptPackagedSim:
					case PackageTypes.ptPackagedSimData:
					case PackageTypes.ptPackagedGhost:
					case PackageTypes.ptPerson: return "Person";
					case PackageTypes.ptTerrainPaint: return "Terrain Paint";
					case PackageTypes.ptUnknown: return "Unknown";
					default: return packageType.ToString().Substring(2);
				}
			}
		}
	}
}
