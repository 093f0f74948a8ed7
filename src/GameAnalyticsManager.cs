/*
 * Forwards game events to the GameAnalytics SDK as design and business events and keeps one
 * instance alive across scene loads. LogEvent turns each numeric or boolean parameter into its own
 * design event. That event's id joins the event name, any stored context strings and the parameter
 * key with colons. Events without parameters are sent bare. Business events have a currency symbol
 * mapped to its ISO code through a lazily filled table and are sent twice: once plain and once
 * through the Google Play validating call.
 */
using System.Collections.Generic;
using UnityEngine;
using GameAnalyticsSDK;

public class GameAnalyticsManager : AnalyticsInterface
{
	/// <summary>
	/// Cached singleton; the Instance getter falls back to a scene search when no Awake has stored
	/// an instance yet.
	/// </summary>
	private static GameAnalyticsManager _instance;

	private Dictionary<string, string> currencySign = new Dictionary<string, string>();

	private bool parsed;

	private string val = string.Empty;

	private string levelNumber = string.Empty;

    private bool boolValue;

    public static GameAnalyticsManager Instance
	{
		get
		{
			if(_instance == null)
			{
				_instance = (GameAnalyticsManager)FindObjectOfType(typeof(GameAnalyticsManager));
			}
			return _instance;
		}
	}

	/// <summary>
	/// The first instance to wake survives scene loads, and later copies destroy their own
	/// GameObject, so only one stays registered.
	/// </summary>
	void Awake()
	{
		if ( _instance == null )
		{
			DontDestroyOnLoad ( gameObject );
			_instance = this;
		} 
		else if ( _instance != this ) 
		{
			Destroy ( gameObject );
		}
	}

	public override void LogEvent ( string eventName, Dictionary<string, string> parameters)
	{
		if(parameters != null)
		{
			float floatValue = 0f;
			parsed = false;
			val = string.Empty;
            levelNumber = string.Empty;
            boolValue = false;
            // This first pass stores in val the last parameter value that parses as neither float
            // nor bool, so that value can be inserted into every event id built below.
            foreach (KeyValuePair<string, string> param in parameters)
			{
				parsed = float.TryParse (param.Value, out floatValue);
                if (!parsed)
                {
                    parsed = bool.TryParse(param.Value, out boolValue);
                    if (!parsed)
                    {
                        val = param.Value;
                    }
                }
			}

			// For these four level-result events, the id has room for a str segment before the
			// level number; each segment is added with a trailing colon only when it is non-empty.
			if(eventName == "1.LEVEL_FAILED" || eventName == "1.LEVEL_COMPLETE" || eventName == "LEVEL_FAILED_MovesMade" || eventName == "LEVEL_COMPLETE_MovesMade")
			{
				string str = string.Empty;
				foreach (KeyValuePair<string, string> param in parameters)
				{
					// Only values that parse as float or bool produce an event; booleans are
					// turned into 1 or 0 first, because Convert.ToSingle cannot parse "true".
					if(float.TryParse(param.Value, out floatValue) || bool.TryParse(param.Value, out boolValue))
                    {
                        string eventValue = param.Value;
                        if (bool.TryParse(param.Value, out boolValue))
                        {
                            eventValue = boolValue ? "1" : "0";
                        }
						GameAnalytics.NewDesignEvent((eventName + ":") + (!string.IsNullOrEmpty(str) ? str + ":" : string.Empty) + (!string.IsNullOrEmpty(levelNumber) ? levelNumber + ":" : string.Empty) + (!string.IsNullOrEmpty(val) ? val + ":" : string.Empty) + param.Key, System.Convert.ToSingle(eventValue));
					}
				}
			}
			else
			{
				foreach (KeyValuePair<string, string> param in parameters)
				{
					if(float.TryParse(param.Value, out floatValue) || bool.TryParse(param.Value, out boolValue))
                    {
                        string eventValue = param.Value;
                        if (bool.TryParse(param.Value, out boolValue))
                        {
                            eventValue = boolValue ? "1" : "0";
                        }
						// Example: event "X" with {"level":"L3","moves":"12"} stores val "L3" and
						// sends one event, "X:L3:moves", with value 12; the "level" entry itself
						// is skipped because it is not numeric.
						GameAnalytics.NewDesignEvent(eventName  + ":" + (!string.IsNullOrEmpty(levelNumber) ? levelNumber + ":" : string.Empty) + (!string.IsNullOrEmpty(val) ? val + ":" : string.Empty) + param.Key, System.Convert.ToSingle(eventValue));
					}
				}
			}
		}
		else
		{
			// With no parameter dictionary, the event is sent by name alone, without a value.
			GameAnalytics.NewDesignEvent(eventName);
		}
	}

	/// <summary>
	/// Nothing is sent when the name or currency is empty or the amount is zero; otherwise the same
	/// purchase goes out as a plain business event and again with its receipt and signature through
	/// GA_BusinessEventWithValidation.
	/// </summary>
	public override void GA_BusinessEvent(string eventName, string currency, int amount,  string itemType = "Purchase", string cartType = "Shop", string receipt = null, string signature = null)
	{
		if(!string.IsNullOrEmpty(eventName) && !string.IsNullOrEmpty(currency) && amount != 0)
		{
			GameAnalytics.NewBusinessEvent ( CheckCurrency(currency), amount, itemType , eventName, cartType );
			GA_BusinessEventWithValidation (eventName, currency, amount, itemType , cartType , receipt, signature);
		}
	}

	public void GA_BusinessEventWithValidation ( string eventName , string currency , int amount , string itemType = "Purchase" , string cartType = "Shop" , string receipt = null , string signature = null ) 
	{
		GameAnalytics.NewBusinessEventGooglePlay ( CheckCurrency(currency), amount, itemType , eventName, cartType , receipt , signature );
	}

	/// <summary>
	/// Maps a known symbol to its three-letter code, for example "€" to "EUR"; anything else,
	/// including a code such as "USD", passes through unchanged. The table is filled on first use.
	/// </summary>
	private string CheckCurrency(string currency)
	{
		if(currencySign.Count == 0)
		{
			InicialiceCurrency();
		}
		
		if(currencySign.ContainsKey(currency))
		{
			return currencySign[currency];
		}
		
		return currency;
	}

	/// <summary>
	/// Runs only while the table is empty, so these Add calls never meet a duplicate key.
	/// </summary>
	private void InicialiceCurrency()
	{
		currencySign.Add("$", "USD");
		currencySign.Add("¥", "JPY");
		currencySign.Add("€", "EUR");
		currencySign.Add("£", "GBP");
	}
}
