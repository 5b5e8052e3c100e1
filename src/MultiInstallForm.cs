/*
 * Gathers the Sims2Pack and package files under a folder, or under the unpacked contents of an
 * archive, and lists them by path relative to that folder. The constructor does all the gathering,
 * so the files list and status text are set before the form shows. Install then walks that same
 * list in order and writes one report line per file, which the Install button shows in a message
 * box before closing the form. Config is loaded first because the temporary folder and the
 * overwrite question both come from it.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;
using SharpCompress.Archives;
using SharpCompress.Common;
using S = S2.Sims2Directories;

namespace Sims2Pack_Installer
{
	/// <summary>
	/// Installs all the Sims2Pack and package files in a folder and its subfolders, or in a .zip
	/// or .rar file (unpacked into the temporary folder first).
	/// </summary>
	public class MultiInstallForm : Form
	{
		internal ArrayList files = new ArrayList();
		internal Label labelStatus = new Label();
		private ListBox listFiles = new ListBox();
		private Button buttonInstall;

		public MultiInstallForm(string path)
		{
			Config.LoadConfig();
			Text = "Install all: " + Path.GetFileName(path.TrimEnd(Path.DirectorySeparatorChar));
			ClientSize = new Size(480, 360);
			StartPosition = FormStartPosition.CenterScreen;
			labelStatus.Dock = DockStyle.Top;
			labelStatus.Height = 30;
			listFiles.Dock = DockStyle.Fill;
			Panel panelButtons = new Panel();
			panelButtons.Dock = DockStyle.Bottom;
			panelButtons.Height = 40;
			buttonInstall = Util.AddButton(panelButtons, "Install", DialogResult.None, 304, 8);
			buttonInstall.Click += new EventHandler(buttonInstall_Click);
			Button buttonCancel = Util.AddButton(panelButtons, "Cancel", DialogResult.Cancel, 390, 8);
			buttonCancel.Click += new EventHandler(buttonCancel_Click);
			Controls.AddRange(new Control[] { listFiles, panelButtons, labelStatus });
			CancelButton = buttonCancel;

			string folder = path;
			// A path that is a file is unpacked into a temporary folder named after it. That
			// folder is emptied first so files from an earlier unpacking are not installed too;
			// for example, Hats.zip unpacks into tempFolder + "Hats".
			if (File.Exists(path))
			{
				folder = Config.tempFolder + Path.GetFileNameWithoutExtension(path);
				if (Directory.Exists(folder)) Directory.Delete(folder, true);
				Directory.CreateDirectory(folder);
				using (IArchive archive = ArchiveFactory.Open(path))
				{
					foreach (IArchiveEntry entry in archive.Entries)
					{
						if (!entry.IsDirectory) entry.WriteToDirectory(folder, new ExtractionOptions() { ExtractFullPath = true, Overwrite = true });
					}
				}
			}
			if (Directory.Exists(folder))
			{
				// Sims2Packs are added before packages, so they are listed and installed first.
				files.AddRange(Directory.GetFiles(folder, "*.Sims2Pack", SearchOption.AllDirectories));
				files.AddRange(Directory.GetFiles(folder, "*.package", SearchOption.AllDirectories));
			}
			foreach (string file in files)
			{
				listFiles.Items.Add(file.Substring(folder.Length).TrimStart(Path.DirectorySeparatorChar));
			}
			labelStatus.Text = (files.Count == 0) ? path + "\nThere is nothing to install." : files.Count + " files to install:";
			buttonInstall.Enabled = (files.Count > 0);
		}

		/// <summary>
		/// Each Sims2Pack the way the default install does, each package copied into Downloads.
		/// Gives what was installed.
		/// </summary>
		internal string Install()
		{
			StringBuilder report = new StringBuilder();
			foreach (string file in files)
			{
				bool success;
				if (string.Compare(Path.GetExtension(file), ".Sims2Pack", true) == 0)
				{
					S2Sims2Pack pack = new S2Sims2Pack(file, new ListView());
					using (FormInstall defaults = new FormInstall(pack.type))
					{
						// The FormInstall is never shown; it only supplies the default folder for
						// the pack's type. Lots go through the lot install and keep their
						// furniture.
						success = (pack.type == "Lot") ? pack.InstallLotPackage(false) : pack.InstallNormalPackage(defaults.installDir, true);
					}
				}
				else
				{
					Directory.CreateDirectory(S.Downloads);
					string target = S.Downloads + Path.GetFileName(file);
					// An existing target is overwritten only if the user agrees; otherwise the
					// file is reported as not installed.
					success = !File.Exists(target) || Config.fileExistsWarningDialog.Ask(target);
					if (success) File.Copy(file, target, true);
				}
				report.AppendLine((success ? "Installed: " : "Not installed: ") + Path.GetFileName(file));
			}
			return report.ToString();
		}

		private void buttonInstall_Click(object sender, EventArgs e)
		{
			// Disabled so a second click cannot start the install again.
			buttonInstall.Enabled = false;
			MessageBox.Show(Install(), "Installed", MessageBoxButtons.OK, MessageBoxIcon.Information);
			Close();
		}

		private void buttonCancel_Click(object sender, EventArgs e)
		{
			Close();
		}
	}
}
