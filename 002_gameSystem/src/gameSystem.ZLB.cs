/*
 * pack zlib-compresses the bytes and returns their base64 text as UTF-8 bytes. A null input, or a
 * null compression result, gives null.
 */
using System;
using System.Text;

public partial class gameSystem
{
	//	セーブデータを送る形にする: zlib で縮めて base64 の文字列のバイト列
	public static class ZLB
	{
		public static byte[] pack(byte[] data)
		{
			if (data == null) return null;
			byte[] z = ZlibCompression.Compress(data);
			return (z != null) ? Encoding.UTF8.GetBytes(Convert.ToBase64String(z)) : null;
		}
	}
}
