/*
 * Holds one player's account fields parsed from a JSON reply, together with the lobby peer the
 * reply belongs to and a queuing flag. The JSON constructor needs every listed key, each boxed
 * with the exact type it is cast to, or it throws. The empty constructor leaves every field at its
 * default, so name, which just returns online_id, is null until that field is set.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlayerInformation
{
	public string scopes;
	public string expiration;
	public string duid;
	public string user_id;
	public string client_id;
	public string device_type;
	public bool is_sub_account;
	public string online_id;
	public string community_domain;

	public string country_code;
	public string language_code;

	public uLobby.LobbyPeer TheLobbyPeer;


	public PlayerInformation(string jsonText, uLobby.LobbyPeer lp)
	{
		TheLobbyPeer = lp ;
		Dictionary<string, object> dict = MiniJSON.Json.Deserialize(jsonText) as Dictionary<string, object>;
		this.scopes = (string)dict["scopes"];
		this.expiration = (string)dict["expiration"];
		this.duid= (string)dict["duid"];
		this.user_id = (string)dict["user_id"];
		this.client_id = (string)dict["client_id"];
		this.device_type = (string)dict["device_type"];
		// The value must be boxed as a bool; a JSON string such as "true" makes this cast throw.
		this.is_sub_account = (bool)dict["is_sub_account"];
		this.online_id = (string)dict["online_id"];
		this.community_domain = (string)dict["community_domain"];
		
		this.country_code = (string)dict["country_code"];
		this.language_code = (string)dict["language_code"];
	}

	public PlayerInformation ()
	{

	}

	public string name
	{
		get
		{
			return online_id;
		}
	}

	/// <summary>
	/// Logs each field on its own error-level line, including the country and language codes.
	/// </summary>
	internal void Print()
	{
		Debug.LogError( " scopes = " + scopes);
		Debug.LogError( " expiration = " + expiration);
		Debug.LogError( " duid = " + duid);
		Debug.LogError( " user_id = " + user_id);
		Debug.LogError( " client_id = " + client_id);
		Debug.LogError( " device_type = " + device_type);
		Debug.LogError( " is_sub_account = " + is_sub_account);
		Debug.LogError( " online_id = " + online_id);
		Debug.LogError( " community_domain = " + community_domain);
		Debug.LogError( " country_code = " + country_code);
		Debug.LogError( " language_code = " + language_code);
	}

	/// <summary>
	/// Auto-property with no logic here; it starts false after either constructor.
	/// </summary>
	public bool Queuing {
		get;
		set;
	}
}
