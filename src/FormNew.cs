/*
 * Shows a multi-line box for the description of a new Sims2Pack, with OK and Cancel buttons.
 */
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
			Util.SetUpDialog(this, "New Sims2Pack", 400, 200);
			Util.AddLabel(this, "Description:", 12, 10, 376, 18);
			textBoxDescription.Multiline = true;
			textBoxDescription.SetBounds(12, 30, 376, 124);
			Controls.Add(textBoxDescription);
			Util.AddButton(this, "OK", DialogResult.OK, 222, 164);
			CancelButton = Util.AddButton(this, "Cancel", DialogResult.Cancel, 308, 164);
		}

		/// <summary>
		/// Reads the box live, so it holds the typed text even after Cancel; callers must check the
		/// dialog result first.
		/// </summary>
		public string description
		{
			get { return textBoxDescription.Text; }
		}
	}
}
