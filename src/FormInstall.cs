using System;
using System.Drawing;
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
			bool toTeleport = (type == "Lot") || (type == "Family") || (type == "Person");
			installDir = toTeleport ? S.Teleport : S.Downloads;
			generateImport = toTeleport;

			Text = "Install " + type;
			ClientSize = new Size(420, 200);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			StartPosition = FormStartPosition.CenterParent;
			MaximizeBox = MinimizeBox = false;
			radioDefault.Text = "Default install";
			radioDefault.Checked = true;
			radioDefault.SetBounds(12, 10, 396, 20);
			radioCustom.Text = "Install with these settings:";
			radioCustom.SetBounds(12, 34, 396, 20);
			Label labelDir = new Label();
			labelDir.Text = "Folder:";
			labelDir.SetBounds(30, 64, 70, 18);
			textBoxDir.Text = installDir;
			textBoxDir.SetBounds(100, 62, 308, 20);
			Label labelExtension = new Label();
			labelExtension.Text = "Extension:";
			labelExtension.SetBounds(30, 92, 70, 18);
			textBoxExtension.Text = extension;
			textBoxExtension.SetBounds(100, 90, 100, 20);
			checkBoxImport.Text = "Write an import file";
			checkBoxImport.Checked = generateImport;
			checkBoxImport.SetBounds(30, 118, 300, 20);
			Button buttonOK = new Button();
			buttonOK.Text = "OK";
			buttonOK.DialogResult = DialogResult.OK;
			buttonOK.SetBounds(242, 162, 80, 26);
			buttonOK.Click += new EventHandler(buttonOK_Click);
			Button buttonCancel = new Button();
			buttonCancel.Text = "Cancel";
			buttonCancel.DialogResult = DialogResult.Cancel;
			buttonCancel.SetBounds(328, 162, 80, 26);
			Controls.AddRange(new Control[] { radioDefault, radioCustom, labelDir, textBoxDir, labelExtension,
				textBoxExtension, checkBoxImport, buttonOK, buttonCancel });
			AcceptButton = buttonOK;
			CancelButton = buttonCancel;
		}

		private void buttonOK_Click(object sender, EventArgs e)
		{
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
