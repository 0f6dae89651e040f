/*
 * Drives a menu screen that sends online-storage requests for the signed-in user, for a shared
 * virtual user and for title-wide data, and reports the results in the on-screen log. Initialize
 * subscribes handlers to the plugin's storage events, and Process draws the menu and fires a
 * request for each chosen item. Replies arrive later through those handlers, which fetch the
 * plugin's last result and write it to the log. User storage and title storage each have their own
 * busy flag, so one kind can be requested while the other is still working.
 */
using System;
using System.Text;
using Sony.NP.Messages;

public class SonyNpTusTss : IScreen
{
	MenuLayout menuTusTss;
	
	/// <summary>
	/// Account ID that the three VU menu items pass to the plugin in place of the signed-in user.
	/// </summary>
	string  virtualUserOnlineID = "_ERGVirtualUser1" ;


	public SonyNpTusTss()
	{
		// Event handlers are attached here, so replies are logged even while this menu is not the
		// one on screen.
		Initialize();
	}

	public MenuLayout GetMenu()
	{
		return menuTusTss;
	}

	public void OnEnter()
	{
	}

	public void OnExit()
	{
	}

	public void Process(MenuStack stack)
	{
		MenuTusTss(stack);
	}
	
	public void Initialize()
	{
        // The two numbers are passed straight to MenuLayout.
        menuTusTss = new MenuLayout(this, 550, 34);

		// Both set calls and the no-data event share one handler, which logs only the message
		// type.
		Sony.NP.TusTss.OnTusDataSet += OnSomeEvent;
		Sony.NP.TusTss.OnTusDataRecieved += OnGotTusData;
		Sony.NP.TusTss.OnTusVariablesSet += OnSomeEvent;
		Sony.NP.TusTss.OnTusVariablesModified += OnModifiedTusVariables;
		Sony.NP.TusTss.OnTusVariablesRecieved += OnGotTusVariables;
		
		Sony.NP.TusTss.OnTssDataRecieved += OnGotTssData;
		Sony.NP.TusTss.OnTssNoData += OnSomeEvent;

		Sony.NP.TusTss.OnTusTssError += OnTusTssError;
	}
	
	public void MenuTusTss(MenuStack menuStack)
	{
		menuTusTss.Update();
		// User-storage items are enabled only while signed in and while no user request is still
		// running, which keeps a second request from being sent before the first reply.
		bool isOnline = Sony.NP.User.IsSignedIn &&  !Sony.NP.TusTss.IsTusBusy();

		// Title storage has its own busy flag, so its item can be enabled while a user request is
		// still pending.
		bool isOnlineTss = Sony.NP.User.IsSignedIn &&  !Sony.NP.TusTss.IsTssBusy();

		if(menuTusTss.AddItem("TUS Set Data", isOnline))
		{
			// Create data to send and show it in the log.
			byte[] text = new byte[4];
			for(int i = 0; i < 4; i++)
			{
				// The bytes are 3, 2, 1 and 0 (i = 0 gives 3, and i = 3 gives 0), so the log shows
				// "3, 2, 1, 0, ".
				text[i] = (byte)(3-i);
			}
			OnScreenLog.Add(" Data size: " + text.Length);
			string buf = string.Empty;
			// The log shows at most the first 16 bytes of any payload.
			for(int i = 0; i < 16 && i < text.Length; i++)
			{
				buf = buf + text[i].ToString() + ", ";
			}
			OnScreenLog.Add(" Data: "+buf);

			// Slot 1 is the same slot that "TUS Request Data" reads back.
			Sony.NP.TusTss.SetTusData(1, text );
		}

		if(menuTusTss.AddItem("TUS Request Data", isOnline))
		{
			Sony.NP.TusTss.RequestTusData(1);
		}

		if(menuTusTss.AddItem("TUS Set Variables", isOnline))
		{
			Sony.NP.TusTss.TusVariable[] vars = new Sony.NP.TusTss.TusVariable[4];
			vars[0] = new Sony.NP.TusTss.TusVariable(1, 110L);
			vars[1] = new Sony.NP.TusTss.TusVariable(2, 220L);
			vars[2] = new Sony.NP.TusTss.TusVariable(3, 330L);
			vars[3] = new Sony.NP.TusTss.TusVariable(4, 440L);
			Sony.NP.TusTss.SetTusVariables(vars);
		}

		if(menuTusTss.AddItem("TUS Request Variables", isOnline))
		{	
			// Asks for the slots 1 to 4 written by "TUS Set Variables", so a reply after a set
			// should show 110, 220, 330 and 440.
			int[] vars = new int[]{1,2,3,4};
			Sony.NP.TusTss.RequestTusVariables(vars);
		}

		if(menuTusTss.AddItem("TUS Set Variables VU", isOnline))
		{	
			Sony.NP.TusTss.TusVariable[] vars = new Sony.NP.TusTss.TusVariable[1];
			vars[0] = new Sony.NP.TusTss.TusVariable(5, 12345L);
			Sony.NP.TusTss.SetTusVariablesForVirtualUser(this.virtualUserOnlineID, vars);
		}

		if(menuTusTss.AddItem("TUS Request Variables VU", isOnline))
		{	
			int[] vars = new int[]{5};
			Sony.NP.TusTss.RequestTusVariablesForVirtualUser(this.virtualUserOnlineID, vars);
		}

		if(menuTusTss.AddItem("TUS Modify Variables VU", isOnline))
		{	
			Sony.NP.TusTss.TusVariable[] vars = new Sony.NP.TusTss.TusVariable[1];
			// Sends value 1 for slot 5, the slot written by "TUS Set Variables VU". The reply goes
			// to OnModifiedTusVariables.
			vars[0] = new Sony.NP.TusTss.TusVariable(5, 1L);
			Sony.NP.TusTss.ModifyTusVariablesForVirtualUser(this.virtualUserOnlineID, vars);
		}

		if(menuTusTss.AddItem("TSS Request Data", isOnlineTss))
		{
			Sony.NP.TusTss.RequestTssData();
		}
		
		if (menuTusTss.AddBackIndex("Back", true))
		{
			menuStack.PopMenu();
		}
	}

