/*
 * Installs Sims2Packs built by Build, both through the window and through S2Sims2Pack directly.
 * The tests check which files land in Teleport or Downloads, what the import files list and what
 * the package list records. Open starts the window the way a launch with one argument would, by
 * setting its private static argument array, and then resets Config. Each test first calls
 * Build.UserFolder so that files land in a new temp folder.
 */
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DatGen.DBPF;
using Sims2Pack_Installer;
using Xunit;
using S = S2.Sims2Directories;

public class InstallTests
{
	/// <summary>
	/// Fixtures: a family package whose name list shares its instance, and a recolor package with
	/// an objectGUID property of 1.
	/// </summary>
	static byte[] Family = Build.Package(false, new Build.Res(0x46414D49, 5, new byte[8]), new Build.Res(0x53545223, 5, Build.Strings("Smiths")));
	static byte[] Recolor = Build.Package(false, new Build.Res(0x49596978, 1, new byte[8]), new Build.Res(0x4C697E5A, 1, Build.Properties("objectGUID", 1)), new Build.Res(0x1C4A276C, 1, new byte[8]));

	/// <summary>The main window started with one argument, as Main starts it.</summary>
	internal static WinFormMain Open(string file)
	{
		// _arguments is set only around the constructor call and emptied afterwards, even if
		// construction throws, so later windows do not open the file.
		FieldInfo arguments = typeof(WinFormMain).GetField("_arguments", BindingFlags.NonPublic | BindingFlags.Static);
		arguments.SetValue(null, new[] { file });
		try
		{
			return new WinFormMain();
		}
		finally
		{
			arguments.SetValue(null, new string[0]);
			// Config is reset after construction, so each test starts with a refusing overwrite
			// dialog and a package list file in the temp user folder.
			Config.fileExistsWarningDialog = new Answer(false);
			Config.packageDescription = new S2CIPackageDescription("", Path.Combine(S.UserFolder, "localpackages.txt"));
		}
	}

	[Fact]
	public void InstallingALotPutsItIntoTeleportWithAnImportFile()
	{
		Build.UserFolder();
		string pack = Path.Combine(S.UserFolder, "house.Sims2Pack");
		File.WriteAllBytes(pack, Build.Sims2Pack("Lot", "house.package", Build.Lot("House"), "smiths.package", Family, "sofa.package", Build.Object("Sofa", 7)));
		using (WinFormMain form = Open(pack))
		{
			ListView list = (ListView) Build.Get(form, "filesList");
			S2Sims2Pack sims2Pack = (S2Sims2Pack) Build.Get(form, "fS2Pack");
			// Rows keep the manifest order and show each package's recognized type in the third
			// column.
			Assert.Equal(new[] { "Lot", "Family", "Object" }, list.Items.Cast<ListViewItem>().Select(i => i.SubItems[2].Text));
			Assert.Equal("Packed house.package", sims2Pack[0].description);

			// The lot and the family go to Teleport, with house.import naming them in order, and
			// the object goes to Downloads. The installed lot no longer holds its object record of
			// type 0x4F424A44.
			Assert.True(sims2Pack.InstallLotPackage(true));
			Assert.Equal(new[] { "house.import", "house.package", "smiths.package" }, Directory.GetFiles(S.Teleport).Select(Path.GetFileName).OrderBy(f => f));
			Assert.Equal(new[] { "house.package", "smiths.package" }, File.ReadAllLines(S.Teleport + "house.import"));
			Assert.True(File.Exists(S.Downloads + "sofa.package"));
			Assert.DoesNotContain(new Package(File.ReadAllBytes(S.Teleport + "house.package")).Files, f => f.Type == 0x4F424A44);
		}
	}

