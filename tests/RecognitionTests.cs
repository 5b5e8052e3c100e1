/*
 * Checks how S2CPackage recognizes a package from its resources. The theory builds each case with
 * Build.Package, once plain and once compressed, and compares the package type, display type, name
 * and description. The facts cover GUIDs and sorts, the lot version, index version 2, and packages
 * that are unknown, empty or unreadable. A package without a name string takes the file name
 * without its extension, which is why several cases expect file from /downloads/file.package.
 */
using System.Collections.Generic;
using System.Text;
using Sims2Pack_Installer;
using Xunit;
using R = Build.Res;

public class RecognitionTests
{
	/// <summary>
	/// The floor's property set; its subsort value reappears in the floor's description as the
	/// catalog placement.
	/// </summary>
	static byte[] FloorXml = Encoding.UTF8.GetBytes("<?xml version=\"1.0\"?><cGZPropertySetString><AnyString key=\"type\">floor</AnyString>" +
		"<AnyString key=\"subsort\">wood</AnyString></cGZPropertySetString>");

	/// <summary>One package a recognitor: its resources, then the type, display type, name and description it gives.</summary>
	public static IEnumerable<object[]> Packages()
	{
		// The packaged sim's name joins the first and third strings with a space and takes the
		// second string as its description. A lot with a family record is occupied and one without
		// is packaged, and its name comes from the list at instance 2630, not the one at 1. An
		// object is named by its first string rather than its record name, and with no second
		// string its description is null.
		object[][] cases = {
			new object[] { new[] { new R(0x4F424A44, 1, Build.Objd("Job", 7, 1, 0, 0)), new R(0x474C4F42, 1, Glob("JobDataGlobals")), new R(0x43545353, 1, Build.Strings("Doctor")) },
				PackageTypes.ptCareer, "Career", "Doctor", null },
			new object[] { new[] { new R(0x4F424A44, 1, Build.Objd("Sim", 2, 1, 0, 0)), new R(0xAC598EAC, 1, Build.Properties("species", 1)), new R(0x43545353, 1, Build.Strings("Mary", "A sim", "Smith")) },
				PackageTypes.ptPackagedSim, "Person", "Mary Smith", "A sim" },
			new object[] { new[] { new R(0x4F424A44, 1, Build.Objd("Sim", 2, 1, 0, 0)) }, PackageTypes.ptPerson, "Person", "file", null },
			new object[] { new[] { new R(0x484F5553, 1, new byte[8]), new R(0x46414D49, 3, new byte[8]), new R(0x53545223, 2630, Build.Strings("Sunny House", "Lived in")) },
				PackageTypes.ptOccupiedLot, "Lot", "Sunny House", "Lived in" },
			new object[] { new[] { new R(0x484F5553, 1, new byte[8]), new R(0x53545223, 2630, Build.Strings("Empty Lot", "For sale")), new R(0x53545223, 1, Build.Strings("Other")) },
				PackageTypes.ptPackagedLot, "Lot", "Empty Lot", "For sale" },
			new object[] { new[] { new R(0x53545223, 5, Build.Strings("Smiths", "A family")), new R(0x46414D49, 5, new byte[8]) },
				PackageTypes.ptPackagedFamily, "Family", "Smiths", "A family" },
			new object[] { new[] { new R(0x53545223, 1, Build.Strings("Kitchen set")), new R(0x6C4F359D, 1, new byte[8]) },
				PackageTypes.ptCollection, "Collection", "Kitchen set", null },
			new object[] { new[] { new R(0x2CB230B8, 1, new byte[8]), new R(0x53545223, 0x7B, Build.Strings("Picket", "White fence")) },
				PackageTypes.ptFence, "Fence", "Picket", "White fence" },
			new object[] { new[] { new R(0xACA8EA06, 1, new byte[8]), new R(0x53545223, 0x7B, Build.Strings("Slate", "Grey roof")) },
				PackageTypes.ptRoof, "Roof", "Slate", "Grey roof" },
			new object[] { new[] { new R(0x1C4A276C, 1, new byte[8]), new R(0x53545223, 0x7B, Build.Strings("Oak", "Oak floor")), new R(0x49596978, 1, new byte[8]), new R(0x4DCADB7E, 1, FloorXml) },
				PackageTypes.ptFloor, "Floor", "Oak", "Oak floor\n Catalog placement: wood" },
			new object[] { new[] { new R(0x4F424A44, 1, Build.Objd("Chair - obj", 4, 0x1234, 2, 4)), new R(0x43545353, 1, Build.Strings("Chair", "Sit on it")), new R(0x1C4A276C, 1, new byte[8]),
				new R(0xAC4F8687, 1, new byte[8]), new R(0x7BA3838C, 1, new byte[8]), new R(0xE519C933, 1, new byte[8]), new R(0xFC6EB1F7, 1, new byte[8]) },
				PackageTypes.ptObject, "Object", "Chair", "Sit on it" },
			new object[] { new[] { new R(0x4F424A44, 1, Build.Objd("Stool - obj", 4, 0x1234, 2, 4)), new R(0x43545353, 1, Build.Strings("Stool")) },
				PackageTypes.ptObject, "Object", "Stool", null },
			new object[] { new[] { new R(0x49596978, 1, new byte[8]), new R(0x4C697E5A, 1, Build.Properties("objectGUID", 0x1234)), new R(0x1C4A276C, 1, new byte[8]) },
				PackageTypes.ptRecolor, "Recolor", "file", null },
			new object[] { new[] { new R(0xAC4F8687, 1, new byte[8]), new R(0x7BA3838C, 1, new byte[8]), new R(0xE519C933, 1, new byte[8]), new R(0xFC6EB1F7, 1, new byte[8]) },
				PackageTypes.ptMesh, "Mesh", "file", null },
		};
		// Each case is yielded twice, uncompressed and then compressed, so recognition is also
		// checked on resources read through the DIR entries.
		foreach (object[] c in cases)
		{
			yield return new object[] { false, c[0], c[1], c[2], c[3], c[4] };
			yield return new object[] { true, c[0], c[1], c[2], c[3], c[4] };
		}
	}

