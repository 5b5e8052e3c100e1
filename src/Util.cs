using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace Sims2Pack_Installer
{
	public class Util
	{
		/// <summary>
		/// The last folder name of a path, for example "B" for "C:\A\B\".
		/// </summary>
		public static string getFolderName(string path)
		{
			return Path.GetFileName(path.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar));
		}

		/// <summary>
		/// Gives a dialog its title and size, with a fixed border, centred on its owner.
		/// </summary>
		public static void SetUpDialog(Form dialog, string text, int width, int height)
		{
			dialog.Text = text;
			dialog.ClientSize = new Size(width, height);
			dialog.FormBorderStyle = FormBorderStyle.FixedDialog;
			dialog.StartPosition = FormStartPosition.CenterParent;
			dialog.MaximizeBox = dialog.MinimizeBox = false;
		}

		public static Label AddLabel(Control parent, string text, int left, int top, int width, int height)
		{
			Label label = new Label();
			label.Text = text;
			label.SetBounds(left, top, width, height);
			parent.Controls.Add(label);
			return label;
		}

		public static Button AddButton(Control parent, string text, DialogResult result, int left, int top)
		{
			Button button = new Button();
			button.Text = text;
			button.DialogResult = result;
			button.SetBounds(left, top, 80, 26);
			parent.Controls.Add(button);
			return button;
		}
	}
}
