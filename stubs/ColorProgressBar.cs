// Stand-in for the ColorProgressBar control library: a plain control that fills
// the part of its width that Value takes between Minimum and Maximum.
using System.Drawing;
using System.Windows.Forms;

namespace ColorProgressBar
{
	public class ColorProgressBar : Control
	{
		public enum FillStyles { SolidFill }

		private int minimum = 0, maximum = 100, value = 0;
		private Color barColor = Color.Blue, borderColor = Color.Black;

		public Color BarColor { get { return barColor; } set { barColor = value; Invalidate(); } }
		public Color BorderColor { get { return borderColor; } set { borderColor = value; Invalidate(); } }
		public FillStyles FillStyle { get; set; }
		public int Minimum { get { return minimum; } set { minimum = value; Invalidate(); } }
		public int Maximum { get { return maximum; } set { maximum = value; Invalidate(); } }
		public int Step { get; set; }
		public int Value { get { return value; } set { this.value = value; Invalidate(); } }

		protected override void OnPaint(PaintEventArgs e)
		{
			int range = maximum - minimum;
			int width = range > 0 ? (int) ((long) (Width - 2) * (value - minimum) / range) : 0;
			using (Brush brush = new SolidBrush(barColor))
			{
				e.Graphics.FillRectangle(brush, 1, 1, width, Height - 2);
			}
			using (Pen pen = new Pen(borderColor))
				e.Graphics.DrawRectangle(pen, 0, 0, Width - 1, Height - 1);
		}
	}
}
