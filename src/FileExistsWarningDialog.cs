using System.Drawing;
using System.Windows.Forms;

namespace Sims2Pack_Installer
{
	/// <summary>
	/// Asks before an existing file is overwritten.
	/// </summary>
	public class FileExistsWarningDialog : Form
	{
		private Label labelMessage = new Label();

		public FileExistsWarningDialog()
		{
			Text = "File exists";
			ClientSize = new Size(420, 110);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			StartPosition = FormStartPosition.CenterParent;
			MaximizeBox = MinimizeBox = false;
			labelMessage.SetBounds(12, 12, 396, 50);
			Button buttonYes = new Button();
			buttonYes.Text = "Overwrite";
			buttonYes.DialogResult = DialogResult.Yes;
			buttonYes.SetBounds(232, 72, 85, 26);
			Button buttonNo = new Button();
			buttonNo.Text = "Skip";
			buttonNo.DialogResult = DialogResult.No;
			buttonNo.SetBounds(323, 72, 85, 26);
			Controls.AddRange(new Control[] { labelMessage, buttonYes, buttonNo });
			AcceptButton = buttonNo;
			CancelButton = buttonNo;
		}

		/// <summary>
		/// True when the user lets the file be overwritten.
		/// </summary>
		public virtual bool Ask(string fileName)
		{
			labelMessage.Text = fileName + "\n\nThis file already exists. Do you want to overwrite it?";
			return ShowDialog() == DialogResult.Yes;
		}
	}
}
