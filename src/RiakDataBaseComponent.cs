/*
 * Runs player logins and the loading and saving of per-player data against uGameDB buckets as
 * Unity coroutines, and reports results through a login event or caller callbacks. A login reads
 * the user row by name; if that read fails and adding is allowed, it writes a new row and reads
 * again with adding turned off, so the chain adds at most once. Loading fills a PlayerDBSummary
 * from the game-data and profile buckets, both keyed by its login name. Both save paths share one
 * generic coroutine that writes a row and hands the request to the callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using uGameDB;
using uLink;
using UnityEngine;


public class RiakDataBaseComponent : UnityEngine.MonoBehaviour {
	
	/// <summary>
	/// The entry argument is null when the read failed or its data was not JSON.
	/// </summary>
	public delegate void OnPlayerLoginHandler(uLink.NetworkPlayer player, String playerName, UserPlayerEntry upe);
	/// <summary>
	/// With no subscriber attached, login results are dropped.
	/// </summary>
	public OnPlayerLoginHandler OnPlayerLoginDBEvent;
	private UserPlayerBucket _userPlayerTable;
	public Dictionary<string, UserPlayerEntry> PlayersMap;
	private PlayGameDataBucket _playerGameDataTable;
	private PlayProfileBucket _playerProfileTable;

	public RiakDataBaseComponent() {
		_userPlayerTable = new UserPlayerBucket();
		PlayersMap = new Dictionary<string, UserPlayerEntry>();
		_playerGameDataTable = new PlayGameDataBucket();
		_playerProfileTable = new PlayProfileBucket();
	}
	
	public void LoginUser(uLink.NetworkPlayer player, String useName, String pwd) {
		// Adding is allowed here, so an unknown name gets a new row on its first login.
		StartCoroutine(GetUserFromDB(player, useName, pwd, true));
	}

	private IEnumerator AddUserPlayer(uLink.NetworkPlayer player, String useName, String pwd) {
		UnityEngine.Debug.Log("AddUserPlayer entry: " + useName);
		UserPlayerEntry entry = new UserPlayerEntry();
		entry.Name.Data = useName;
		entry.Pwd.Data = pwd;
		SetRequest<UserPlayerEntry> setScoreRequest = _userPlayerTable.AddRow(entry);
		
		UnityEngine.Debug.Log("AddUserPlayer start");
		
		yield return setScoreRequest.WaitUntilDone();
		UnityEngine.Debug.Log("AddUserPlayer finished");
		// Reads again with adding off, so a second failed read reports a null entry instead of
		// adding again.
		StartCoroutine(GetUserFromDB(player, useName, pwd, false));
	}
		
	private IEnumerator GetUserFromDB(uLink.NetworkPlayer player, String useName, String pwd, bool addIfNotFound=true)
	{
		UnityEngine.Debug.Log("user name = " + useName );
		// Lets try and see if this user actually exist in the database already
		GetRequest getReq = _userPlayerTable.MyBucket.Get(useName);		
		yield return getReq.WaitUntilDone();
		UserPlayerEntry result = null;
		if ( getReq.isSuccessful ) {
			// Only JSON data is decoded; any other encoding leaves result null even when the read
			// succeeded.
			if ( getReq.GetEncoding() == uGameDB.Encoding.JSON ) {
				result = getReq.GetValue<UserPlayerEntry>();	
				result.Print ();
			}
			
			if ( OnPlayerLoginDBEvent != null) {
				OnPlayerLoginDBEvent(player, useName, result);
			}
		}
		else if (addIfNotFound) {
			UnityEngine.Debug.Log("First Time User");
			StartCoroutine(AddUserPlayer(player, useName, pwd));
			UnityEngine.Debug.Log("First Time User 2");
			
		} else {
			// A failed read without adding gives subscribers a null entry.
			if ( OnPlayerLoginDBEvent != null ) {
				OnPlayerLoginDBEvent(player, useName, result);
			}
		}
	}

	private IEnumerator AddUserPlayer( UserPlayerEntry e )
    {
        SetRequest<UserPlayerEntry> setScoreRequest = _userPlayerTable.AddRow( e );
        
        yield return setScoreRequest.WaitUntilDone();
    }


	/**
	   Some info needs to be extracted from the DataBase.
	    The PlayGameDataEntry for this purpose
	**/
	internal void ExtractAccountSetting(PlayerDBSummary pdbs, DBGetCallBack cb)
	{
		StartCoroutine(GetPlayerSummaryFromDB(pdbs, cb));
	}


	private IEnumerator GetPlayerSummaryFromDB(PlayerDBSummary pdbs, DBGetCallBack cb) {
		UnityEngine.Debug.Log("user name = " + pdbs.LoginName );
		GetRequest getReq = _playerGameDataTable.MyBucket.Get(pdbs.LoginName);
		// Both reads are started before either is awaited, so a failure of one does not skip the
		// other.
		GetRequest getProfileReq = _playerProfileTable.MyBucket.Get(pdbs.LoginName);

		yield return getReq.WaitUntilDone();
		if ( getReq.isSuccessful ) {
			UnityEngine.Debug.Log("GetPlayerSummaryFromDB getReq.isSuccessful");
			if ( getReq.GetEncoding() == uGameDB.Encoding.JSON ) {
				pdbs._gameData = getReq.GetValue<PlayGameDataEntry>();
				// The decoded entry replaces pdbs._gameData and is linked back to the summary
				// before OnReadFromDB runs.
				pdbs._gameData.PlayerDB = pdbs;
				pdbs._gameData.OnReadFromDB();
				pdbs._gameData.Print ();
			}
		}
		else {
			UnityEngine.Debug.LogError("I will not auto save deck now");
		}

		yield return getProfileReq.WaitUntilDone();
		if (getProfileReq.isSuccessful) {
			UnityEngine.Debug.Log ("GetPlayerSummaryFromDB getReq.isSuccessful");
			if (getProfileReq.GetEncoding () == uGameDB.Encoding.JSON) {
				pdbs._profileData = getProfileReq.GetValue<PlayProfileEntry> ();
				pdbs._profileData.PlayerDB = pdbs;
				pdbs._profileData.Print ();
			}
		} else
			UnityEngine.Debug.LogError ("PlayProfileEntry not in db");

		// The callback runs whether or not either read succeeded and gets both requests, profile
		// first, so the caller must check each one.
		if ( cb != null ) {
			cb(getProfileReq, getReq);
		}
	}
	
	private IEnumerator AddPlayerDefaultSummary( PlayerDBSummary pdbs )
	{
		UnityEngine.Debug.Log("AddPlayerSummary entry: " + pdbs.LoginName);
		// Writes whatever pdbs._gameData holds, so it must be set first.
		SetRequest<PlayGameDataEntry> saveRequest = _playerGameDataTable.AddRow(pdbs._gameData);
		
		UnityEngine.Debug.Log("AddPlayerSummary start");
		
		yield return saveRequest.WaitUntilDone();
		UnityEngine.Debug.Log("AddPlayerSummary finished");
	}
	
	/**
	   If you modify anything in the play game data, you can use the function below to 
	   save what you've gotten into the db.

	   Like just after player change his deck info, save it with this
	**/
	internal void SaveIntoDBGameData(PlayerDBSummary pdbs, DBSaveCallBack cb)
	{
		// Only the game-data save refreshes its entry through UpdateDbCache before writing; the
		// profile save writes its entry as is.
		pdbs._gameData.UpdateDbCache ();
		StartCoroutine(SaveIntoDB(_playerGameDataTable, pdbs._gameData, cb));
	}


	internal void SaveIntoDBProfile(PlayerDBSummary pdbs, DBSaveCallBack cb)
	{
		StartCoroutine(SaveIntoDB(_playerProfileTable, pdbs._profileData, cb));
	}
	
	/// <summary>
	/// The parameter hides the field of the same name, so the bucket passed in is the one written.
	/// </summary>
	private IEnumerator SaveIntoDB<T>(RiakBucket<T> _playerGameDataTable, T data, DBSaveCallBack cb) where T : DBEntry
	{
	  
		SetRequest<T> setRequest = _playerGameDataTable.AddRow(data);   
		
		UnityEngine.Debug.Log("SaveIntoDB start " + typeof(T));
		yield return setRequest.WaitUntilDone();
		if (setRequest.isSuccessful)
		   UnityEngine.Debug.Log("SaveIntoDB finished");
		else
		   UnityEngine.Debug.LogError("SaveInToDB failed. WHY??");


		// The callback also gets the request when the write failed, so it must check the outcome.
		if ( cb != null )
			cb(setRequest);
	}
	
}
