/*
 * Holds a character's id, sku, prefab path and availability and converts them to and from a
 * Hashtable. Setting state through the property also locks or unlocks the character's skin in
 * SkinsController. FromJson writes the backing field instead, so loading leaves skins alone.
 */
using System.Collections;

public class CharacterConfig: JsonInterface {
	
	private CharacterAvailability _state = CharacterAvailability.Unavailable;
	
	public CharacterConfig(){}
	
	public CharacterConfig(int _id) {id = _id;}
	
	public int id { get; private set; }
	
	public string name 
	{ 
		get
		{ 
			return Localization.Get ("CharacterId" + id);
		} 
		// The empty setter discards values, so a Name from FromJson is dropped; name is always the
		// localized "CharacterId" plus id.
		private set{}
	}

	public string sku { get; private set; }
	
	public string path { get; private set; }
	
	public CharacterAvailability state {
		get { return _state; }
		set { 
			_state = value; 
			if (_state == CharacterAvailability.Available)
			{
				SkinsController.Instance.UnlockSkinForCharacter (id);
			}
			else
			{
				SkinsController.Instance.LockSkinForCharacter(id);
			}
		}
	}
	
	public override void FromJson(Hashtable json)
	{
		if (json.Contains ("Id"))
			id = (int)json["Id"];
		if (json.Contains ("Name"))
			name = (string)json["Name"];
		if (json.Contains ("Sku"))
			sku = (string)json["Sku"];
		if (json.Contains ("Path"))
			path = (string)json["Path"];
		if (json.Contains ("State"))
			_state = (CharacterAvailability)(int)json["State"];
	}
	
	public override void ToJsonObject(Hashtable json)
	{
		json["Id"] = id;
		json["Name"] = name;
		json["Sku"] = sku;
		json["Path"] = path;
		json["State"] = (int)_state;
	}
}
