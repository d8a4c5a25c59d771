// Stand-in for Unity's textures: Texture, Texture2D, TextureFormat, RenderTexture, Sprite. They hold blank pixels of their
// size (nothing is rendered); ReadPixels copies from RenderTexture.active, EncodeToPNG writes a real PNG of the pixels.
using System;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
	public enum TextureFormat { RGB24 = 3, RGBA32 = 4 }

	public class Texture : Object
	{
		internal int _width;
		internal int _height;
		internal Color32[] _pixels; // row 0 is the bottom row, as in Unity

		public int width { get { return _width; } }
		public int height { get { return _height; } }

		internal void Allocate(int width, int height)
		{
			_width = width;
			_height = height;
			_pixels = new Color32[width * height];
		}
	}

	public sealed class Texture2D : Texture
	{
		private TextureFormat _format;

		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			_format = format;
			Allocate(width, height);
			name = "";
		}

		// copies the rectangle of the active render texture (none: the screen, blank) to destX/destY
		public void ReadPixels(Rect source, int destX, int destY)
		{
			RenderTexture src = RenderTexture.active;
			int sw = src != null ? src._width : Screen.width;
			int sh = src != null ? src._height : Screen.height;
			for (int y = 0; y < (int)source.height; y++)
			{
				for (int x = 0; x < (int)source.width; x++)
				{
					int sx = (int)source.x + x, sy = (int)source.y + y, dx = destX + x, dy = destY + y;
					if (dx < 0 || dy < 0 || dx >= _width || dy >= _height) continue;
					Color32 c = new Color32(0, 0, 0, 255);
					if (src != null && sx >= 0 && sy >= 0 && sx < sw && sy < sh) c = src._pixels[sy * sw + sx];
					_pixels[dy * _width + dx] = c;
				}
			}
		}

		public void Apply() { }

		// PNG: RGB8 for RGB24, RGBA8 otherwise; top row first
		public byte[] EncodeToPNG()
		{
			bool alpha = _format != TextureFormat.RGB24;
			int bpp = alpha ? 4 : 3;
			MemoryStream raw = new MemoryStream();
			using (ZLibStream z = new ZLibStream(raw, CompressionLevel.Optimal, true))
			{
				byte[] row = new byte[1 + _width * bpp];
				for (int y = _height - 1; y >= 0; y--)
				{
					int o = 1;
					for (int x = 0; x < _width; x++)
					{
						Color32 c = _pixels[y * _width + x];
						row[o++] = c.r; row[o++] = c.g; row[o++] = c.b;
						if (alpha) row[o++] = c.a;
					}
					z.Write(row, 0, row.Length);
				}
			}
			MemoryStream png = new MemoryStream();
			png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
			byte[] ihdr = new byte[13];
			WriteInt(ihdr, 0, _width);
			WriteInt(ihdr, 4, _height);
			ihdr[8] = 8;
			ihdr[9] = (byte)(alpha ? 6 : 2);
			WriteChunk(png, "IHDR", ihdr);
			WriteChunk(png, "IDAT", raw.ToArray());
			WriteChunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		private static void WriteInt(byte[] b, int at, int v)
		{
			b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v;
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

		private static uint Crc(uint crc, byte[] b, int start, int count)
		{
			for (int i = start; i < start + count; i++)
			{
				crc ^= b[i];
				for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320u ^ (crc >> 1) : crc >> 1;
			}
			return crc;
		}
	}

	public sealed class RenderTexture : Texture
	{
		public static RenderTexture active;

		public RenderTexture(int width, int height, int depth)
		{
			Allocate(width, height);
			// Nothing ever draws into a render texture here, so it stays opaque black; in Unity a
			// camera or Graphics.Blit fills it.
			for (int i = 0; i < _pixels.Length; i++) _pixels[i] = new Color32(0, 0, 0, 255);
			name = "";
		}
	}

	public sealed class Sprite : Object
	{
		/// <summary>
		/// The texture, rect and pivot are ignored and the sprite holds nothing, unlike Unity,
		/// where the sprite keeps its texture, rectangle and pivot.
		/// </summary>
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
		{
			Sprite s = new Sprite();
			s.name = "";
			return s;
		}
	}
}
