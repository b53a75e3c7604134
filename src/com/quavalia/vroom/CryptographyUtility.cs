// The downloaded asset bundles were encrypted to hide their contents. This project writes no DES
// and no key: DecryptDES passes the bytes through unchanged, and the server stand-in serves its
// placeholder bundles unencrypted.
using System;
using System.Security.Cryptography;
using System.Text;

namespace com.quavalia.vroom
{
	/// <summary>
	/// 加密工具
	/// </summary>
	public static class CryptographyUtility
	{
		/// <summary>
		/// Base64 编码
		/// </summary>
		public static string EncryptBase64(byte[] data)
		{
			return Convert.ToBase64String(data);
		}

		/// <summary>
		/// 16 位 MD5：32 位 MD5 十六进制串中间的 16 个字符（第 8 到 23 个）
		/// </summary>
		public static string EncryptMD5_16(string text, Encoding encoding)
		{
			using (MD5 md5 = MD5.Create()) {
				byte[] hash = md5.ComputeHash(encoding.GetBytes(text));
				return BitConverter.ToString(hash, 4, 8).Replace("-", string.Empty).ToLower();
			}
		}

		/// <summary>
		/// 资源包解密：不做解密，原样返回（见文件开头）
		/// </summary>
		public static byte[] DecryptDES(byte[] data)
		{
			return data;
		}
	}
}
