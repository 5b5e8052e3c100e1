/*
 * Checks the preview of pictures and textures. Texture writes a minimal RCOL with one image block
 * of a given block version and pixel format, and Picture writes a small PNG behind four leading
 * bytes. The tests feed these to the browse window or straight to S2CTexture.Texture. The theory
 * covers each decoded format across the three block versions, and the last test covers the cases
 * where no image comes back.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;
using Sims2Pack_Installer;
using Xunit;
using S = S2.Sims2Directories;

public class PreviewTests
{
	/// <summary>A 4x4 texture: RCOL with one cImageData block of the given version and format.</summary>
	static byte[] Texture(uint version, uint format, byte[] pixels, bool lifo)
	{
		MemoryStream s = new MemoryStream();
		BinaryWriter w = new BinaryWriter(s);
		w.Write(0); w.Write(1); w.Write(0x1C4A276C);
		// BinaryWriter writes each string with a 7-bit encoded length prefix, which is how the
		// block names are stored here.
		w.Write("cImageData"); w.Write(0x1C4A276C); w.Write(version);
		w.Write("cSGResource"); w.Write(0); w.Write(2); w.Write("tex_txtr");
		// Width and height of 4, then the format.
		w.Write(4); w.Write(4); w.Write(format); w.Write(1); w.Write(0f); w.Write(1); w.Write(0);
		// Version 9 blocks carry an extra name and a value of 1.
		if (version == 9) { w.Write("tex_txtr"); w.Write(1); }
		// A lifo flag of 1 points to a named external file instead of inline pixels; a flag of 0
		// is followed by the data length and the data.
		if (lifo) { w.Write((byte) 1); w.Write("tex_lifo"); }
		else { w.Write((byte) 0); w.Write(pixels.Length); w.Write(pixels); }
		// Version 7 ends with one zero value; the other versions end with two.
		w.Write(0); if (version != 7) w.Write(0);
		return s.ToArray();
	}

	/// <summary>DXT1: red top row, blue second row.</summary>
	static readonly byte[] Dxt1 = { 0x00, 0xF8, 0x1F, 0x00, 0x00, 0x55, 0x00, 0x00 };

	static byte[] Picture()
	{
		using (Bitmap green = new Bitmap(2, 2))
		using (MemoryStream s = new MemoryStream())
		{
			green.SetPixel(0, 0, Color.Lime);
			// The four bytes before the PNG must be skipped for the picture to show; the image is
			// 2x2 with a lime top-left pixel.
			s.Write(new byte[] { 9, 9, 9, 9 }, 0, 4);
			green.Save(s, ImageFormat.Png);
			return s.ToArray();
		}
	}

	[Fact]
	public void SelectingAPackagePreviewsItsPictureAndTexture()
	{
		ListView list;
		using (WinFormMain form = BrowseTests.BrowseDownloads(out list))
		{
			// The file is written after the window is open, and the test switches the folder box
			// away and back so that the list shows it.
			File.WriteAllBytes(S.Downloads + "shown.package", Build.Package(true, new Build.Res(0x856DDBAC, 1, Picture()), new Build.Res(0x1C4A276C, 1, Texture(9, 4, Dxt1, false))));
			((ComboBox) Build.Get(form, "comboBoxDir")).SelectedIndex = 1;
			((ComboBox) Build.Get(form, "comboBoxDir")).SelectedIndex = 0;
			PictureBox shown = ((FormPreview) Build.Get(form, "previewForm")).pictureBox;

			BrowseTests.Row(list, "shown.package").Selected = true;
			Assert.Equal(Color.Lime.ToArgb(), ((Bitmap) shown.Image).GetPixel(0, 0).ToArgb());
			// The right arrow steps from the picture to the texture, where column 3 of the top row
			// is red and the second row is blue; the left arrow steps back to the 2-pixel-wide
			// picture.
			Build.Call(form, "filesList_KeyDown", list, new KeyEventArgs(Keys.Right));
			Assert.Equal(new[] { Color.Red.ToArgb(), Color.Blue.ToArgb() }, new[] { ((Bitmap) shown.Image).GetPixel(3, 0).ToArgb(), ((Bitmap) shown.Image).GetPixel(0, 1).ToArgb() });
			Build.Call(form, "filesList_KeyDown", list, new KeyEventArgs(Keys.Left));
			Assert.Equal(2, shown.Image.Width);

			BrowseTests.Row(list, "shown.package").Selected = false;
			BrowseTests.Row(list, "junk.package").Selected = true;
			// Selecting a package with nothing to show clears the picture.
			Assert.Null(shown.Image);
		}
	}

	[Theory]
	[InlineData(7u, 1u, new byte[] { 0x10, 0x20, 0x30, 0xFF }, 0xFF302010u)]
	[InlineData(8u, 2u, new byte[] { 0x10, 0x20, 0x30 }, 0xFF302010u)]
	[InlineData(9u, 6u, new byte[] { 0x40 }, 0xFF404040u)]
	[InlineData(9u, 5u, new byte[] { 0x0F, 0, 0, 0, 0, 0, 0, 0, 0x00, 0xF8, 0x1F, 0x00, 0, 0, 0, 0 }, 0xFFFF0000u)]
	[InlineData(9u, 8u, new byte[] { 0x80, 0x40, 0, 0, 0, 0, 0, 0, 0x00, 0xF8, 0x1F, 0x00, 0, 0, 0, 0 }, 0x80FF0000u)]
	public void TexturesDecodeEachFormatAndBlockVersion(uint version, uint format, byte[] pixel, uint topLeft)
	{
		// Formats up to 6, other than 4 and 5, repeat one pixel 16 times to fill the 4x4 image;
		// the other formats take the given bytes once, as a single block.
		byte[] pixels = new byte[pixel.Length * (format <= 6 && format != 4 && format != 5 ? 16 : 1)];
		for (int i = 0; i < pixels.Length; i += pixel.Length) pixel.CopyTo(pixels, i);

		Bitmap image = (Bitmap) S2CTexture.Texture(Texture(version, format, pixels, false));

		// For example, with version 7 and format 1, bytes 10 20 30 FF read as blue, green, red and
		// alpha give 0xFF302010. Format 6 spreads 0x40 over every colour channel as opaque grey,
		// and the format 8 block yields red with alpha 0x80.
		Assert.Equal(topLeft, (uint) image.GetPixel(0, 0).ToArgb());
	}

	[Fact]
	public void TexturesInALifoFileOrAnotherFormatAreLeftOut()
	{
		// A texture kept in a lifo file, or stored in format 3, gives null rather than an image.
		Assert.Null(S2CTexture.Texture(Texture(9, 4, Dxt1, true)));
		Assert.Null(S2CTexture.Texture(Texture(9, 3, new byte[16], false)));
	}
}
