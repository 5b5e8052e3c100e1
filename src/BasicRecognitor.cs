namespace Sims2Pack_Installer
{
	/// <summary>
	/// A recognitor is fed every entry of one package, then says whether the package is of its
	/// type and gives the package info it collected.
	/// </summary>
	public abstract class BasicRecognitor
	{
		public abstract void Feed(PackageEntry entry);

		public abstract bool isRecognized();

		public abstract S2CIPackageInfo getInfo();
	}
}
