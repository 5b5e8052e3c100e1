using System.Windows.Forms;

namespace Sims2Pack_Installer
{
	/// <summary>
	/// Asks before an existing file is overwritten.
	/// </summary>
	public class FileExistsWarningDialog : Form
	{
		private Label labelMessage;

		public FileExistsWarningDialog()
		{
			Util.SetUpDialog(this, "File exists", 420, 110);
			labelMessage = Util.AddLabel(this, "", 12, 12, 396, 50);
			Util.AddButton(this, "Overwrite", DialogResult.Yes, 242, 72);
			AcceptButton = CancelButton = Util.AddButton(this, "Skip", DialogResult.No, 328, 72);
			ActiveControl = (Control) AcceptButton;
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
