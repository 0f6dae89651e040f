/*
 * Holds one player's two database records on the server: game data covering cards, deck and
 * inventory, and a profile covering money, tickets and stats. It changes them, saves them through
 * TheDB and mirrors them to the player's lobby peer as command RPCs. Most mutators change the
 * in-memory entry first. They then save with a callback that, on success, builds an InventoryCmd
 * or ProfileCmd from current data and sends it. GetPlayerDBCallBack handles the initial load: it
 * fills defaults for a missing profile and pushes the full state plus an account-verified command.
 * Trophy words are cached so the lobby hears about them only when they change.
 */
using UnityEngine;
using System.Collections.Generic;
using uLobby;
using uLink;
using uGameDB;

public class PlayerDBSummary{
	public string LoginName;

	public PlayGameDataEntry _gameData;
	public PlayProfileEntry _profileData;

	/// <summary>
	/// Holds the last trophy words seen, for change detection in TriggerTrophy.
	/// </summary>
	TrophyResultCmd lobbyTrophyCmd=new TrophyResultCmd();
	public uLobby.LobbyPeer TheLobbyPeer;

	/// <summary>
	/// Both entries are keyed by the login name and linked back to this summary.
	/// </summary>
	public PlayerDBSummary(string name,uLobby.LobbyPeer lp){
		LoginName=name;
		this.TheLobbyPeer=lp;

		this._gameData=new PlayGameDataEntry();
		this._gameData.Name.Data=name;
		this._gameData.PlayerDB=this;

		this._profileData=new PlayProfileEntry();
		this._profileData.Name.Data=name;
		this._profileData.PlayerDB=this;
		Debug.LogError("option 1");
	}

	/// <summary>
	/// For test scene only 
	/// </summary>
	public PlayerDBSummary(){
		this._gameData=new PlayGameDataEntry();
		this._gameData.Name.Data="default";
		
		this._profileData=new PlayProfileEntry();
		this._profileData.Name.Data="default";
		this._profileData.PlayerDB=this;
		ConfigDefaultCard(0);
		Debug.LogError("option 2");
	}

	/// <summary>
	/// Uses the lobby's database when a lobby singleton exists, otherwise the game server's.
	/// </summary>
	public static RiakDataBaseComponent TheDB{
		get{
			if(BasicLobby.Singleton!=null)
				return BasicLobby.Singleton.TheDataBase;
			return GallantServerLogic.TheDataBase;
		}
	}

	internal void ExtractAccountSetting (DBGetCallBack cb)
	{
		TheDB.ExtractAccountSetting(this,cb);
	}

	#region card modification in lobby
	internal void OnUpdateCardsInLobby (CardsCmd cc)
	{
		this._gameData.OnUpdateCardsInLobby(cc);
		// On failure this only logs; nothing is resent to the client.
		TheDB.SaveIntoDBGameData(
			this,
			(uGameDB.Request saveRequest)=>{
			if(saveRequest.isSuccessful==false){
				Debug.LogError("Update Card Succeed?"+saveRequest.isSuccessful);
			}
		});
	}
	/// <summary>
	/// Shared save callback: on success, sends the whole current inventory to the peer.
	/// </summary>
	private void LobbyUpdateClientInventory(uGameDB.Request saveRequest){
		if(saveRequest.isSuccessful){
			Debug.LogError("Db save succeed. Now update client side");
			InventoryCmd ic=new InventoryCmd();
			this._gameData.SynDataToInventoryCmd(ic);
			ic.SendLobbyRPC(TheLobbyPeer);
		}
		else{
			Debug.LogError("Database save fail? why??");
		}
	}
	internal void AddCardToInventoryInLobby (byte cardid)
	{
		this._gameData.AddCardToInventory(cardid,1);
		TheDB.SaveIntoDBGameData(this,LobbyUpdateClientInventory);
	}

