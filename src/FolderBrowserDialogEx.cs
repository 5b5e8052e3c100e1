using System.Windows.Forms;

namespace Sims2Pack_Installer
{
	/// <summary>
	/// A folder chooser. The Windows Forms chooser has no edit box, so ShowFullPathInEditBox is
	/// only kept.
	/// </summary>
	public class FolderBrowserDialogEx
	{
		private FolderBrowserDialog dialog = new FolderBrowserDialog();

		public bool ShowFullPathInEditBox;

		public string Description
		{
			get { return dialog.Description; }
			set { dialog.Description = value; }
		}

		public string SelectedPath
		{
			get { return dialog.SelectedPath; }
			set { dialog.SelectedPath = value; }
		}

		public bool ShowNewFolderButton
		{
			get { return dialog.ShowNewFolderButton; }
			set { dialog.ShowNewFolderButton = value; }
		}

		public DialogResult ShowDialog()
		{
			return dialog.ShowDialog();
		}

		public DialogResult ShowDialog(IWin32Window owner)
		{
			return dialog.ShowDialog(owner);
		}
	}
}
