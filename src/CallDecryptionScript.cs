/*
 * Decrypts asset bytes with a repeating XOR key, and builds SHA-1 hex strings.
 */
using UnityEngine;
using System.Text;
using System.Security.Cryptography;

/// <summary>
/// 復号化メソッドを呼び出し
/// Moved AssetBundleManageScript.
/// </summary>
public class CallDecryptionScript {

	/**
	 * 復号化処理
	 */
	static public byte[] DecryptAsset(byte[] a_content)
	{
		// The input array is changed in place and returned. Because it is a plain XOR, applying
		// the method twice restores the original bytes.
		for (int i = 0; i < a_content.Length; i++)
		{
			byte Enc_binary = a_content[i];
			byte Enc_key = AssetBundleManagerScript.encryptBytes[i % AssetBundleManagerScript.encryptBytes.Length];
			a_content[i] = (byte)(Enc_binary ^ Enc_key);
		}

		return a_content;
	}

	/// <summary>
	/// ハッシュ文字列生成
	/// </summary>
	/// <returns></returns>
	static public string GetHashString(string baseString)
	{
		SHA1CryptoServiceProvider hash = new SHA1CryptoServiceProvider();
		// Hashes the UTF-16 little-endian bytes of the string, so results differ from a UTF-8
		// hash; the output is 40 lowercase hex characters.
		byte[] bytes = hash.ComputeHash(System.Text.Encoding.Unicode.GetBytes(baseString));

		string result = string.Empty;
		foreach(byte b in bytes) {
			result += b.ToString("x2");
		}

		return result;
	}
}