	internal void SynDataToProfileCmd (ProfileCmd pc)
	{
		if(_profileData==null){
			Debug.LogError("profile data = null");
		}
		// These checks only log and do not return, so a null pc or field still fails at the first
		// dereference below.
		if(_profileData.Money==null){
			Debug.LogError("profile data.Money = null");
		}
		if(_profileData.Ticket==null){
			Debug.LogError("profile data.Ticket = null");
		}
		
		if(pc==null){
			Debug.LogError("pc = null");
		}
		if(pc.Money==null){
			Debug.LogError("pc.Money = null");
		}

		pc.ClientID.Data=this._profileData.Name.Data;
		pc.Money.Data=this._profileData.Money.Data;
		// Ticket, Win and Lose are narrowed to short, so in the default unchecked context a value
		// above 32767 wraps negative.
		pc.Ticket.Data=(short)this._profileData.Ticket.Data;

		pc.Exp.Data=this._profileData.Exp.Data;
		pc.Lvl.Data=this._profileData.Lvl.Data;
		
		pc.Win.Data=(short)this._profileData.Win.Data;
		pc.Lose.Data=(short)this._profileData.Lose.Data;

		pc.TotalSpellCardUsed.Data=this._profileData.CardSpellU.Data;
		pc.TotalUnitCardUsed.Data=this._profileData.CardUnitU.Data;
		pc.TotalBuildingCardUsed.Data=this._profileData.CardBuildU.Data;

		pc.TotalCapturePt.Data=this._profileData.CapturePt.Data;
		pc.TotalFormKill.Data=this._profileData.FormKill.Data;
		pc.TotalFormLost.Data=this._profileData.FormLost.Data;
	}

	#endregion

	#region card crafting related

	internal void OnUpdateInventoryCmd (InventoryCmd cc)
	{
		this._gameData.OnUpdateInventoryCmd(cc);
		TheDB.SaveIntoDBGameData(this,LobbyUpdateClientInventory);
	}

	private void LobbyUpdateClientProfile(Request saveRequest){
		if(saveRequest.isSuccessful){
			ProfileCmd pc=new ProfileCmd();
			this.SynDataToProfileCmd(pc);
			pc.SendLobbyRPC(TheLobbyPeer);
		}
		else{
			Debug.LogError("Profile database save fail for "+LoginName);
		}
	}
	/// <summary>
	/// The in-memory amount changes before the save; on success the client gets a fresh ProfileCmd.
	/// </summary>
	internal void DeductMoney (int p){
		DBInt tempMoney=this._profileData.Money;
		tempMoney.Data-=p;
		TheDB.SaveIntoDBProfile(this,LobbyUpdateClientProfile);
	}
	internal void DeductTicket (ushort p){
		DBUShort tempTicket=this._profileData.Ticket;
		tempTicket.Data-=p;
		TheDB.SaveIntoDBProfile(this,LobbyUpdateClientProfile);
	}
	internal void AddMoney (int p)
	{
		DBInt tempMoney=this._profileData.Money;
		tempMoney.Data+=p;
		TheDB.SaveIntoDBProfile(this,LobbyUpdateClientProfile);
	}
	internal void AddTicket (ushort p)
	{
		DBUShort tempTicket=this._profileData.Ticket;
		tempTicket.Data+=p;
		TheDB.SaveIntoDBProfile(this,LobbyUpdateClientProfile);
	}

	/// <summary>
	/// Each recipe ingredient is removed Number times, then one crafted card is added. For example,
	/// a recipe needing 3 of card 5 removes three copies of card 5.
	/// </summary>
	public void CraftCard(CraftCardCmd cmd){
		CardCarftElement[] cces=CardObjectManager.Singleton.GetRequiredCraftingMaterials(cmd.mCardId.Data);
		for (int i = 0; i < cces.Length; i++) {
			int reqCardId=cces[i].TheRecipeCardBase.CardId;
			for(int k=0;k<cces[i].Number;k++){
				this._gameData.RemoveCardFromInventory(reqCardId);
			}
		}
		this._gameData.AddCardToInventory(cmd.mCardId.Data,1);
		TheDB.SaveIntoDBGameData(this,LobbyUpdateClientInventory);
	}

