/*
 * Drives the browse window's file actions on the Downloads list: disabling, enabling, moving,
 * renaming, deleting and adding to the local package list. Each test gets a window and its list
 * from BrowseTests.BrowseDownloads and picks rows by file name through BrowseTests.Row. It fires
 * private menu handlers through Build.Call, then checks both the files on disk and what the rows
 * show. Overwrite questions go to Config.fileExistsWarningDialog, which a test replaces with an
 * Answer or the real dialog.
 */
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Sims2Pack_Installer;
using Xunit;
using S = S2.Sims2Directories;

public class FileActionTests
{
	[Fact]
	public void DisablingAndEnablingRenamesTheFilesAndTicks()
	{
		ListView list;
		using (WinFormMain form = BrowseTests.BrowseDownloads(out list))
		{
			BrowseTests.Row(list, "chair.package").Selected = true;
			BrowseTests.Row(list, "junk.package").Selected = true;

			// Disable turns .package into .off for every selected row and unticks those rows.
			Build.Call(form, "menuItemDisable_Click", null, null);
			Assert.True(File.Exists(S.Downloads + "chair.off") && File.Exists(S.Downloads + "junk.off"));
			Assert.False(File.Exists(S.Downloads + "chair.package"));
			Assert.False(BrowseTests.Row(list, "chair.off").Checked || BrowseTests.Row(list, "junk.off").Checked);

			Build.Call(form, "menuItemEnable_Click", null, null);
			Assert.True(File.Exists(S.Downloads + "chair.package") && File.Exists(S.Downloads + "junk.package"));
			Assert.True(BrowseTests.Row(list, "chair.package").Checked && BrowseTests.Row(list, "junk.package").Checked);
		}
	}

	[Fact]
	public void MovingPutsTheFilesIntoTheChosenFolder()
	{
		ListView list;
		using (WinFormMain form = BrowseTests.BrowseDownloads(out list))
		{
			BrowseTests.Row(list, "chair.package").Selected = true;
			// The clicked menu item's text names the target, so Sub is a subfolder of Downloads;
			// the row's sixth column then shows it.
			Build.Call(form, "menuItemMoveToDownloads_Click", new MenuItem("Sub"), null);
			Assert.True(File.Exists(S.Downloads + "Sub/chair.package"));
			Assert.Equal("Sub", BrowseTests.Row(list, "chair.package").SubItems[5].Text);

			BrowseTests.Row(list, "house.off").Selected = true;
			// Root moves house.off into Downloads itself.
			Build.Call(form, "menuItemMoveToDownloads_Click", new MenuItem("Root"), null);
			Assert.True(File.Exists(S.Downloads + "house.off") && !File.Exists(S.Downloads + "Sub/house.off"));
			// The Move menu lists Root first, then Sub.
			Assert.Equal(new[] { "Root", "Sub" }, ((MenuItem) Build.Get(form, "menuItemMoveToDownloads")).MenuItems.Cast<MenuItem>().Select(m => m.Text));
		}
	}

	[Fact]
	public void RenamingAndDeletingActOnTheFile()
	{
		ListView list;
		using (WinFormMain form = BrowseTests.BrowseDownloads(out list))
		{
			S2CPackage chair = (S2CPackage) BrowseTests.Row(list, "chair.package").Tag;
			// Rename keeps the same row object and updates its fifth column.
			chair.Rename("seat.package");
			Assert.Equal("seat.package", chair.GetItem().SubItems[4].Text);
			Assert.True(File.Exists(S.Downloads + "seat.package"));

			chair.Remove();
			Assert.False(File.Exists(S.Downloads + "seat.package"));
		}
	}

	[Fact]
	public void RenamingOrMovingOntoAnExistingFileAsksFirst()
	{
		ListView list;
		using (WinFormMain form = BrowseTests.BrowseDownloads(out list))
		{
			// The refusing Answer counts two questions: the rename onto junk.package and the move
			// onto the file written into Sub.
			Answer refuse = new Answer(false);
			Config.fileExistsWarningDialog = refuse;
			S2CPackage copy = (S2CPackage) BrowseTests.Row(list, "chair copy.package").Tag;
			File.WriteAllText(S.Downloads + "Sub/chair copy.package", "keep");

			copy.Rename("junk.package");
			copy.MoveTo(S.Downloads + "Sub");
			Assert.Equal(2, refuse.asked);
			// junk.package still holds its 3 bytes, so the refused rename did not overwrite it.
			Assert.Equal(3, new FileInfo(S.Downloads + "junk.package").Length);
			Assert.Equal("keep", File.ReadAllText(S.Downloads + "Sub/chair copy.package"));

			Config.fileExistsWarningDialog = new Answer(true);
			// Once accepted, the rename replaces junk.package, and the md5 computed from the new
			// file matches the source's.
			copy.Rename("junk.package");
			Assert.False(File.Exists(S.Downloads + "chair copy.package"));
			Assert.Equal(copy.md5, new S2CPackage(File.ReadAllBytes(S.Downloads + "junk.package"), "j").md5);
		}
	}

	[Fact]
	public void EnterInTheFileExistsDialogSkips()
	{
		ListView list;
		using (WinFormMain form = BrowseTests.BrowseDownloads(out list))
		{
			FileExistsWarningDialog dialog = new FileExistsWarningDialog();
			Config.fileExistsWarningDialog = dialog;
			// The form timer ticks through the modal dialog's message loop 200 ms in and presses
			// Enter through the protected ProcessDialogKey.
			Timer enter = new Timer { Interval = 200 };
			enter.Tick += (s, e) => { enter.Stop(); typeof(Form).GetMethod("ProcessDialogKey", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(dialog, new object[] { Keys.Enter }); };
			enter.Start();

			((S2CPackage) BrowseTests.Row(list, "chair.package").Tag).Rename("junk.package");
			// Enter means skip: chair.package stays, and junk.package keeps its 3 bytes.
			Assert.True(File.Exists(S.Downloads + "chair.package"));
			Assert.Equal(3, new FileInfo(S.Downloads + "junk.package").Length);
		}
	}

	[Fact]
	public void AddingToTheDatabaseRecordsTheDevModeDetails()
	{
		// A devMode file beside the executable supplies the recorded details in four lines: db, an
		// author name, a mail address and a web address. The finally block removes it so that
		// other tests do not see it.
		string devMode = Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), "devMode");
		File.WriteAllLines(devMode, new[] { "db", "Some Author", "author@example.org", "www.example.org" });
		ListView list;
		try
		{
			using (WinFormMain form = BrowseTests.BrowseDownloads(out list))
			{
				string localPackages = Path.Combine(S.UserFolder, "localpackages.txt");
				Config.packageDescription = new S2CIPackageDescription("", localPackages);
				ListViewItem chair = BrowseTests.Row(list, "chair.package");
				chair.Selected = true;
				Assert.True(((MenuItem) Build.Get(form, "menuItemAddToDB")).Enabled);

				Build.Call(form, "menuItemAddToDB_Click", null, null);
				string md5 = ((S2CPackage) chair.Tag).md5;
				// The second line of the list file starts with the md5, the name Chair and the
				// three details, tab separated; only these first five fields are compared.
				Assert.Equal(md5 + "\tChair\tSome Author\tauthor@example.org\twww.example.org", string.Join("\t", File.ReadAllLines(localPackages)[1].Split('\t').Take(5)));
				// The author is also written into the package file itself.
				Assert.Equal("Some Author", new S2CPackage(File.ReadAllBytes(S.Downloads + "chair.package"), "c").info.author);
			}
		}
		finally
		{
			File.Delete(devMode);
		}
	}
}
