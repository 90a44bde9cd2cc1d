/*
 * Holds the game's data tables and the player's progress, and registers itself in
 * GlobalReference.data on Awake. Progress is stored in PlayerPrefs as AES-encrypted JSON, next to
 * an MD5 check value taken from part of that encrypted text. Load rebuilds the player from the two
 * keys or falls back to defaults, and Save and Reset write both keys back.
 */
using UnityEngine;
using UnityEngine.Analytics;
using System.Security.Cryptography;

using Newtonsoft.Json;

namespace BrivoMex.Data
{
	public class DataManager : MonoBehaviour
	{
		public const string												PLAYERPREFS_NAME = "PLAYER_PROGRESSION";
																		
		private const string											PLAYERPREFS_HASH = "PLAYER_DATA";
		private const string											AES_KEY = "YOUR_32_CHARACTER_AES_KEY_HERE__";
		
		private const int												HASH_START = 2;
		private const int												HASH_LENGTH = 32;
		private const string											HASH_ADD = "BrivoMex";

		public DataJellies												jellies;
		public DataKitchen												kitchen;
		public DataLevels												levels;
		[HideInInspector]
		public DataPlayer												player = new DataPlayer();

		public void Awake()
		{
			GlobalReference.data = this;
			Load ();
			// Runs after Load, because Load replaces the initial DataPlayer and the call must
			// reach the loaded one.
			player.Event_Launch();
		}

		public void Save()
		{
			string save = JsonConvert.SerializeObject(player);
			string save64 = SecurityHelper.AES_Encrypt(save, AES_KEY, 128);
			// The check covers only the 32 characters from offset 2, plus HASH_ADD, and Load must
			// recompute it the same way.
			string dataHash = save64.Substring(HASH_START, HASH_LENGTH);
			dataHash = dataHash.Length < HASH_LENGTH ? dataHash.PadRight(HASH_LENGTH - dataHash.Length, '*') : dataHash;
			dataHash = SecurityHelper.Md5Sum(dataHash + HASH_ADD);
			PlayerPrefs.SetString(PLAYERPREFS_NAME, save64);
			PlayerPrefs.SetString(PLAYERPREFS_HASH, dataHash);
			// Flushes both keys to disk at once.
			PlayerPrefs.Save();
		}

		public void Load()
		{
			string save = null;
			string saveHash = null;
			string testHash;
			DataPlayer data = null;

			// If either key is missing, nothing is read and defaults are used.
			if (PlayerPrefs.HasKey(PLAYERPREFS_NAME) && PlayerPrefs.HasKey(PLAYERPREFS_HASH)) {
				saveHash = PlayerPrefs.GetString(PLAYERPREFS_HASH);
				save = PlayerPrefs.GetString(PLAYERPREFS_NAME);
			}
			else 
			{
				Debug.Log ("DATA: Keys not valid");
			}

			if (save != null && saveHash != null) {
				testHash = save.Substring(HASH_START, HASH_LENGTH);
				testHash = testHash.Length < HASH_LENGTH ? testHash.PadRight(HASH_LENGTH - testHash.Length, '*') : testHash;
				testHash = SecurityHelper.Md5Sum (testHash + HASH_ADD);
			
				// The data is decrypted and parsed only when the recomputed value matches; on a
				// mismatch it stays null.
				if(testHash == saveHash)
				{
					save = SecurityHelper.AES_Decrypt(save, AES_KEY, 128, PaddingMode.PKCS7);
					data = JsonConvert.DeserializeObject<DataPlayer>(save);
				}
				else
				{
					Debug.Log ("DATA: Hash not matched");
				}		
			}
			else
			{
				Debug.Log ("DATA: Values fron keys not valid");
			}

			// This covers missing keys, a failed check, or a null parse; the defaults are not
			// stored until Save runs.
			if (data == null)
			{
				data = new DataPlayer();
				data.SetDefaults();
				Debug.Log ("DATA: Player Data invalid");
			} 

			player = data;
		}

		public void Reset()
		{
			// Resets the current player in place, then overwrites the stored save and check value.
			player.SetDefaults();
			Save();
		}
		
	}
}
