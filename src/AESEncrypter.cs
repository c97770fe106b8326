/*
 * Encrypts a string to Base64 text and decrypts it back with AES in ECB mode with PKCS7 padding,
 * using the UTF-8 bytes of a key string given by the caller. EnCrypt and Decrypt build the same
 * cipher settings, so text from one can be read by the other only when both get the same key
 * string.
 */
using UnityEngine;
using System.Security.Cryptography;
using System.Text;
using System;
using System.IO;

public class AESEncrypter : MonoBehaviour {

    /// <summary>
    /// 文字列Aを暗号化key指定して暗号化する
    /// </summary>
    /// <param name="text"></param>
    /// <returns></returns>
    public static string EnCrypt(string text, string AesKey)
    {
        // Block size, mode and padding here must match Decrypt exactly; ECB uses no IV, so the key
        // alone fixes the ciphertext for a given text.
        var csp = new RijndaelManaged();
        csp.BlockSize = 128;
        csp.KeySize = 128;
        csp.Padding = PaddingMode.PKCS7;
        csp.Mode = CipherMode.ECB;

        // The UTF-8 byte count of the key string must be a valid AES key length (16, 24 or 32
        // bytes); assigning Key with another length throws, and a valid longer key replaces the
        // 128-bit size set above.
        var key = Encoding.UTF8.GetBytes(AesKey);

        csp.Key = key;

        var encryptor = csp.CreateEncryptor();

        var encryptedToken = new MemoryStream();
        var cryptoStream = new CryptoStream(encryptedToken, encryptor, CryptoStreamMode.Write);

        var srcBytes = Encoding.UTF8.GetBytes(text);
        cryptoStream.Write(srcBytes, 0, srcBytes.Length);
        // FlushFinalBlock writes the PKCS7 padding block, without which the last partial block
        // would be missing from the output; for example, 5 bytes of text become 16 bytes of
        // ciphertext.
        cryptoStream.FlushFinalBlock();

        var ciphertext = encryptedToken.ToArray();

        return Convert.ToBase64String(ciphertext);
    }

    /// <summary>
    /// 文字列Aを復号化keyを指定して複合化する
    /// </summary>
    /// <param name="cryptText"></param>
    /// <returns></returns>
    public static string Decrypt(string cryptText, string AesKey)
    {
        var csp = new RijndaelManaged();
        csp.BlockSize = 128;
        csp.KeySize = 128;
        csp.Padding = PaddingMode.PKCS7;
        csp.Mode = CipherMode.ECB;

        var key = Encoding.UTF8.GetBytes(AesKey);

        csp.Key = key;

        var decryptor = csp.CreateDecryptor();

        // Throws FormatException if the text is not valid Base64.
        var srcBytes = Convert.FromBase64String(cryptText);

        // The buffer is as long as the padded ciphertext, which padding makes at least as long as
        // the plaintext.
        var decyptedBytes = new byte[srcBytes.Length];

        var memorystream = new MemoryStream(srcBytes);
        var cryptostream = new CryptoStream(memorystream, decryptor, CryptoStreamMode.Read);
        // One Read may return only part of the text on this runtime: read to the end of the stream.
        cryptostream.ReadAtLeast(decyptedBytes, decyptedBytes.Length, false);

        return Encoding.UTF8.GetString(decyptedBytes);
    }
}
