/*
 * Parses a JSON token reply with MiniJSON into four public fields and can log them. Each key must
 * be present with the expected type, or the constructor throws.
 */
using UnityEngine;
using System.Collections.Generic;

public class AccessTokenResponse
{
	public string access_token;
	public string token_type;
	public int expires_in;
	public string scope;

	public AccessTokenResponse(string jsonText)
	{
		Dictionary<string, object> dict = MiniJSON.Json.Deserialize(jsonText) as Dictionary<string, object>;
		this.access_token = (string)dict["access_token"];
		this.token_type = (string)dict["token_type"];
		// Unboxing needs the exact boxed type, so the value is unboxed as long and then narrowed
		// to int.
		this.expires_in = (int)(long)dict["expires_in"];
		this.scope = (string)dict["scope"];
	}

	internal void Print()
	{
		Debug.LogError( " access_token = " + access_token);
		Debug.LogError( " token_type = " + token_type);
		Debug.LogError( " expires_in = " + expires_in);
		Debug.LogError( " scope = " + scope);
	}
}
