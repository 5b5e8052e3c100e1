/*
 * Tests of the package browser form: each builds a game user folder through Build, fills
 * S.Downloads with test packages, then drives the form by setting the folder combo box's
 * SelectedIndex and calling its handlers, and reads controls back by their member names through
 * Build.Get. BrowseDownloads is the shared setup and leaves the Downloads folder loaded. Row finds
 * a list row by the file name in sub-item 4, which the assertions here treat as the file-name
 * column.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Sims2Pack_Installer;
using Xunit;
using S = S2.Sims2Directories;

public class BrowseTests
{
	/// <summary>Downloads with two identical objects, a junk file, and a subfolder holding a disabled lot.</summary>
	internal static WinFormMain BrowseDownloads(out ListView list)
	{
		Build.UserFolder();
		// S.Downloads ends with a separator, so appending "Sub" gives a folder inside Downloads.
		Directory.CreateDirectory(S.Downloads + "Sub");
		Directory.CreateDirectory(S.LotCatalog);
		// Both chair files get the same bytes, so both are expected to be flagged duplicated,
		// while junk.package is not.
		File.WriteAllBytes(S.Downloads + "chair.package", Build.Object("Chair", 1));
		File.WriteAllBytes(S.Downloads + "chair copy.package", Build.Object("Chair", 1));
		// Three bytes are too few for any package header, yet the file is still expected to appear
		// as a row.
		File.WriteAllBytes(S.Downloads + "junk.package", new byte[] { 1, 2, 3 });
		// The row for this .off file is expected to be unchecked, while chair.package is checked.
		File.WriteAllBytes(S.Downloads + "Sub/house.off", Build.Lot("House"));
		WinFormMain form = new WinFormMain();
		form.Show();
		Config.fileExistsWarningDialog = new Answer(false);
		list = (ListView) Build.Get(form, "filesList");
		((ComboBox) Build.Get(form, "comboBoxDir")).SelectedIndex = 0;
		return form;
	}

	public static ListViewItem Row(ListView list, string fileName)
	{
		// Single throws when no row or more than one row has that name, so each lookup also checks
		// that the file is listed exactly once.
		return list.Items.Cast<ListViewItem>().Single(i => i.SubItems[4].Text == fileName);
	}

	[Fact]
	public void StartsBrowsingWithTheUserFoldersToChooseFrom()
	{
		Build.UserFolder();
		Directory.CreateDirectory(S.Downloads + "Sub");
		using (WinFormMain form = new WinFormMain())
		{
			ComboBox folders = (ComboBox) Build.Get(form, "comboBoxDir");

			Assert.Equal("Browsing local folder :", ((Label) Build.Get(form, "labelPackName")).Text);
			// The subfolder created above shows as " - Sub" right after its parent folder, and
			// "Browse..." comes last.
			Assert.Equal(new[] { "Downloads", " - Sub", "LotCatalog", "SavedSims", "Teleport", "Browse..." }, folders.Items.Cast<object>().Select(o => o.ToString()));
		}
	}

	[Fact]
	public void TheSplashScreenOpensTheBrowserWhenLoadingEnds()
	{
		Build.UserFolder();
		using (SplashScreen splash = new SplashScreen())
		using (Form browser = (Form) Build.Get(splash, "tForm"))
		{
			// Waiting for the loader thread to end keeps the visibility check from running before
			// loading has finished.
			splash.loader.Join();
			Assert.True(browser.Visible);
		}
	}

	[Fact]
	public void ChoosingAFolderListsItsPackages()
	{
		ListView list;
		using (WinFormMain form = BrowseDownloads(out list))
		{
			ListViewItem house = Row(list, "house.off");
			ComboBox folders = (ComboBox) Build.Get(form, "comboBoxDir");
			Label count = (Label) Build.Get(form, "labelNumItems");

			// Four rows: the three top-level files plus house.off from Sub, because browsing
			// starts recursive.
			Assert.Equal("Number of packages: 4", count.Text);
			Assert.False(house.Checked);
			// Sub-item 3 is skipped, so the expected values are sub-items 0, 1, 2, 4, 5 and 6: lot
			// name, kind, file name, folder and last write time.
			Assert.Equal(new[] { "", "House", "Lot", "house.off", "Sub", File.GetLastWriteTime(S.Downloads + "Sub/house.off").ToString("yyyy-MM-dd HH:mm") },
				house.SubItems.Cast<ListViewItem.ListViewSubItem>().Select(s => s.Text).Where((t, i) => i != 3));
			Assert.True(Row(list, "chair.package").Checked);
			Assert.Equal(new[] { true, true, false }, new[] { "chair.package", "chair copy.package", "junk.package" }.Select(f => ((S2CPackage) Row(list, f).Tag).duplicated));
			S2CINPackageDirectory folder = (S2CINPackageDirectory) Build.Get(form, "fS2Folder");
			// The duplicated flags must come out the same after the folder's file list is rebuilt.
			folder.ReloadFiles(true);
			S2CPackageList reloaded = (S2CPackageList) Build.Get(Build.Get(folder, "dataControl"), "files");
			Assert.Equal(new[] { true, true, false }, new[] { "chair.package", "chair copy.package", "junk.package" }
				.Select(f => reloaded.Cast<S2CPackage>().Single(p => p.fileName.EndsWith("/" + f)).duplicated));

			((CheckBox) Build.Get(form, "checkBoxRecursive")).Checked = false;
			// Moving to another entry and back makes the selection change, so Downloads is loaded
			// again, now without subfolders.
			folders.SelectedIndex = 1;
			folders.SelectedIndex = 0;
			// OrderBy makes the check independent of the order in which rows were added.
			Assert.Equal(new[] { "chair copy.package", "chair.package", "junk.package" }, list.Items.Cast<ListViewItem>().Select(i => i.SubItems[4].Text).OrderBy(t => t));

			// Going by the entries checked in the first test, index 2 is LotCatalog, which
			// BrowseDownloads creates empty.
			folders.SelectedIndex = 2;
			Assert.Empty(list.Items);
			Assert.Equal("Number of packages: 0", count.Text);
		}
	}

	[Fact]
	public void SelectingAListedPackageShowsItsDetails()
	{
		Build.UserFolder();
		// The md5 is taken from the same bytes as the chair files, so the first tab-separated
		// field of the list line matches them.
		string md5 = new S2CPackage(Build.Object("Chair", 1), "x").md5;
		string listFile = Path.Combine(S.UserFolder, "packages.txt");
		File.WriteAllText(listFile, "2026-01-01\n" + md5 + "\tBest chair\tAnn\tann@example.com\texample.com\t2.0\tTrue\tComfy\n");
		ListView list;
		using (WinFormMain form = BrowseDownloads(out list))
		{
			// The description list is replaced after the form exists; reselecting the folder below
			// makes the rows pick it up.
			Config.packageDescription = new S2CIPackageDescription(listFile, Path.Combine(S.UserFolder, "none.txt"));
			((ComboBox) Build.Get(form, "comboBoxDir")).SelectedIndex = 1;
			((ComboBox) Build.Get(form, "comboBoxDir")).SelectedIndex = 0;
			ListViewItem chair = Row(list, "chair.package");
			chair.Selected = true;

			Assert.Equal(new[] { "2.0", "Ann", "Comfy" }, new[] { "labelVersion", "labelAuthor", "richTextBoxDescription" }.Select(c => ((Control) Build.Get(form, c)).Text));
			Assert.True(((Label) Build.Get(form, "labelEmail")).Visible);
			Assert.True(((Label) Build.Get(form, "labelGoToWebsite")).Visible);
			Assert.Equal("Best chair", chair.SubItems[1].Text);
			Assert.Equal(System.Drawing.Color.Red, chair.BackColor);
		}
	}

	[Fact]
	public void AFileThatCantBeOpenedIsSkippedAfterAsking()
	{
		ListView list;
		using (WinFormMain form = BrowseDownloads(out list))
		using (new FileStream(S.Downloads + "chair.package", FileMode.Open, FileAccess.ReadWrite, FileShare.None))
		{
			Timer yes = new Timer { Interval = 200 };
			// After 200 ms the timer sets DialogResult on the last open form, which closes the
			// modal question with Yes; the tick runs inside that dialog's message loop.
			yes.Tick += (s, e) => { yes.Stop(); Application.OpenForms.Cast<Form>().Last().DialogResult = DialogResult.Yes; };
			yes.Start();
			((ComboBox) Build.Get(form, "comboBoxDir")).SelectedIndex = 1;
			((ComboBox) Build.Get(form, "comboBoxDir")).SelectedIndex = 0;

			// A stopped timer shows that the tick ran, so a question was shown and answered.
			Assert.False(yes.Enabled);
			Assert.Equal(new[] { "chair copy.package", "house.off", "junk.package" }, list.Items.Cast<ListViewItem>().Select(i => i.SubItems[4].Text).OrderBy(t => t));
		}
	}

	[Fact]
	public void ClickingAColumnSortsAndASecondClickReverses()
	{
		ListView list;
		using (WinFormMain form = BrowseDownloads(out list))
		{
			// Column 4 holds file names; ascending, "chair copy.package" sorts before
			// "chair.package" because a space comes before a dot, and house.off and junk.package
			// follow.
			Build.Call(form, "filesList_ColumnClick", list, new ColumnClickEventArgs(4));
			Assert.Equal("chair copy.package", list.Items[0].SubItems[4].Text);

			// The second click on the same column reverses the order, so junk.package comes first.
			Build.Call(form, "filesList_ColumnClick", list, new ColumnClickEventArgs(4));
			Assert.Equal("junk.package", list.Items[0].SubItems[4].Text);
		}
	}
}
