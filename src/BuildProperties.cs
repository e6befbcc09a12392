/*
 * Reports whether the game executable beside the data folder carries a valid RSA signature, and
 * whether a beta marker file sits there. The signature check runs at most once per process. Its
 * result is cached in a nullable field and returned on every later call.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using UnityEngine;

internal static class BuildProperties
{
	private const String PUBLIC_KEY =
	"<RSAKeyValue><Modulus>hddb7mp5pKxBe8m1OI2TNXIetHKX10TxWVnn+u7aMrmmzf1ZPFypTQthPwCQS27il+Qzt6Dw/WpjRLP00uW0dMXqChCdj0yydV5YBGiSX1J7sj+L5hIav7eeU/b6/1yuLYhdWycpk3VshjDpgqOmGeW++VahfW3pOY6hjQbm78E=</Modulus><Exponent>EQ==</Exponent></RSAKeyValue>";

	public const string EXECUTABLE_FILENAME = "wildeight.exe";
	public const string SIGNATURE_FILENAME = "signature.bin";


	/// <summary>
	/// Null until the first check, then holds the cached status, so later changes to either file
	/// are not seen.
	/// </summary>
	static CheatSignature? lastCheatCheck;

	/// <summary>
	/// check signature of executable and returns status
	/// </summary>
	public static CheatSignature CheckCheatSignature()
	{
		if (!lastCheatCheck.HasValue)
		{
			lastCheatCheck = DoCheckCheatSignature();
		}

		return lastCheatCheck.Value;
	}

	private static CheatSignature DoCheckCheatSignature()
	{
		// The parent of the Unity data folder, where both the executable and the signature file
		// are looked up.
		string dir = Path.Combine(Application.dataPath, "..");

		string signFile = Path.Combine(dir, SIGNATURE_FILENAME);
		if (!File.Exists(signFile))
		{
			return CheatSignature.NoSignature;
		}

		// read signature
		byte[] signature = File.ReadAllBytes(signFile);

		// step 1: read exe file
		string exeFilename = Path.Combine(dir, EXECUTABLE_FILENAME);
		// If the signature file exists but the executable does not, this read throws before
		// anything is cached, so the next call tries again.
		byte[] exeData = File.ReadAllBytes(exeFilename);

		// step2: use public key to verify signature
		using (RSACryptoServiceProvider rsaCsp = new RSACryptoServiceProvider())
		{
			rsaCsp.FromXmlString(PUBLIC_KEY);

			// verify that exe hash matches signature made with the private key
			bool correctSignature = rsaCsp.VerifyData(exeData, new SHA1CryptoServiceProvider(), signature);

			return correctSignature ? CheatSignature.SignatureCorrect : CheatSignature.SignatureIncorrect;
		}
	}

	public static bool CheckBeta()
	{
		string dir = Path.Combine(Application.dataPath, "..");
		string betaFile = Path.Combine(dir, "beta_version.txt");
		// Only the file's presence counts; its contents are never read.
		return File.Exists(betaFile);
	}

	public enum CheatSignature
	{
		NoSignature,
		SignatureIncorrect,
		SignatureCorrect
	}
}