	#endregion

	public void SaveFinalGameResult(GameStatus gs, ArmyScoreProperty armyScoreProperty,DBSaveCallBack cb)
	{
		// Stats and trophy words are updated in memory before the profile save; the caller's
		// callback receives the outcome.
		this._profileData.UpdateGameResult(gs,armyScoreProperty);
		TheDB.SaveIntoDBProfile(this,cb);
	}

	#region db callback
	public void GetPlayerDBCallBack(uGameDB.Request profileGet, uGameDB.Request cardGet){
		// A failed profile load is treated as a first registration: 500 money and 12 tickets are
		// set in memory, but this method does not save them.
		if(profileGet.isSuccessful==false){
			Debug.LogError("profile never set before");
			Debug.LogError("Config Default player here. First time register");
			//config default gold and ticket!
			this._profileData.Money.Data=500;
			this._profileData.Ticket.Data=12;
		}
		if(cardGet.isSuccessful==false){
			Debug.LogError("card never set before");
			// The lobby is synced in both branches; with no lobby peer, a missing card record gets
			// ConfigDefaultCard(0).
			SynDataToLobby();
			if(this.TheLobbyPeer==null){
				this.ConfigDefaultCard(0);
			}
		}
		else{
			SynDataToLobby();
		}
	}
	/// <summary>
	/// Ignores the card request and reuses the profile-sending path.
	/// </summary>
	public void GetProfileCallBack(uGameDB.Request profileGet, uGameDB.Request cardGet){
		LobbyUpdateClientProfile(profileGet);
	}
	#endregion

	/// <summary>
	/// Does nothing without a peer. The order is cards, inventory, profile, then account
	/// verification, then trophies.
	/// </summary>
	private void SynDataToLobby(){
		if(this.TheLobbyPeer!=null){
			CardsCmd cc=new CardsCmd();
			this._gameData.SynDataToCardsCmd(cc);
			cc.SendLobbyRPC(TheLobbyPeer);
			
			InventoryCmd ic=new InventoryCmd();
			this._gameData.SynDataToInventoryCmd(ic);
			ic.SendLobbyRPC(TheLobbyPeer);
			
			ProfileCmd pc=new ProfileCmd();
			this.SynDataToProfileCmd(pc);
			pc.SendLobbyRPC(TheLobbyPeer);

			LobbyAccVerifyCmd lavc=new LobbyAccVerifyCmd();
			lavc.mPass.Data=true;
			lavc.SendLobbyRPC(TheLobbyPeer);

			TriggerTrophy();
		}
	}
	
	/// <summary>
	/// Choices 1 and 2 copy a starter deck of TotalDeckSize cards; 3 adds card 2 once and card 35
	/// forty times; any other value leaves the deck unchanged.
	/// </summary>
	public void ConfigDefaultCard(byte choice){
		ushort[] selectedDeck=null;
		switch(choice){
		case 1:
			selectedDeck=GameUtil.starterDeck1;
			break;
		case 2:
			selectedDeck=GameUtil.starterDeck2;
			break;
		}
		if(selectedDeck!= null){
			for(int i=0;i<GameUtil.TotalDeckSize;i++){
				this._gameData.AddCardToDeck(selectedDeck[i],1);
			}
		} 
		else if(choice==3){
			this._gameData.AddCardToDeck(2,1);
			this._gameData.AddCardToDeck(35,40);
		}
	}

	private void CloneDefaultCardToInventory(){
		// The inventory is replaced by the deck contents; for example, card 35 with count 40 in
		// the deck becomes card 35 with count 40 in the inventory.
		this._gameData.TheInventoryAgent.CardIDCountList.Clear();
		List<CardIDCount> cardInDeck=this._gameData.TheDeckAgent.CardIDCountList;
		for (int i = 0; i < cardInDeck.Count; i++) {
			CardIDCount ctn=cardInDeck[i];
			this._gameData.AddCardToInventory(ctn.cardId,ctn.count);
		}
	}