	static byte[] Glob(string name)
	{
		// 64 zero bytes, a length byte at 64, and the ASCII name from 65 on.
		byte[] d = new byte[65 + name.Length];
		d[64] = (byte) name.Length;
		Encoding.ASCII.GetBytes(name).CopyTo(d, 65);
		return d;
	}

	[Theory]
	[MemberData(nameof(Packages))]
	public void EachRecognitorGivesItsTypeNameAndDescription(bool compressed, R[] resources, PackageTypes packageType, string type, string name, string description)
	{
		// The path supplies the file name used when a package has no name of its own.
		S2CPackage package = new S2CPackage(Build.Package(compressed, resources), "/downloads/file.package");

		Assert.Equal(packageType, package.info.packageType);
		Assert.Equal(type, package.type);
		Assert.Equal(name, package.info.name);
		Assert.Equal(description, package.info.description);
	}

	[Fact]
	public void ObjectsAndRecolorsCarryTheirGuidAndSorts()
	{
		S2CObjectPackageInfo chair = (S2CObjectPackageInfo) new S2CPackage(Build.Object("Chair", 0x1234), "chair.package").info;
		S2CObjectPackageInfo recolor = (S2CObjectPackageInfo) new S2CPackage(Build.Package(true, new R(0x49596978, 1, new byte[8]),
			new R(0x4C697E5A, 1, Encoding.UTF8.GetBytes("<?xml version=\"1.0\"?><cGZPropertySetString><AnyUint32 key=\"objectGUID\">0x00001234</AnyUint32></cGZPropertySetString>")),
			new R(0x1C4A276C, 1, new byte[8])), "recolor.package").info;

		// The object takes its GUID and sorts from its record; the recolor takes its GUID from the
		// XML property text 0x00001234.
		Assert.Equal(new uint[] { 0x1234, 2, 4 }, new[] { chair._guid, chair._roomSort, chair._funcSort });
		Assert.Equal(0x1234u, recolor._guid);
	}

	[Fact]
	public void LotVersionComesFromTheVersionResource()
	{
		byte[] version = new byte[8];
		version[0] = 3;
		version[4] = 1;
		// Two uint32 values, 3 and 1, read as version 3.1.
		S2CPackage lot = new S2CPackage(Build.Package(false, new R(0x484F5553, 1, new byte[8]), new R(0xEBFEE342, 1, version)), "lot.package");

		Assert.Equal("3.1", lot.info.version);
	}

	[Fact]
	public void IndexVersion2PackagesWithResourceIdsAreRead()
	{
		// The package is compressed with index version 2, so both the index entries and the DIR
		// entries carry resource ids.
		S2CPackage lot = new S2CPackage(Build.Package(2, true, new R(0x484F5553, 1, new byte[8]), new R(0x53545223, 2630, Build.Strings("House"))), "lot.package");

		Assert.Equal(new[] { "Lot", "House" }, new[] { lot.type, lot.info.name });
	}

	[Fact]
	public void UnknownEmptyAndUnreadablePackagesSaySo()
	{
		// An unrecognized type, a package with no resources at all and plain text all come out as
		// Unknown, and their descriptions tell the last two apart.
		S2CPackage unknown = new S2CPackage(Build.Package(false, new R(0x12345678, 1, new byte[8])), "a.package");
		S2CPackage empty = new S2CPackage(Build.Package(false), "b.package");
		S2CPackage unreadable = new S2CPackage(Encoding.ASCII.GetBytes("not a package"), "c.package");

		Assert.Equal(new[] { "Unknown", "Unknown", "Unknown" }, new[] { unknown.type, empty.type, unreadable.type });
		Assert.Equal("The package is empty.", empty.info.description);
		Assert.StartsWith("The package could not be read", unreadable.info.description);
	}
}