	[Fact]
	public void InstallingAnObjectPutsTheTickedFilesIntoDownloads()
	{
		Build.UserFolder();
		string pack = Path.Combine(S.UserFolder, "chair.Sims2Pack");
		File.WriteAllBytes(pack, Build.Sims2Pack("Object", "chair.package", Build.Object("Chair", 1), "red.package", Recolor));
		using (WinFormMain form = Open(pack))
		{
			ListView list = (ListView) Build.Get(form, "filesList");
			S2Sims2Pack sims2Pack = (S2Sims2Pack) Build.Get(form, "fS2Pack");
			Assert.Equal(new[] { "Object", "Recolor" }, list.Items.Cast<ListViewItem>().Select(i => i.SubItems[2].Text));
			// Unticking the recolor row keeps it out of the install.
			list.Items[1].Checked = false;

			Assert.True(sims2Pack.InstallNormalPackage(S.Downloads, true));
			Assert.Equal(new[] { "chair.package" }, Directory.GetFiles(S.Downloads).Select(Path.GetFileName));
			// The second line of the package list starts with the chair's md5 and name.
			Assert.StartsWith(sims2Pack[0].md5 + "\tChair", File.ReadAllLines(Path.Combine(S.UserFolder, "localpackages.txt"))[1]);

			// With chair.package already in Downloads and the refusing dialog from Open, a repeat
			// install passing false reports false.
			Assert.False(sims2Pack.InstallNormalPackage(S.Downloads, false));
		}
	}

	[Fact]
	public void TheIconsTickTheirKindsOfFiles()
	{
		Build.UserFolder();
		string pack = Path.Combine(S.UserFolder, "all.Sims2Pack");
		File.WriteAllBytes(pack, Build.Sims2Pack("Lot", "house.package", Build.Lot("House"), "smiths.package", Family, "red.package", Recolor));
		using (WinFormMain form = Open(pack))
		{
			ListView list = (ListView) Build.Get(form, "filesList");
			((S2CPackage) list.Items[2].Tag).info.overwriting = true;
			// Row 2, the recolor, is marked as overwriting before any icon is tried. Each icon is
			// then clicked in turn, and the rows that are both enabled and ticked are recorded.
			string[] icons = { "pictureBoxLot_Click", "pictureBoxLotFamily_Click", "pictureBoxAllNoHacks_Click", "pictureBoxAll_Click" };

			bool[][] ticked = icons.Select(icon => { Build.Call(form, icon, null, null); return list.Items.Cast<ListViewItem>().Select(i => ((S2CPackage) i.Tag).enabled && i.Checked).ToArray(); }).ToArray();

			// Expected for each icon: the lot only; then lot and family; then still lot and
			// family, because the overwriting recolor is left out without hacks; and finally all
			// three.
			Assert.Equal(new[] { new[] { true, false, false }, new[] { true, true, false }, new[] { true, true, false }, new[] { true, true, true } }, ticked);
		}
	}

	[Fact]
	public void OwnChoicesAndExistingFilesAreHonoured()
	{
		Build.UserFolder();
		string pack = Path.Combine(S.UserFolder, "chair.Sims2Pack");
		File.WriteAllBytes(pack, Build.Sims2Pack("Object", "chair.package", Build.Object("Chair", 1), "red.package", Recolor));
		// Built without the window, on a throwaway ListView.
		S2Sims2Pack sims2Pack = new S2Sims2Pack(pack, new ListView());
		string folder = Path.Combine(S.UserFolder, "Mine");
		Directory.CreateDirectory(folder);
		File.WriteAllText(Path.Combine(folder, "red.off"), "keep");

		// Installs into a chosen folder with .off as the extension. The existing red.off is kept
		// and the result is false, while chair.off is installed and listed in chair.import.
		Assert.False(sims2Pack.InstallPackage(false, folder, ".off", true, false));
		Assert.Equal("keep", File.ReadAllText(Path.Combine(folder, "red.off")));
		Assert.Equal(new[] { "chair.off" }, File.ReadAllLines(Path.Combine(folder, "chair.import")));
	}

	[Fact]
	public void AFileThatIsNotASims2PackListsNothing()
	{
		Build.UserFolder();
		string text = Path.Combine(S.UserFolder, "notes.Sims2Pack");
		File.WriteAllText(text, "just some text");
		ListView list = new ListView();

		// Reading a file that is not a Sims2Pack does not throw; it just adds no rows.
		new S2Sims2Pack(text, list);

		Assert.Empty(list.Items);
	}
}