	#region other lobby player request
	internal void OnUpdateDefaultCardCmd (CardDefaultChoiceCmd choiceCmd)
	{
		// Choice 7 adds ten copies of every card id from 1 to the definition count, and only in
		// debug builds; otherwise it returns without saving.
		if(choiceCmd.mChoice.Data==7){
			if(!Debug.isDebugBuild) return;
			int totalCardLength=CardObjectManager.Singleton.Cards.Length;
			if(totalCardLength>0){
				for (int i = 0; i < totalCardLength; i++) {
					this._gameData.AddCardToInventory((byte)(i+1),10);
				}
			}
			TheDB.SaveIntoDBGameData(this,saveRequest=>{
				if(saveRequest.isSuccessful){
					Debug.LogError("OnUpdateDefaultCardCmd");
					CardsCmd cc=new CardsCmd();
					this._gameData.SynDataToCardsCmd(cc);
					cc.SendLobbyRPC(TheLobbyPeer);
					
					InventoryCmd ic=new InventoryCmd();
					this._gameData.SynDataToInventoryCmd(ic);
					ic.SendLobbyRPC(TheLobbyPeer);
				}
			});
		}
		else {
			// Any other choice builds the deck, then replaces the inventory with a copy of it
			// before saving.
			this.ConfigDefaultCard(choiceCmd.mChoice.Data);
			this.CloneDefaultCardToInventory();
			Debug.LogError("OnUpdateDefaultCardCmd start");
			TheDB.SaveIntoDBGameData(this,saveRequest=>{
				if(saveRequest.isSuccessful){
					Debug.LogError("OnUpdateDefaultCardCmd");
					CardsCmd cc=new CardsCmd();
					this._gameData.SynDataToCardsCmd(cc);
					cc.SendLobbyRPC(TheLobbyPeer);
					
					InventoryCmd ic=new InventoryCmd();
					this._gameData.SynDataToInventoryCmd(ic);
					ic.SendLobbyRPC(TheLobbyPeer);
				}
			});
			Debug.LogError("OnUpdateDefaultCardCmd end");
		}
	}

	

	/// <summary>
	/// ComputeTrophy always returns four words, so all four comparisons run. The cache is
	/// overwritten either way, and the RPC goes out only on a change and only when a peer exists.
	/// </summary>
	internal void TriggerTrophy(){
		if (this._profileData==null) return ;
		List<ushort> trophy = this._profileData.ComputeTrophy ();
		bool isChange = false;
		if(trophy.Count>=1){
			if(this.lobbyTrophyCmd.mTrophy1.Data!=trophy[0]){
				isChange=true;
			}
			this.lobbyTrophyCmd.mTrophy1.Data=trophy[0];
		}
		if(trophy.Count>=2){
			if(this.lobbyTrophyCmd.mTrophy2.Data!=trophy[1]){
				isChange=true;
			}
			this.lobbyTrophyCmd.mTrophy2.Data=trophy[1];
		}
		if(trophy.Count>=3){
			if(this.lobbyTrophyCmd.mTrophy3.Data!=trophy[2]){
				isChange=true;
			}
			this.lobbyTrophyCmd.mTrophy3.Data=trophy[2];
		}
		if(trophy.Count>=4){
			if(this.lobbyTrophyCmd.mTrophy4.Data!=trophy[3]){
				isChange=true;
			}
			this.lobbyTrophyCmd.mTrophy4.Data=trophy[3];
		}
		if (isChange && this.TheLobbyPeer != null) {
			this.lobbyTrophyCmd.SendLobbyRPC(this.TheLobbyPeer);
		}
	}

	#endregion

	internal void OnTutorialWatch ()
	{
		// The tutorial flag is saved without a callback, then trophies are recomputed so the
		// novice bit can reach the lobby.
		this._profileData.Tutorial.Data=1;
		TheDB.SaveIntoDBProfile(this,null);
		TriggerTrophy();
	}
}
