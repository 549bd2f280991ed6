/*
 * Supplies localized UI strings from the Localization/StaticString JSON resource. The static
 * constructor loads and parses that resource once, before first use, into strings, and getString
 * looks keys up there; each named property calls getString with its own name as the key. When
 * loading or parsing fails, strings stays null, so getString echoes the key and getStringNames
 * returns an empty array.
 */
using UnityEngine;
using MiniJSON;
using System.Collections.Generic;

public class StaticString {

	/// <summary>
	/// Without a table, the key itself is returned: Ok then reads "Ok".
	/// </summary>
	public static string getString(string key) {
		if (null == strings) {
			return key;
		}
		return Util.getString(strings, key);
	}
	
	/// <summary>
	/// Supplies the loaded keys, which StaticStringBinding exposes as its stringNames.
	/// </summary>
	public static string[] getStringNames() {
		if (null == strings) {
			return new string[0];
		}
		return Util.toArray(strings.Keys);
	}
	
	static StaticString() {
        UnityEngine.TextAsset text = Resources.Load( "Localization/StaticString" ) as UnityEngine.TextAsset;
        if ( null == text )
        {
            Util.LogError( "could not load static strings" );
            return;
        }
        // The result is cast to a dictionary; JSON whose top level is not an object yields null
        // here and ends loading.
        Dictionary< string , object > dict = Json.Deserialize( text.text ) as Dictionary< string , object >;
        if ( null == dict )
        {
            Util.LogError( "could not parse static strings" );
            return;
        }
        // Util.toDictionary turns the parsed object's values into the string-to-string table.
        strings = Util.toDictionary< string , string >( dict );
	}
	
	private static Dictionary<string, string> strings;

	/// <summary>
	/// Each property below passes its own name as the key, so the JSON resource needs an entry
	/// under that exact name.
	/// </summary>
	public static string Ok
    {
        get
        {
            return getString( "Ok" );
        }
    }

    public static string Cancel
    {
        get
        {
            return getString( "Cancel" );
        }
    }

    public static string PressToContinue
    {
        get
        {
            return getString( "PressToContinue" );
        }
    }

    public static string InheritCodeRule
    {
        get
        {
            return getString( "InheritCodeRule" );
        }
    }

    public static string InheritInvalidMessage
    {
        get
        {
            return getString( "InheritInvalidMessage" );
        }
    }

    public static string InheritPasswordRule
    {
        get
        {
            return getString( "InheritPasswordRule" );
        }
    }

    public static string InheritPasswordInvalidMessage
    {
        get
        {
            return getString( "InheritPasswordInvalidMessage" );
        }
    }

    public static string InheritFailMessage
    {
        get
        {
            return getString( "InheritFailMessage" );
        }
    }

    public static string InheritPasswordErrorMessage
    {
        get
        {
            return getString( "InheritPasswordErrorMessage" );
        }
    }

    public static string InheritAccountSucceedMessage
    {
        get
        {
            return getString( "InheritAccountSucceedMessage" );
        }
    }

    public static string Static_InheritAccMsg
    {
        get
        {
            return getString( "Static_InheritAccMsg" );
        }
    }

    public static string LoadingFailedMessage
    {
        get
        {
            return getString( "LoadingFailedMessage" );
        }
    }

    public static string LoadDataFailed
    {
        get
        {
            return getString( "LoadDataFailed" );
        }
    }

    public static string Retry
    {
        get
        {
            return getString( "Retry" );
        }
    }

    public static string Relogin
    {
        get
        {
            return getString( "Relogin" );
        }
    }

    public static string InvalidSessionMessage
    {
        get
        {
            return getString( "InvalidSessionMessage" );
        }
    }

    public static string InvalidVersionMessage
    {
        get
        {
            return getString( "InvalidVersionMessage" );
        }
    }

    /// <summary>
    /// The lookup key is exactly InMaintainanceMessage, so the JSON entry must use that spelling.
    /// </summary>
    public static string InMaintainanceMessage
    {
        get
        {
            return getString( "InMaintainanceMessage" );
        }
    }

    public static string LoginFailed
    {
        get
        {
            return getString( "LoginFailed" );
        }
    }

    public static string PleaseSelectGameServer
    {
        get
        {
            return getString( "PleaseSelectGameServer" );
        }
    }

    public static string FastLoginWarningMessage
    {
        get
        {
            return getString( "FastLoginWarningMessage" );
        }
    }

    public static string SingleSignOnConfirmMessage
    {
        get
        {
            return getString( "SingleSignOnConfirmMessage" );
        }
    }
}
