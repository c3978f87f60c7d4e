/*
 * Checks that PNG bytes written through ChunkFilterStream come out with every chunk kept in its
 * order except gAMA and cHRM, and that the result still decodes to the same picture. A saved
 * bitmap is given a 70,000-byte text chunk and the two dropped chunks. It is then written in one
 * call or in 4096-byte pieces, so chunks are split across writes. The helpers build empty chunks,
 * splice them in after IHDR, and list a file's chunk types by walking its length fields.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Text;
using SysaVo.ChartFX.Internet.Server;
using Xunit;

// libgdiplus is not safe to drive from several threads at once
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ChartFX.Internet.Tests
{
	public class ChunkFilterStreamTests
	{
		/// <summary>
		/// Builds a chunk with a 4-byte big-endian length, a 4-byte type, length zero bytes of data
		/// and a 4-byte CRC left zero, so length 4 gives 16 bytes.
		/// </summary>
		static byte[] Chunk(string type, int length)
		{
			byte[] c = new byte[12 + length];
			c[0] = (byte)(length >> 24); c[1] = (byte)(length >> 16); c[2] = (byte)(length >> 8); c[3] = (byte)length;
			Encoding.ASCII.GetBytes(type, 0, 4, c, 4);
			return c;
		}

		static byte[] Insert(byte[] png, params byte[][] chunks)
		{
			// after the signature (8) and IHDR (25)
			MemoryStream m = new MemoryStream();
			// 33 = 8 signature bytes + IHDR's 4-byte length, 4-byte type, 13 data bytes and 4-byte
			// CRC.
			m.Write(png, 0, 33);
			foreach (byte[] c in chunks)
				m.Write(c, 0, c.Length);
			m.Write(png, 33, png.Length - 33);
			return m.ToArray();
		}

		static List<string> ChunkTypes(byte[] png)
		{
			List<string> types = new List<string>();
			// Starts after the signature and advances by 12 + length each step, stopping when
			// fewer than 8 bytes are left for a length and a type.
			for (int pos = 8; pos + 8 <= png.Length; ) {
				int len = (png[pos] << 24) | (png[pos + 1] << 16) | (png[pos + 2] << 8) | png[pos + 3];
				types.Add(Encoding.ASCII.GetString(png, pos + 4, 4));
				pos += 12 + len;
			}
			return types;
		}

		[Theory]
		[InlineData(1 << 20)]
		[InlineData(4096)]
		public void PngKeepsItsImageAndLosesGammaAndChromaticity(int writeSize)
		{
			Bitmap bitmap = new Bitmap(20, 10);
			bitmap.SetPixel(3, 4, Color.FromArgb(255, 200, 10, 30));
			MemoryStream source = new MemoryStream();
			bitmap.Save(source, ImageFormat.Png);
			// a text chunk longer than 65,535 bytes, then gAMA and cHRM, all before IDAT
			byte[] png = Insert(source.ToArray(), Chunk("tEXt", 70000), Chunk("gAMA", 4), Chunk("cHRM", 32));

			MemoryStream target = new MemoryStream();
			ChunkFilterStream filter = new ChunkFilterStream(target);
			// With 4096, the 70,000-byte chunk and others reach the filter spread over many
			// writes; with 1 << 20, the whole file arrives in a single write.
			for (int i = 0; i < png.Length; i += writeSize)
				filter.Write(png, i, Math.Min(writeSize, png.Length - i));
			byte[] result = target.ToArray();

			List<string> kept = ChunkTypes(png);
			kept.RemoveAll(t => t == "gAMA" || t == "cHRM");
			Assert.Equal(kept, ChunkTypes(result));
			Assert.Contains("tEXt", kept);
			using (Bitmap read = new Bitmap(new MemoryStream(result))) {
				Assert.Equal(new Size(20, 10), read.Size);
				Assert.Equal(Color.FromArgb(255, 200, 10, 30).ToArgb(), read.GetPixel(3, 4).ToArgb());
			}
		}
	}
}
