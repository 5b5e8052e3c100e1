/*
 * Shows a label and a one-line text box; callers set Description and InputString before showing it
 * and read InputString afterwards. Enter presses OK and Escape presses Cancel.
 */
using System.Windows.Forms;

namespace Sims2Pack_Installer
{
	/// <summary>
	/// Asks for one line of text.
	/// </summary>
	public class InputDialog : Form
	{
		private Label labelDescription;
		private TextBox textBoxInput = new TextBox();

		public InputDialog()
		{
			Util.SetUpDialog(this, "Enter a name", 360, 100);
			labelDescription = Util.AddLabel(this, "Enter a name:", 12, 10, 336, 18);
			textBoxInput.SetBounds(12, 32, 336, 20);
			Controls.Add(textBoxInput);
			AcceptButton = Util.AddButton(this, "OK", DialogResult.OK, 182, 64);
			CancelButton = Util.AddButton(this, "Cancel", DialogResult.Cancel, 268, 64);
		}

		public string Description
		{
			get { return labelDescription.Text; }
			set { labelDescription.Text = value; }
		}

		public string InputString
		{
			get { return textBoxInput.Text; }
			set { textBoxInput.Text = value; }
		}
	}
}
