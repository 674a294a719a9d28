// Stand-in for the Unity engine (textures with real pixels and PNG encoding), written for this project.
using System;
using System.Buffers.Binary;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine {
	public enum TextureFormat { RGB24, ARGB32, RGBA32 }

	public class Texture : Object {
		public int width { get; protected set; }
		public int height { get; protected set; }
	}

	public class Texture2D : Texture {
		readonly Color[] pixels;

		public Texture2D(int width, int height) {
			this.width = width;
			this.height = height;
			pixels = new Color[Math.Max(0, width * height)];
		}
		public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { }

		// Coordinates outside the texture repeat, Unity's default wrap mode.
		int Index(int x, int y) { return ((y % height + height) % height) * width + (x % width + width) % width; }
		public Color GetPixel(int x, int y) { return pixels.Length == 0 ? new Color(0, 0, 0, 0) : pixels[Index(x, y)]; }
		public void SetPixel(int x, int y, Color color) { if (pixels.Length > 0) pixels[Index(x, y)] = color; }
		public void Apply() { }
		// There is no rendered screen to read from: the pixels stay as they are.
		public void ReadPixels(Rect source, int destX, int destY) { }

		// RGBA 8-bit PNG; the first row of the file is the top row (y = height - 1).
		public byte[] EncodeToPNG() {
			var raw = new MemoryStream();
			using (var z = new ZLibStream(raw, CompressionLevel.Optimal, true)) {
				var row = new byte[1 + width * 4];
				for (int y = height - 1; y >= 0; y--) {
					for (int x = 0; x < width; x++) {
						Color c = pixels[y * width + x];
						row[1 + x * 4] = Byte(c.r);
						row[2 + x * 4] = Byte(c.g);
						row[3 + x * 4] = Byte(c.b);
						row[4 + x * 4] = Byte(c.a);
					}
					z.Write(row, 0, row.Length);
				}
			}
			var header = new byte[13];
			BinaryPrimitives.WriteInt32BigEndian(header, width);
			BinaryPrimitives.WriteInt32BigEndian(header.AsSpan(4), height);
			header[8] = 8;
			header[9] = 6;
			var png = new MemoryStream();
			png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
			Chunk(png, "IHDR", header);
			Chunk(png, "IDAT", raw.ToArray());
			Chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		static byte Byte(float v) { return (byte)Math.Round(Mathf.Clamp01(v) * 255); }

		static void Chunk(Stream png, string type, byte[] data) {
			var body = new byte[4 + data.Length];
			Encoding.ASCII.GetBytes(type, 0, 4, body, 0);
			data.CopyTo(body, 4);
			var number = new byte[4];
			BinaryPrimitives.WriteInt32BigEndian(number, data.Length);
			png.Write(number);
			png.Write(body);
			BinaryPrimitives.WriteUInt32BigEndian(number, Crc32(body));
			png.Write(number);
		}

		static uint Crc32(byte[] data) {
			uint crc = 0xFFFFFFFF;
			foreach (byte b in data) {
				crc ^= b;
				for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
			}
			return ~crc;
		}
	}
}
