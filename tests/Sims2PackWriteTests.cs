/*
 * Tests that Sims2Pack files survive being written. Each test writes a pack, reopens it with the
 * S2Sims2Pack constructor that fills a ListView, and checks the listed types and entry fields.
 */
using System.Collections;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Sims2Pack_Installer;
using Xunit;
using S = S2.Sims2Directories;

public class Sims2PackWriteTests
{
	/// <summary>
	/// Reads the third column of each row, which the assertions treat as the entry's type.
	/// </summary>
	static string[] Types(ListView list)
	{
		return list.Items.Cast<ListViewItem>().Select(i => i.SubItems[2].Text).ToArray();
	}

	[Fact]
	public void SavingKeepsOnlyTheTickedFiles()
	{
		Build.UserFolder();
		string pack = Path.Combine(S.UserFolder, "house.Sims2Pack"), saved = Path.Combine(S.UserFolder, "saved.Sims2Pack");
		File.WriteAllBytes(pack, Build.Sims2Pack("Lot", "house.package", Build.Lot("House"), "sofa.package", Build.Object("Sofa", 7)));
		ListView list = new ListView();
		S2Sims2Pack sims2Pack = new S2Sims2Pack(pack, list);
		// Unticks the second entry, the sofa, so SaveAs should leave it out.
		sims2Pack[1].enabled = false;

		sims2Pack.SaveAs(saved);
		ListView reopened = new ListView();
		S2Sims2Pack again = new S2Sims2Pack(saved, reopened);

		Assert.Equal(new[] { "Lot" }, Types(reopened));
		Assert.Equal("Lot", again.type);
		Assert.Equal("Packed house.package", again[0].description);
		// Comparing md5 values checks that the kept lot's contents are unchanged by the save.
		Assert.Equal(sims2Pack[0].md5, again[0].md5);
	}

	[Fact]
	public void NewSims2PackHoldsTheSelectedPackagesAndTheDescription()
	{
		ListView browsed;
		// The form returned by BrowseTests.BrowseDownloads is disposed when this block ends.
		using (WinFormMain form = BrowseTests.BrowseDownloads(out browsed))
		{
			string pack = Path.Combine(S.UserFolder, "new.Sims2Pack");
			ArrayList files = new ArrayList { S.Downloads + "chair.package", S.Downloads + "Sub/house.off", S.Downloads + "junk.package" };

			new S2Sims2Pack(files, "My things", pack);
			ListView list = new ListView();
			S2Sims2Pack opened = new S2Sims2Pack(pack, list);

			// Entries come back in the order they were given, and junk.package is listed as
			// Unknown.
			Assert.Equal(new[] { "Object", "Lot", "Unknown" }, Types(list));
			// Only the first entry is expected to carry the description; the others stay empty.
			Assert.Equal(new[] { "My things", "", "" }, new[] { opened[0].description, opened[1].description, opened[2].description });
			Assert.Equal("house.off", opened[1].fileName);
		}
	}
}
