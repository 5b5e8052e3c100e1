/*
 * Lists the kinds of package recognition can report; S2CIPackageInfo.TypeName turns each into its
 * display text.
 */
namespace Sims2Pack_Installer
{
	public enum PackageTypes
	{
		ptUnknown,
		ptCareer,
		ptPackagedSim,
		ptPackagedSimData,
		ptPackagedGhost,
		ptCat,
		ptDog,
		ptCollection,
		ptPackagedFamily,
		ptFence,
		ptFloor,
		ptWallpaper,
		ptTerrainPaint,
		ptObject,
		ptFood,
		ptPackagedLot,
		ptMesh,
		ptRecolor,
		ptOccupiedLot,
		ptPerson,
		ptRoof
	}
}
