/*
 * Persists JSON blobs in PlayerPrefs. Each blob is JSON-encoded, its characters are XORed with the
 * string length, and the result is Base64-encoded; reading reverses these steps. Setting
 * protectedDataChanged makes the next Update write the UPDATA entry, and the UPDATA data read at
 * Start is only checked for being a valid table. The static methods save, read, test and delete a
 * stored game under its own key.
 */
using UnityEngine;
using System.Collections;

using System;
using System.Text;

public class UserPrefs : MonoBehaviour 
{
	public static bool protectedDataChanged = false;
	
	void Start()
	{
		LoadProtectedData();
	}
	
	void Update()
	{
		if(protectedDataChanged)
		{
			protectedDataChanged = false;
			
			StoreProtectedData();
		}
	}
	
	void LoadProtectedData()
	{
		// A missing key falls back to a packed empty object, so unpacking and decoding still get
		// valid input.
		string data = PlayerPrefs.GetString("UPDATA", PackString("{}"));
		
		data = UnpackString(data);
		
		Hashtable hashData = (Hashtable)MiniJSON.jsonDecode(data);
		
		if(hashData == null || !(hashData is Hashtable))
		{
			Debug.LogError("Not valid UPDATA data");
		}
	}
	
	void StoreProtectedData()
	{		
		Hashtable data = new Hashtable();
		
		string text = MiniJSON.jsonEncode(data);
		
		text = PackString(text);
		
		PlayerPrefs.SetString("UPDATA", text);
		PlayerPrefs.Save();
	}
	
	private static string PackString(string str)
	{
		str = FormatString(str);

		return Convert.ToBase64String(Encoding.UTF8.GetBytes(str));
	}
	
	/// <summary>
	/// Input that is not valid Base64, or that decodes to no bytes, gives an empty string.
	/// </summary>
	private static string UnpackString(string str)
	{
		byte[] bytes;
		
		try
		{
			bytes = Convert.FromBase64String(str);
		}
		catch
		{
			return String.Empty;
		}
		
		if(bytes == null || bytes.Length == 0) return String.Empty;
		
		str = Encoding.UTF8.GetString(bytes);

		return FormatString(str);
	}
	
	/// <summary>
	/// XORs every character with the string's length. Packing and unpacking keep the same length,
	/// so applying this twice restores the text. For example, "{}" has length 2, so '{' (0x7B)
	/// becomes 0x79.
	/// </summary>
	public static string FormatString(string str)
	{
		int length = str.Length;

		StringBuilder sb = new StringBuilder();

		for(int i = 0; i < length; i++)
		{
			sb.Append((char)(str[i] ^ length));
		}

		return sb.ToString();
	}
	
	//stored game
	public static bool HasStoredGame()
	{
		return PlayerPrefs.HasKey("STORED_GAME");
	}
	
	public static void ClearStoredGame()
	{
		PlayerPrefs.DeleteKey("STORED_GAME");
		PlayerPrefs.Save();
	}
	
	public static StoredGameData GetStoredGame()
	{
		// A missing save gives a packed "{}", so FromJson receives an empty table rather than
		// failing on the lookup.
		string data = PlayerPrefs.GetString("STORED_GAME", PackString("{}"));
		
		data = UnpackString(data);
		
		Hashtable hashData = (Hashtable)MiniJSON.jsonDecode(data);
		
		StoredGameData storedData = new StoredGameData();
		
		storedData.FromJson(hashData);
		
		return storedData;
	}
	
	public static void StoreGame(StoredGameData data)
	{		
		string text = MiniJSON.jsonEncode(data);
		
		text = PackString(text);
		
		PlayerPrefs.SetString("STORED_GAME", text);
		PlayerPrefs.Save();
	}
}
