using UnityEngine;
using System.IO;

public class RNGPS4SaveGame:MonoBehaviour {

	/// <summary>
	/// The save data will have a preallocated size of 64 KiB.
	/// </summary>
	private const int saveDataSize = 64 * 1024;

	/// <summary>
	/// The directory where the save data will be loaded/saved under the PS4 mount point
	/// /savedata0/<userid>/<titleid>/
	/// This is optional, but if not set the game will be use /savedata0/<userid>/<titleid>/ to store its data
	/// </summary>
	private const string slotParamDirName = "AGAutoSaveData";

	/// <summary>
	/// Status for save/load data
	/// </summary>
	public bool loaded = false;
	public static bool busy = false;


	public static RNGPS4SaveGame _instance = null;
	void Awake() {

		_instance = this;
		// Initialise event to be notified when saved data is loaded
		Sony.PS4.SavedGame.SaveLoad.OnGameLoaded += OnSavedGameLoaded;

		Sony.PS4.SavedGame.Main.Initialise();
		Loadsetting(); //This will be async so no logic should base on this function return value

	}
	
	void OnDestroy() {
		Sony.PS4.SavedGame.SaveLoad.OnGameLoaded -= OnSavedGameLoaded;
	}

	// Update is called once per frame
	void Update () 
	{
		//This if statement is only needed for PS4 builds.
		if(GameUtil.ThePlatForm == PlatFormTarget.EDITOR)
		{
			this.enabled = false;
			return;
		}
		
		// Update called to check for events, in particular when OnGameLoaded is fired
		Sony.PS4.SavedGame.Main.Update();

	}

	private static byte[] WriteToBuffer()
	{
		//-------------------------------
		MemoryStream memoryStream = new MemoryStream(saveDataSize);
		
		BinaryWriter writer = new BinaryWriter(memoryStream);

		//--------------------------------
		writer.Write(AudioUtil.musicVolume);
		writer.Write(AudioUtil.soundVolume);
		writer.Close();
		return memoryStream.GetBuffer();
	}

	private static void ReadFromBuffer(byte[] buffer)
	{
		MemoryStream stream = new MemoryStream(buffer);
		
		BinaryReader reader = new BinaryReader(stream);

		AudioUtil.musicVolume = reader.ReadSingle();
		AudioUtil.soundVolume = reader.ReadSingle();
		AudioUtil.JustLoadFromSaveData = true;
		reader.Close();
	}


	public static bool Loadsetting()
	{
		if(Application.isEditor)
		{
			return true;
		}
		
		busy = true;
		
		try
		{
			if(SavedSettingsExist() && !Sony.PS4.SavedGame.SaveLoad.IsBusy)
			{
				Sony.PS4.SavedGame.SaveLoad.SavedGameSlotParams saveParams = new Sony.PS4.SavedGame.SaveLoad.SavedGameSlotParams();
				SetupGameParams(ref saveParams);
				saveParams.dirName = slotParamDirName;
				Sony.PS4.SavedGame.SaveLoad.LoadGame(saveParams, false);
			}
			else
			{
				Debug.LogError("SaveLoad Busy to setting doesnot exist");
				Debug.LogError("Sony.PS4.SavedGame.SaveLoad.IsBusy " + Sony.PS4.SavedGame.SaveLoad.IsBusy);
				Debug.LogError("SavedSettingsExist() " + SavedSettingsExist());
			}
		}
		catch(System.Exception e)
		{
			Debug.LogError("Exception " + e.Data);
			busy = false;
			return false;
		}
		busy = false;
		return true;
	}

	public static bool SavedSetting()
	{
		if(Application.isEditor)
		{
			return true;
		}
		
		busy = true;
		
		try
		{
			
			if(!Sony.PS4.SavedGame.SaveLoad.IsBusy)
			{
				byte[] fileBuffer = WriteToBuffer();
				
				Sony.PS4.SavedGame.SaveLoad.SavedGameSlotParams saveParams = new Sony.PS4.SavedGame.SaveLoad.SavedGameSlotParams();
				SetupGameParams(ref saveParams);
				saveParams.dirName = slotParamDirName;
				//Need New Title Name later
				saveParams.title = "ArmagallantUserPreference";
				saveParams.newTitle = "ArmagallantUserPreference";
				//-----------------------------
				Sony.PS4.SavedGame.SaveLoad.SaveGame(fileBuffer, saveParams, false);
			}
			else
			{
				Debug.LogError("Sony.PS4.SavedGame.SaveLoad.IsBusy");
			}
		}
		catch(System.Exception e)
		{
			Debug.LogError("Exception " + e.Data);
			busy = false;
			return false;
		}
		busy = false;
		return true;
	}
	
	private static bool SavedSettingsExist()
	{
		Sony.PS4.SavedGame.SaveLoad.SavedGameSlotParams saveParams = new Sony.PS4.SavedGame.SaveLoad.SavedGameSlotParams();
		SetupGameParams(ref saveParams);
		saveParams.dirName = slotParamDirName;
		uint n = Sony.PS4.SavedGame.SaveLoad.Exists(saveParams);
		if(n == 0u)
		{
			return true;
		}
		else if (n == 2157903880u)
		{
			return false;
		}
		else
		{
			return true;
		}
	}

	static void SetupGameParams(ref Sony.PS4.SavedGame.SaveLoad.SavedGameSlotParams saveParams)
	{
		// Setup params, users, titleIds are just example for demo
		// In your game these will most likely be dynamic
		// You can use your own numbering scheme, but it might help allow for online comparisons
		// if you can allocate a range of 0-15 as there is a maximum of 16 allocated save slots

		saveParams.userId = 0;
		saveParams.titleId = null;
		//Think we decided this should be empty string, so that it is written to out root
		saveParams.dirName = "";
		saveParams.fileName = "ArmagallantUserPreference";
		saveParams.sizeKiB = 64; // Note: if you don't allocate enough space, file save will fail
	}
	
	#region events
	/// <summary>
	/// Fired when saved data has been loaded
	/// </summary>
	void OnSavedGameLoaded(Sony.PS4.SavedGame.Messages.PluginMessage msg)
	{
		OnScreenLog.Add("Game Loaded...");
		
		// Get the data that has been loaded into the SDK
		byte[] loadedGameBytes = Sony.PS4.SavedGame.SaveLoad.GetLoadedGame();
		if(loadedGameBytes != null)
		{
            ReadFromBuffer(loadedGameBytes); //Read setting from buffer
		}
		else
		{
			Debug.LogError("saved bytes = null");
		}
	}
	#endregion

}