	void OnSomeEvent(PluginMessage msg)
	{
		OnScreenLog.Add("Event: " + msg.type);
	}

	void OnTusTssError(PluginMessage msg)
	{
		Sony.NP.ResultCode result = new Sony.NP.ResultCode();
		// The message carries no error details, so they are read from the plugin's last stored
		// result. The SCE code is printed as eight hex digits.
		Sony.NP.TusTss.GetLastError(ref result);
		OnScreenLog.Add(result.className +": "+ result.lastError + ", sce error 0x"+result.lastErrorSCE.ToString("X8"));
	}
	
	void OnGotTusData(PluginMessage msg)
	{
		OnScreenLog.Add("Got TUS Data");
		byte[] data = Sony.NP.TusTss.GetTusData();
		OnScreenLog.Add(" Data size: " + data.Length);
		string buf = string.Empty;
		for(int i = 0; i < 16 && i < data.Length; i++)
		{
			buf = buf + data[i].ToString() + ", ";
		}
		OnScreenLog.Add(" Data: "+buf);
	}

	void OnGotTusVariables(PluginMessage msg)
	{
		OnScreenLog.Add("Got TUS Variables");
		Sony.NP.TusTss.TusRetrievedVariable[] vars;	
		vars = Sony.NP.TusTss.GetTusVariables();

		for(int i = 0; i < vars.Length; i++)
		{				
			// The ID bytes are decoded with the platform's default encoding.
			string ownerNpID  = Encoding.Default.GetString(vars[i].ownerNpID);		
			string lastChangeNpID  = Encoding.Default.GetString(vars[i].lastChangeAuthorNpID);
			
			// The timestamp is used as DateTime ticks in UTC.
			DateTime dt = new DateTime(vars[i].lastChangedDate, DateTimeKind.Utc);
			OnScreenLog.Add(" HasData: " + vars[i].hasData);
			OnScreenLog.Add(" Value: " + vars[i].variable);
			OnScreenLog.Add(" OwnerNpID: " + ownerNpID);
			OnScreenLog.Add(" lastChangeNpID: " + lastChangeNpID);
			OnScreenLog.Add(" lastChangeTime: " + dt.ToLongDateString() + " - "  + dt.ToLongTimeString());
		}
	}

	void OnModifiedTusVariables(PluginMessage msg)
	{
		OnScreenLog.Add("Modified TUS Variables");
		Sony.NP.TusTss.TusRetrievedVariable[] vars;
		// Reads the same result getter as OnGotTusVariables and logs each variable the same way.
		vars = Sony.NP.TusTss.GetTusVariables();
		
		for(int i = 0; i < vars.Length; i++)
		{				
			string ownerNpID  = Encoding.Default.GetString(vars[i].ownerNpID);		
			string lastChangeNpID  = Encoding.Default.GetString(vars[i].lastChangeAuthorNpID);
			
			DateTime dt = new DateTime(vars[i].lastChangedDate, DateTimeKind.Utc);
			OnScreenLog.Add(" HasData: " + vars[i].hasData);
			OnScreenLog.Add(" Value: " + vars[i].variable);
			OnScreenLog.Add(" OwnerNpID: " + ownerNpID);
			OnScreenLog.Add(" lastChangeNpID: " + lastChangeNpID);
			OnScreenLog.Add(" lastChangeTime: " + dt.ToLongDateString() + " - "  + dt.ToLongTimeString());
		}
	}

	void OnGotTssData(PluginMessage msg)
	{
		OnScreenLog.Add("Got TSS Data");
		// Title data is read-only here and is logged in the same 16-byte preview form.
		byte[] data = Sony.NP.TusTss.GetTssData();
		OnScreenLog.Add(" Data size: " + data.Length);
		string buf = string.Empty;
		for(int i = 0; i < 16 && i < data.Length; i++)
		{
			buf = buf + data[i].ToString() + ", ";
		}
		OnScreenLog.Add(" Data: "+buf);
	}
}
