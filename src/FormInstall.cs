/*
 * Builds a dialog that starts from the default install target for a Sims2Pack type. Only when the
 * user picks the custom option and presses OK does it copy the folder, extension and import choice
 * from its controls into the public fields that callers read after it closes. MultiInstallForm
 * also builds it without showing it, just to read the type's default folder.
 */
using System;
using System.Windows.Forms;
using S = S2.Sims2Directories;

namespace Sims2Pack_Installer
{
	/// <summary>
	/// The choice between the default install and one's own: target folder, file extension and
	/// whether an import file is written. The defaults follow the Sims2Pack's type.
	/// </summary>
	public class FormInstall : Form
	{
		public bool defaultInstall = true;
		public string installDir;
		public string extension = ".package";
		public bool generateImport;

		private RadioButton radioDefault = new RadioButton();
		private RadioButton radioCustom = new RadioButton();
		private TextBox textBoxDir = new TextBox();
		private TextBox textBoxExtension = new TextBox();
		private CheckBox checkBoxImport = new CheckBox();

		public FormInstall(string type)
		{
			// Lot, Family and Person go to Teleport with an import file; any other type string,
			// "Unknown" included, goes to Downloads without one.
			bool toTeleport = (type == "Lot") || (type == "Family") || (type == "Person");
			installDir = toTeleport ? S.Teleport : S.Downloads;
			generateImport = toTeleport;

			Util.SetUpDialog(this, "Install " + type, 420, 200);
			radioDefault.Text = "Default install";
			radioDefault.Checked = true;
			radioDefault.SetBounds(12, 10, 396, 20);
			radioCustom.Text = "Install with these settings:";
			radioCustom.SetBounds(12, 34, 396, 20);
			Util.AddLabel(this, "Folder:", 30, 64, 70, 18);
			textBoxDir.Text = installDir;
			textBoxDir.SetBounds(100, 62, 308, 20);
			Util.AddLabel(this, "Extension:", 30, 92, 70, 18);
			textBoxExtension.Text = extension;
			textBoxExtension.SetBounds(100, 90, 100, 20);
			checkBoxImport.Text = "Write an import file";
			checkBoxImport.Checked = generateImport;
			checkBoxImport.SetBounds(30, 118, 300, 20);
			Controls.AddRange(new Control[] { radioDefault, radioCustom, textBoxDir, textBoxExtension, checkBoxImport });
			AcceptButton = Util.AddButton(this, "OK", DialogResult.OK, 242, 162);
			((Button) AcceptButton).Click += new EventHandler(buttonOK_Click);
			CancelButton = Util.AddButton(this, "Cancel", DialogResult.Cancel, 328, 162);
		}

		private void buttonOK_Click(object sender, EventArgs e)
		{
			// Only OK runs this, so Cancel leaves the constructor's defaults in place; with the
			// default option still checked, the edited boxes are ignored.
			defaultInstall = radioDefault.Checked;
			if (!defaultInstall)
			{
				installDir = textBoxDir.Text;
				extension = textBoxExtension.Text;
				generateImport = checkBoxImport.Checked;
			}
		}
	}
}
