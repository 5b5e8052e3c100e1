using System.Drawing;
using System.Windows.Forms;

namespace Sims2Pack_Installer
{
	/// <summary>
	/// Asks for one line of text.
	/// </summary>
	public class InputDialog : Form
	{
		private Label labelDescription = new Label();
		private TextBox textBoxInput = new TextBox();

		public InputDialog()
		{
			Text = "Sims2Pack Clean Installer";
			ClientSize = new Size(360, 100);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			StartPosition = FormStartPosition.CenterParent;
			MaximizeBox = MinimizeBox = false;
			labelDescription.SetBounds(12, 10, 336, 18);
			labelDescription.Text = "Enter a name:";
			textBoxInput.SetBounds(12, 32, 336, 20);
			Controls.AddRange(new Control[] { labelDescription, textBoxInput });
			AcceptButton = AddButton("OK", DialogResult.OK, 182);
			CancelButton = AddButton("Cancel", DialogResult.Cancel, 268);
		}

		private Button AddButton(string text, DialogResult result, int left)
		{
			Button button = new Button();
			button.Text = text;
			button.DialogResult = result;
			button.SetBounds(left, 64, 80, 26);
			Controls.Add(button);
			return button;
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
