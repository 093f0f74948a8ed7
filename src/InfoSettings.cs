/*
 * Holds a settings string and a developer info list in one lazily created shared instance; the
 * list starts empty rather than null.
 */
using System.Collections.Generic;

public class InfoSettings
{
    private static InfoSettings _instance;

    public string someSetting;

    public List<DeveloperInfo> developerInfo = new List<DeveloperInfo>();

    public static InfoSettings Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new InfoSettings();
            }

            return _instance;
        }
    }
}
