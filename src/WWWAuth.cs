using UnityEngine;
using System;
using System.Text;
using System.Collections.Generic;
using System.Collections;
using uLobby;
using uLink;




public class WWWAuth : UnityEngine.MonoBehaviour {

	public static WWWAuth Singleton;

	public static string clientID = "YOUR_CLIENT_ID";
	
	
	static string clientSecret = "YOUR_CLIENT_SECRET";


	public static string clientID_dev = "YOUR_DEV_CLIENT_ID";
	
	
	static string clientSecret_dev = "YOUR_DEV_CLIENT_SECRET";

	/// <summary>
	/// Set in GetAccessToken and removed in GetPlayerDetailByAccessToken, so the development choice
	/// carries from the first request to the second. A peer with no entry uses the regular
	/// settings.
	/// </summary>
	Dictionary<LobbyPeer, bool> devIssuerPeers = new Dictionary<LobbyPeer, bool>();



	public void GetPlayerDetailByAccessToken(string token, LobbyPeer lp)
	{
		bool isDev = false;
		if (devIssuerPeers.TryGetValue(lp, out isDev)) {
			devIssuerPeers.Remove(lp);
		}
		// The token is appended to the endpoint path to look up its details.
		string uri = isDev ? "https://auth.api.sp-int.sonyentertainmentnetwork.com/2.0/oauth/token/" : "https://auth.api.sonyentertainmentnetwork.com/2.0/oauth/token/";
		uri += token;

		// Basic scheme: id and secret are joined by a colon, ASCII-encoded, then Base64-encoded;
		// for example "a:b" becomes "YTpi".
		string authorizationHeader = "Basic " + System.Convert.ToBase64String(System.Text.Encoding.ASCII.GetBytes(isDev ? (clientID_dev + ":" + clientSecret_dev) : (clientID + ":" + clientSecret)));

		
		Hashtable headers = new Hashtable();
		headers.Add("Authorization", authorizationHeader);
		
		WWW www = new WWW(uri, null, headers);
		StartCoroutine(WaitForGetRequest(www, token, lp));
		
	}
	
	IEnumerator WaitForGetRequest(WWW www, string token, LobbyPeer lp)
	{
		yield return www;
		// check for errors
		if (www.error == null) {
			Debug.LogError("WWW Ok!: " + www.text);
			ProcessGetResponse(www, token, lp);
		} else {
			Debug.LogError("WWW Error: " + www.error+" ");
			Debug.LogError("WWW text: " + www.text+" ");
			foreach(KeyValuePair<string,string> kvp in www.responseHeaders) {
				Debug.LogError("RH: " + kvp.Key + " " + kvp.Value);
			}
			
			this.AuthenFail(lp);
		}    
	}

	void AuthenFail(LobbyPeer lp) {
		LobbyAccVerifyCmd cmdV = new LobbyAccVerifyCmd();
		cmdV.mPass.Data = false;
		cmdV.SendLobbyRPC(lp);
		Debug.LogError("Info user authentication fail " + lp.endpoint);
	}




	public void GetAccessToken(AuthenticationCmd cmd, LobbyPeer lp) {
		
		string authenToken = cmd.mAuthenCode.Data;
		string clientid = clientID;
		string clientsecret = clientSecret;
		Dictionary<string, string> args = new Dictionary<string, string>();
		args.Add("grant_type", "authorization_code");
		args.Add("redirect_uri", "orbis://games");
		args.Add("code", authenToken);
		
		
		string url = "https://auth.api.sonyentertainmentnetwork.com/2.0/oauth/token";
		// Issuer id 1 selects the development credentials and endpoint. The flag is stored before
		// the request, so the follow-up GET uses the same environment.
		devIssuerPeers[lp] = (cmd.mIssuerId.Data == 1);
		if(cmd.mIssuerId.Data == 1) {
			
			Debug.LogError("FIXME: cmd.mIssuerId.Data == 1");
			clientid = clientID_dev;
			clientsecret = clientSecret_dev;
			url = "https://auth.api.sp-int.sonyentertainmentnetwork.com/2.0/oauth/token";
		}
		
		WWWForm form = new WWWForm();
		foreach (KeyValuePair<string, string> post_arg in args) {
			form.AddField(post_arg.Key, post_arg.Value);
			Debug.Log(post_arg.Key);
		}
		string authorizationHeader = "Basic " + System.Convert.ToBase64String(System.Text.Encoding.ASCII.GetBytes(clientid + ":" + clientsecret));

		Hashtable headers = new Hashtable();
		headers.Add("Authorization", authorizationHeader);
		
		form.headers.Add("Authorization", authorizationHeader);
		// The form fields become the POST body, and the headers table supplies the authorization
		// header.
		WWW www = new WWW(url, form.data, headers);
		StartCoroutine(WaitForPostRequest(www, authenToken, lp));
	}
	
	IEnumerator WaitForPostRequest(WWW www, string authenToken, LobbyPeer lp)
	{
		yield return www;
		// check for errors
		if (www.error == null) {
			Debug.LogError("WWW Ok!");
			Debug.LogError("WWW Ok!");
			ProcessPostResponse(www, authenToken, lp);
		} else {
			// The failure is reported to the peer before the error details are logged.
			this.AuthenFail(lp);
			Debug.LogError("WWW Error: " + www.error+" ");
			Debug.LogError("WWW text: " + www.text+" ");
			foreach(KeyValuePair<string,string> kvp in www.responseHeaders) {
				Debug.LogError("RH: " + kvp.Key + " " + kvp.Value);
			}

		}    
	}
	

	void ProcessPostResponse(WWW www, string authenToken, LobbyPeer lp) {
		Debug.LogError("ProcessPostResponse content received");
		
		AccessTokenResponse atr = new AccessTokenResponse(www.text);
		atr.Print();
		
		this.GetPlayerDetailByAccessToken(atr.access_token, lp);
	}
	

	
	void ProcessGetResponse(WWW www, string token, LobbyPeer lp)
	{
		Debug.LogError("ProcessGetResponse content = " + www.text);
		
		
		PlayerInformation pi = new PlayerInformation(www.text, lp);
		pi.Print();
		
		Debug.LogError("LobbyPeer " + lp.endpoint + " pi " + pi.online_id);

		
		// The peer is registered in both the lobby player center and the peer-to-database map
		// before account settings are requested through the summary's own callback.
		LobbyCmdHandler.Singleton.LobbyPlayerCenter.Add(lp, pi);



	 	PlayerDBSummary s = new PlayerDBSummary(pi.online_id, lp);
		

		BasicLobby.Singleton.PeerPlayerDBMap.Add(lp, s);
		
		s.ExtractAccountSetting(s.GetPlayerDBCallBack);


	}
	
	void Start () {
	
	}

	

	void Awake() {
		// The last instance to run Awake becomes the shared Singleton.
		Singleton = this;

	}
}
