// Stand-in for Unity's Texture2D (UnityEngine): keeps the size; LoadImage reads it from the PNG header.
namespace UnityEngine
{
	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { }

		public bool LoadImage(byte[] data)
		{
			// PNG: 8-byte signature, then the IHDR chunk: length, "IHDR", width, height (big-endian).
			if (data != null && data.Length >= 24 && data[0] == 0x89 && data[1] == (byte)'P' && data[2] == (byte)'N' && data[3] == (byte)'G'
				&& data[12] == (byte)'I' && data[13] == (byte)'H' && data[14] == (byte)'D' && data[15] == (byte)'R')
			{
				width = BE(data, 16);
				height = BE(data, 20);
				return true;
			}
			width = height = 8; // Unity shows its 8x8 "missing image" texture
			return false;
		}

		static int BE(byte[] d, int i) { return (d[i] << 24) | (d[i + 1] << 16) | (d[i + 2] << 8) | d[i + 3]; }
	}
}
