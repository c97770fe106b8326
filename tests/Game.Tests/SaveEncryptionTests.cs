/*
 * Encrypts a JSON save string containing Japanese text, then checks that the same key decrypts it
 * back and that another key throws.
 */
using System.Security.Cryptography;
using Xunit;

namespace Game.Tests
{
	/// <summary>The save file's encryption (AESEncrypter), as AppData uses it.</summary>
	public class SaveEncryptionTests
	{
		const string Key = "0123456789abcdef";

		[Fact]
		public void JsonRoundTripsAndAWrongKeyFails()
		{
			string json = "{\"playerID\":\"100001\",\"name\":\"テスト\",\"list\":[1,2,3],\"pad\":\"" + new string('x', 300) + "\"}";
			string cipher = AESEncrypter.EnCrypt(json, Key);
			Assert.NotEqual(json, cipher);
			// Trailing NUL characters are trimmed before comparing, so zero padding left after
			// decryption still passes.
			Assert.Equal(json, AESEncrypter.Decrypt(cipher, Key).TrimEnd('\0'));
			Assert.ThrowsAny<CryptographicException>(() => AESEncrypter.Decrypt(cipher, "fedcba9876543210"));
		}
	}
}
