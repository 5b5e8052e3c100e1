using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace Sims2Pack_Installer
{
	/// <summary>
	/// A window beside the main one that shows a package's pictures and then its textures, one
	/// at a time.
	/// </summary>
	public class FormPreview : Form
	{
		internal PictureBox pictureBox = new PictureBox();
		private ArrayList shown = new ArrayList();
		private int current;

		public FormPreview()
		{
			Text = "Preview";
			ClientSize = new Size(260, 260);
			FormBorderStyle = FormBorderStyle.SizableToolWindow;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.Manual;
			pictureBox.Dock = DockStyle.Fill;
			pictureBox.SizeMode = PictureBoxSizeMode.Zoom;
			Controls.Add(pictureBox);
		}

		public void Preview(ArrayList images, ArrayList textures)
		{
			shown = new ArrayList(images);
			shown.AddRange(textures);
			current = 0;
			ShowCurrent();
			if (!Visible)
			{
				if (ActiveForm != null) Location = new Point(ActiveForm.Right, ActiveForm.Top);
				Show();
			}
		}

		public void Clear()
		{
			shown.Clear();
			pictureBox.Image = null;
			Text = "Preview";
		}

		public void Next()
		{
			if (shown.Count == 0) return;
			current = (current + 1) % shown.Count;
			ShowCurrent();
		}

		public void Previous()
		{
			if (shown.Count == 0) return;
			current = (current + shown.Count - 1) % shown.Count;
			ShowCurrent();
		}

		private void ShowCurrent()
		{
			pictureBox.Image = (shown.Count > 0) ? (Image) shown[current] : null;
			Text = "Preview " + (current + 1) + "/" + shown.Count;
		}

		protected override void OnFormClosing(FormClosingEventArgs e)
		{
			// Closing only hides the window, so the main window can show it again.
			if (e.CloseReason == CloseReason.UserClosing)
			{
				e.Cancel = true;
				Hide();
			}
			base.OnFormClosing(e);
		}
	}
}
