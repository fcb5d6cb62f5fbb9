// Stand-in for the Unity engine (UnityEngine): Texture2D with a real PNG encoder. Not Unity's code.
using System;
using System.Buffers.Binary;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine {
	public class Texture2D : Object {
		readonly Color[] pixels;

		public int width { get; private set; }
		public int height { get; private set; }

		public Texture2D(int width, int height) {
			this.width = width;
			this.height = height;
			pixels = new Color[width * height];
		}

		/// <summary>(0, 0) is the bottom-left pixel.</summary>
		public void SetPixel(int x, int y, Color color) {
			// Coordinates outside the texture are ignored here; Unity instead wraps or clamps them
			// by the texture's wrap mode.
			if (x >= 0 && y >= 0 && x < width && y < height) {
				pixels[y * width + x] = color;
			}
		}

		/// <summary>An RGBA 8-bit PNG, top row first.</summary>
		public byte[] EncodeToPNG() {
			MemoryStream raw = new MemoryStream();
			for (int y = height - 1; y >= 0; y--) {
				raw.WriteByte(0);
				for (int x = 0; x < width; x++) {
					Color c = pixels[y * width + x];
					raw.WriteByte(ToByte(c.r));
					raw.WriteByte(ToByte(c.g));
					raw.WriteByte(ToByte(c.b));
					raw.WriteByte(ToByte(c.a));
				}
			}
			MemoryStream z = new MemoryStream();
			using (ZLibStream zs = new ZLibStream(z, CompressionLevel.Optimal, true)) {
				raw.Position = 0;
				raw.CopyTo(zs);
			}
			MemoryStream png = new MemoryStream();
			png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
			byte[] header = new byte[13];
			BinaryPrimitives.WriteInt32BigEndian(header, width);
			BinaryPrimitives.WriteInt32BigEndian(header.AsSpan(4), height);
			header[8] = 8;
			header[9] = 6;
			Chunk(png, "IHDR", header);
			Chunk(png, "IDAT", z.ToArray());
			Chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		static byte ToByte(float f) { return (byte)Math.Round(Mathf.Clamp01(f) * 255f); }

		static void Chunk(Stream s, string type, byte[] data) {
			byte[] body = new byte[4 + data.Length];
			Encoding.ASCII.GetBytes(type, 0, 4, body, 0);
			Array.Copy(data, 0, body, 4, data.Length);
			byte[] word = new byte[4];
			BinaryPrimitives.WriteInt32BigEndian(word, data.Length);
			s.Write(word, 0, 4);
			s.Write(body, 0, body.Length);
			BinaryPrimitives.WriteUInt32BigEndian(word, Crc32(body));
			s.Write(word, 0, 4);
		}

		static uint[] crcTable;

		static uint Crc32(byte[] data) {
			if (crcTable == null) {
				uint[] table = new uint[256];
				for (uint n = 0; n < 256; n++) {
					uint c = n;
					for (int k = 0; k < 8; k++) {
						c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
					}
					table[n] = c;
				}
				crcTable = table;
			}
			uint crc = 0xFFFFFFFFu;
			foreach (byte b in data) {
				crc = crcTable[(crc ^ b) & 0xFF] ^ (crc >> 8);
			}
			return crc ^ 0xFFFFFFFFu;
		}
	}
}
