using System;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// AES and MD5 for the save data. AES runs in CBC mode with a key of keySize bits taken from the
/// SHA-256 of the key string, so a key string of any length fits; each ciphertext starts with its
/// own random 16-byte IV and is written as base64 (at least 44 characters).
/// </summary>
public static class SecurityHelper
{
	/// <summary>
	/// Throws on bytes that are not UTF-8, so a wrong key or a tampered ciphertext is caught
	/// rather than decoded into garbage.
	/// </summary>
	private static readonly Encoding UTF8_STRICT = new UTF8Encoding(false, true);

	private const int IV_LENGTH = 16;

	public static string AES_Encrypt(string pPlain, string pKey, int pKeySize)
	{
		using (Aes _aes = Aes.Create())
		{
			_aes.Key = AES_Key(pKey, pKeySize);

			byte[] _iv = _aes.IV;
			byte[] _cipher = _aes.EncryptCbc(Encoding.UTF8.GetBytes(pPlain), _iv, PaddingMode.PKCS7);
			byte[] _output = new byte[IV_LENGTH + _cipher.Length];

			Buffer.BlockCopy(_iv, 0, _output, 0, IV_LENGTH);
			Buffer.BlockCopy(_cipher, 0, _output, IV_LENGTH, _cipher.Length);

			return Convert.ToBase64String(_output);
		}
	}

	/// <summary>
	/// The plain text, or an empty string when the cipher is not valid base64, has a bad padding
	/// or decrypts to bytes that are not text (wrong key, tampered data).
	/// </summary>
	public static string AES_Decrypt(string pCipher, string pKey, int pKeySize, PaddingMode pPadding)
	{
		try
		{
			byte[] _data = Convert.FromBase64String(pCipher);

			using (Aes _aes = Aes.Create())
			{
				_aes.Key = AES_Key(pKey, pKeySize);

				byte[] _plain = _aes.DecryptCbc(new ReadOnlySpan<byte>(_data, IV_LENGTH, _data.Length - IV_LENGTH), new ReadOnlySpan<byte>(_data, 0, IV_LENGTH), pPadding);

				return UTF8_STRICT.GetString(_plain);
			}
		}
		catch (Exception e) when (e is FormatException || e is CryptographicException || e is ArgumentException)
		{
			return string.Empty;
		}
	}

	/// <summary>
	/// Lower-case hex MD5 of the UTF-8 bytes, 32 characters.
	/// </summary>
	public static string Md5Sum(string pText)
	{
		return Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(pText))).ToLowerInvariant();
	}

	/// <summary>
	/// The first keySize / 8 bytes of the SHA-256 of the key string (keySize 128, 192 or 256).
	/// </summary>
	private static byte[] AES_Key(string pKey, int pKeySize)
	{
		byte[] _key = new byte[pKeySize / 8];

		Buffer.BlockCopy(SHA256.HashData(Encoding.UTF8.GetBytes(pKey)), 0, _key, 0, _key.Length);

		return _key;
	}
}
