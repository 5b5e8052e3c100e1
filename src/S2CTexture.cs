/*
 * Decodes package resources into bitmaps for the preview. Picture finds an embedded image file by
 * its signature bytes. Texture walks the texture resource's layout to the last inline image level,
 * and Decode expands that level's pixels into ARGB values and copies them into a 32-bit bitmap.
 * DXT levels go through DecodeDxt, which fills the same ARGB array one 4x4 block at a time.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;

namespace Sims2Pack_Installer
{
	/// <summary>
	/// Turns a package's picture (IMG, JPG) and texture (TXTR) resources into images.
	/// </summary>
	public static class S2CTexture
	{
		/// <summary>
		/// The picture starts at the first JPEG, PNG or BMP signature; null when there is none.
		/// </summary>
		public static Image Picture(byte[] data)
		{
			for (int i = 0; i + 1 < data.Length; i++)
			{
				if ((data[i] == 0xFF && data[i + 1] == 0xD8) || (data[i] == 'B' && data[i + 1] == 'M') ||
					(data[i] == 0x89 && i + 3 < data.Length && data[i + 1] == 'P' && data[i + 2] == 'N' && data[i + 3] == 'G'))
				{
					// The image is copied into a new Bitmap inside the using blocks, because an
					// Image loaded from a stream needs that stream to stay open.
					using (MemoryStream stream = new MemoryStream(data, i, data.Length - i))
					using (Image image = Image.FromStream(stream))
					{
						return new Bitmap(image);
					}
				}
			}
			return null;
		}

		/// <summary>
		/// The full-size level of a texture; null when it lives in a LIFO file or its format is
		/// not one of raw 32-bit, 24-bit, grayscale, DXT1, DXT3 or DXT5.
		/// </summary>
		public static Image Texture(byte[] data)
		{
			BinaryReader reader = new BinaryReader(new MemoryStream(data));
			uint links = reader.ReadUInt32();
			// With this marker the link count follows it and each link record takes 16 bytes
			// instead of 12; the links and the next list of 4-byte entries are skipped.
			bool withId = (links == 0xFFFF0001);
			if (withId) links = reader.ReadUInt32();
			reader.ReadBytes((int) links * (withId ? 16 : 12));
			reader.ReadBytes(reader.ReadInt32() * 4);

			reader.ReadString();	// "cImageData"
			reader.ReadUInt32();
			uint version = reader.ReadUInt32();
			reader.ReadString();	// "cSGResource"
			reader.ReadUInt32();
			reader.ReadUInt32();
			reader.ReadString();
			int width = reader.ReadInt32();
			int height = reader.ReadInt32();
			uint format = reader.ReadUInt32();
			uint mipmaps = reader.ReadUInt32();
			reader.ReadSingle();
			uint outer = reader.ReadUInt32();
			reader.ReadUInt32();
			// Version 9 adds a string here and gives each outer group its own level count; other
			// versions reuse the mipmap count.
			if (version == 9) reader.ReadString();

			byte[] last = null;
			for (uint i = 0; i < outer; i++)
			{
				uint inner = (version == 9) ? reader.ReadUInt32() : mipmaps;
				for (uint j = 0; j < inner; j++)
				{
					// A zero byte marks length-prefixed pixel data stored inline; anything else is
					// a reference by name, which clears last, so a texture whose final level is
					// external gives null.
					if (reader.ReadByte() == 0)
					{
						last = reader.ReadBytes(reader.ReadInt32());
					}
					else
					{
						reader.ReadString();
						last = null;
					}
				}
				reader.ReadUInt32();
				if (version != 7) reader.ReadUInt32();
			}
			// Only the last inline level read survives the loop, and it is decoded at the header's
			// full width and height.
			return (last == null) ? null : Decode(last, width, height, format);
		}

		private static Image Decode(byte[] data, int width, int height, uint format)
		{
			int[] argb = new int[width * height];
			switch (format)
			{
				case 1:
					for (int i = 0; i < argb.Length; i++)
						argb[i] = BitConverter.ToInt32(data, i * 4);
					break;
				case 2:
					for (int i = 0; i < argb.Length; i++)
						argb[i] = unchecked((int) 0xFF000000) | (data[i * 3 + 2] << 16) | (data[i * 3 + 1] << 8) | data[i * 3];
					break;
				case 6:
					for (int i = 0; i < argb.Length; i++)
						argb[i] = unchecked((int) 0xFF000000) | (data[i] * 0x010101);
					break;
				case 4:
				case 5:
				case 8:
					DecodeDxt(data, width, height, format, argb);
					break;
				default:
					return null;
			}
			Bitmap bitmap = new Bitmap(width, height, PixelFormat.Format32bppArgb);
			BitmapData bits = bitmap.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);
			for (int y = 0; y < height; y++)
			{
				// The copy goes row by row because the bitmap's stride can be wider than width
				// times four bytes.
				Marshal.Copy(argb, y * width, new IntPtr(bits.Scan0.ToInt64() + y * bits.Stride), width);
			}
			bitmap.UnlockBits(bits);
			return bitmap;
		}

		/// <summary>
		/// DXT1 (format 4), DXT3 (5) and DXT5 (8): 4x4 blocks, each a colour block of two RGB565
		/// colours and 2-bit indices, DXT3 and DXT5 with an alpha block before it.
		/// </summary>
		private static void DecodeDxt(byte[] data, int width, int height, uint format, int[] argb)
		{
			int blockSize = (format == 4) ? 8 : 16;
			int p = 0;
			for (int by = 0; by < height; by += 4)
			{
				for (int bx = 0; bx < width; bx += 4, p += blockSize)
				{
					// The colour block is the last 8 bytes of each block, after the 8-byte alpha
					// block in DXT3 and DXT5.
					int c = p + blockSize - 8;
					int c0 = BitConverter.ToUInt16(data, c), c1 = BitConverter.ToUInt16(data, c + 2);
					int[] colors = { Rgb565(c0), Rgb565(c1), 0, 0 };
					// DXT1 with c0 <= c1 uses three colours: colour 2 is the average, and index 3
					// is black with zero alpha.
					bool fourColors = (format != 4) || (c0 > c1);
					for (int k = 0; k < 3; k++)
					{
						int shift = k * 8;
						int a = (colors[0] >> shift) & 0xFF, b = (colors[1] >> shift) & 0xFF;
						colors[2] |= (fourColors ? (2 * a + b) / 3 : (a + b) / 2) << shift;
						colors[3] |= (fourColors ? (a + 2 * b) / 3 : 0) << shift;
					}

					int[] alphas = new int[8];
					ulong alphaBits = 0;
					if (format == 8)
					{
						alphas[0] = data[p];
						alphas[1] = data[p + 1];
						for (int k = 2; k < 8; k++)
						{
							// When alphas[0] > alphas[1], six steps are interpolated between the
							// two; otherwise four, with index 6 as 0 and 7 as 255. For example,
							// 255 and 0 give k=2 as 6*255/7 = 218.
							alphas[k] = (alphas[0] > alphas[1]) ? ((8 - k) * alphas[0] + (k - 1) * alphas[1]) / 7
								: (k < 6) ? ((6 - k) * alphas[0] + (k - 1) * alphas[1]) / 5 : (k == 6 ? 0 : 255);
						}
						for (int k = 7; k >= 2; k--) alphaBits = (alphaBits << 8) | data[p + k];
					}

					uint indices = BitConverter.ToUInt32(data, c + 4);
					for (int i = 0; i < 16; i++)
					{
						int x = bx + i % 4, y = by + i / 4;
						if (x >= width || y >= height) continue;
						int index = (int) (indices >> (2 * i)) & 3;
						int alpha;
						// DXT3 stores 4-bit alpha, two pixels a byte with the low nibble first;
						// times 17 maps 15 to 255.
						if (format == 5) alpha = ((data[p + i / 2] >> (4 * (i % 2))) & 0xF) * 17;
						else if (format == 8) alpha = alphas[(int) (alphaBits >> (3 * i)) & 7];
						else alpha = (!fourColors && index == 3) ? 0 : 255;
						argb[y * width + x] = (alpha << 24) | colors[index];
					}
				}
			}
		}

		private static int Rgb565(int c)
		{
			// Expands the 5- and 6-bit channels to 8 bits; for example, red 0xF800 gives 31*255/31
			// = 255 in the red byte.
			return (((c >> 11) & 31) * 255 / 31 << 16) | (((c >> 5) & 63) * 255 / 63 << 8) | ((c & 31) * 255 / 31);
		}
	}
}
