// Stand-in for the Unity engine's API: Texture2D.
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
	public class Texture2D : Texture
	{
		public TextureFormat format;
		private int w;
		private int h;
		private Color[] pixels;

		public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height, format, mipmap, false) { }

		/// <summary>
		/// The mipmap and linear arguments are ignored, so there are no mip levels, unlike Unity.
		/// </summary>
		public Texture2D(int width, int height, TextureFormat format, bool mipmap, bool linear)
		{
			this.format = format;
			w = width;
			h = height;
			pixels = new Color[width * height];
		}

		public void SetPixel(int x, int y, Color color)
		{
			if (x < 0 || y < 0 || x >= w || y >= h) return;
			pixels[y * w + x] = color;
		}

		/// <summary>
		/// This does nothing, whereas Unity uploads the set pixels to the graphics card here.
		/// </summary>
		public void Apply() { }

		// Nothing is rendered, so the area read from the screen or the active render texture is opaque black.
		public void ReadPixels(Rect source, int destX, int destY)
		{
			int rw = (int)source.width;
			int rh = (int)source.height;
			for (int y = destY; y < destY + rh && y < h; y++)
				for (int x = destX; x < destX + rw && x < w; x++)
					SetPixel(x, y, new Color(0f, 0f, 0f, 1f));
		}

		// A plain PNG of the pixels: 8-bit RGB for RGB24, RGBA otherwise, no row filters.
		public byte[] EncodeToPNG()
		{
			bool alpha = format != TextureFormat.RGB24;
			int channels = alpha ? 4 : 3;
			MemoryStream raw = new MemoryStream();
			for (int y = h - 1; y >= 0; y--)
			{
				raw.WriteByte(0);
				for (int x = 0; x < w; x++)
				{
					Color c = pixels[y * w + x];
					raw.WriteByte(ToByte(c.r));
					raw.WriteByte(ToByte(c.g));
					raw.WriteByte(ToByte(c.b));
					if (alpha) raw.WriteByte(ToByte(c.a));
				}
			}
			MemoryStream packed = new MemoryStream();
			using (ZLibStream z = new ZLibStream(packed, CompressionLevel.Optimal, true))
			{
				raw.Position = 0;
				raw.CopyTo(z);
			}

			MemoryStream png = new MemoryStream();
			png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
			byte[] header = new byte[13];
			WriteInt(header, 0, w);
			WriteInt(header, 4, h);
			header[8] = 8;
			header[9] = (byte)(alpha ? 6 : 2);
			WriteChunk(png, "IHDR", header);
			WriteChunk(png, "IDAT", packed.ToArray());
			WriteChunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		private static byte ToByte(float v)
		{
			return (byte)Mathf.RoundToInt(Mathf.Clamp01(v) * 255f);
		}

		private static void WriteInt(byte[] buffer, int offset, int value)
		{
			buffer[offset] = (byte)(value >> 24);
			buffer[offset + 1] = (byte)(value >> 16);
			buffer[offset + 2] = (byte)(value >> 8);
			buffer[offset + 3] = (byte)value;
		}

		private static void WriteChunk(Stream s, string type, byte[] data)
		{
			byte[] head = new byte[8];
			WriteInt(head, 0, data.Length);
			for (int i = 0; i < 4; i++) head[4 + i] = (byte)type[i];
			s.Write(head, 0, 8);
			s.Write(data, 0, data.Length);
			uint crc = 0xFFFFFFFFu;
			crc = Crc(crc, head, 4, 4);
			crc = Crc(crc, data, 0, data.Length);
			byte[] tail = new byte[4];
			WriteInt(tail, 0, (int)(crc ^ 0xFFFFFFFFu));
			s.Write(tail, 0, 4);
		}

		private static uint Crc(uint crc, byte[] data, int offset, int count)
		{
			for (int i = offset; i < offset + count; i++)
			{
				crc ^= data[i];
				for (int k = 0; k < 8; k++)
					crc = (crc & 1) != 0 ? 0xEDB88320u ^ (crc >> 1) : crc >> 1;
			}
			return crc;
		}
	}
}
