/*
 * Reads a JSON text asset at Start into a list of DevelopersInfo records and copies the first
 * record's fields into the InfoSettings singleton. Each DevelopersInfo holds one string and a list
 * of DeveloperInfo entries read from its Developers array.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class InfoLoader : MonoBehaviour
{
    public TextAsset infoFile;

    List<DevelopersInfo> settList = new List<DevelopersInfo>();

    // Use this for initialization
    void Start()
    {
        ReadConfig();
    }

    void ReadConfig()
    {
        ArrayList tmpSettings = MiniJsonExtensions.arrayListFromJson(infoFile.text);
        settList = tmpSettings.toList<DevelopersInfo>();

        if (settList != null)
        {
            SetConfig();
        }
    }

    void SetConfig()
    {
        // A default record is built first, so an empty list still writes default values into the
        // settings after logging an error: a null property and an empty developer list.
        DevelopersInfo tmp = new DevelopersInfo();

        if (settList.Count != 0)
        {
            tmp = settList[0];
        }
        else
        {
            Debug.LogError("Info-list is empty");
        }

        InfoSettings.Instance.someSetting = tmp.someProperty;
        InfoSettings.Instance.developerInfo = tmp.developerInfo;
    }
}

public class DeveloperInfo : JsonInterface
{
    public string name;
    public string lastName;
    public string employment;

    #region implemented_JSON

    public override void FromJson(Hashtable json)
    {
        // Hashtable keys match case-sensitively by default. A missing key leaves the field as it
        // was.
        if (json.Contains("Name")) name = (string)json["Name"];
        if (json.Contains("LastName")) lastName = (string)json["LastName"];
        if (json.Contains("Employment")) employment = (string)json["Employment"];
    }

    public override void ToJsonObject(Hashtable json)
    {

    }

    #endregion
}

public class DevelopersInfo : JsonInterface
{
    public string someProperty;

    public List<DeveloperInfo> developerInfo = new List<DeveloperInfo>();

    #region implemented_JSON

    public override void FromJson(Hashtable json)
    {
        // ToString accepts a number or any other JSON value, unlike the string casts in
        // DeveloperInfo.
        if (json.Contains("SomeProperty")) someProperty = json["SomeProperty"].ToString();
        // Developers must be a JSON array. Any other value makes the cast throw
        // InvalidCastException.
        if (json.Contains("Developers")) developerInfo = ((ArrayList)json["Developers"]).toList<DeveloperInfo>();
    }

    public override void ToJsonObject(Hashtable json)
    {

    }

    #endregion
}
