using System.Drawing;
using System.Windows.Forms;

namespace Sims2Pack_Installer
{
	/// <summary>
	/// Asks for the description of a new Sims2Pack.
	/// </summary>
	public class FormNew : Form
	{
		private TextBox textBoxDescription = new TextBox();

		public FormNew()
		{
			Text = "New Sims2Pack";
			ClientSize = new Size(400, 200);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			StartPosition = FormStartPosition.CenterParent;
			MaximizeBox = MinimizeBox = false;
			Label label = new Label();
			label.Text = "Description:";
			label.SetBounds(12, 10, 376, 18);
			textBoxDescription.Multiline = true;
			textBoxDescription.SetBounds(12, 30, 376, 124);
			Button buttonOK = new Button();
			buttonOK.Text = "OK";
			buttonOK.DialogResult = DialogResult.OK;
			buttonOK.SetBounds(222, 164, 80, 26);
			Button buttonCancel = new Button();
			buttonCancel.Text = "Cancel";
			buttonCancel.DialogResult = DialogResult.Cancel;
			buttonCancel.SetBounds(308, 164, 80, 26);
			Controls.AddRange(new Control[] { label, textBoxDescription, buttonOK, buttonCancel });
			CancelButton = buttonCancel;
		}

		public string description
		{
			get { return textBoxDescription.Text; }
		}
	}
}
