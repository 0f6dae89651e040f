/*
 * Defines a database bucket and the persistent player profile stored in it. The profile turns
 * match results into lifetime totals and trophy flags. UpdateGameResult adds win or loss, gold and
 * counter totals from an ArmyScoreProperty, then calls ComputeTrophy. ComputeTrophy runs a fixed
 * list of threshold checks over those totals and packs each 0 or 1 result into 16-bit words.
 * Trophy_PrimeCollector reaches the game data through PlayerDB, which PlayerDBSummary assigns when
 * it builds the entry.
 */
using UnityEngine;
using System.Collections.Generic;
//player profile
public class PlayProfileBucket : RiakBucket<PlayProfileEntry>{
	public PlayProfileBucket(){
		this.BucketName="PlayProfileBucket";
	}
}

/// <summary>
/// Each DB-typed field is one stored value, read and written through its Data member.
/// </summary>
[System.Serializable]
public class PlayProfileEntry:DBEntry,IKeyValue
{
	public DBString Name;
	public DBInt Money;
	public DBInt Exp;
	public DBByte Lvl;
	public DBInt Win;
	public DBInt Lose;
	public DBUShort Ticket;

	public DBInt WinNetHealth;
	public DBInt CardSpellU;
	public DBInt CardUnitU;
	public DBInt CardBuildU;
	public DBInt CapturePt;
	public DBInt FormKill;
	public DBInt FormLost;
	public DBInt CaptureCPt;
	public DBInt CapturePPt;
	public DBInt RangeKMelee;
	public DBInt MountKRange;
	public DBInt MeleeKillMount;
	public DBInt KillMagic;
	public DBInt MagicKillMagic;
	public DBInt Tutorial;

	/// <summary>
	/// The record key is the player name, which PlayerDBSummary assigns on creation.
	/// </summary>
	public override string VGetKey(){
		return this.Name.Data;
	}

	delegate int TrophyCompute();
	/// <summary>
	/// Built lazily on the first ComputeTrophy call; an entry's position in this list is its bit
	/// index in the packed result.
	/// </summary>
	List<TrophyCompute> trophyAlgos;
	/// <summary>
	/// ComputeTrophy clears and returns this same list, so a list returned earlier is overwritten
	/// by the next call.
	/// </summary>
	List<ushort> trophyResults=new List<ushort>();

	internal void UpdateGameResult (GameStatus gs,ArmyScoreProperty scoreP)
	{
		// The tutorial flag only ever goes to 1 here, never back to 0.
		if(scoreP.TheTrophyData.Tutorial>0){
			this.Tutorial.Data=1;
		}
		if(gs==GameStatus.Victory1){
			this.Win.Data++;
			// Keeps the best health margin among all wins, not the latest one.
			if(scoreP.TheTrophyData.DeltaHealth>this.WinNetHealth.Data){
				this.WinNetHealth.Data=scoreP.TheTrophyData.DeltaHealth;
			}
			// A gold reward and a win or loss count come only from the two listed statuses; any
			// other status adds neither.
			int goldReward=ClientResultSheet.CalculateGoldReward(true);
			this.Money.Data+=goldReward;
		}
		else if(gs==GameStatus.Defeat1){
			this.Lose.Data++;
			int goldReward=ClientResultSheet.CalculateGoldReward(false);
			this.Money.Data+=goldReward;
		}
		
		// These per-match tallies are added onto the lifetime totals before trophies are
		// evaluated.
		this.CardSpellU.Data+=scoreP.mCardUsed_Spell.Data;
		this.CardUnitU.Data+=scoreP.mCardUsed_Unit.Data;
		this.CardBuildU.Data+=scoreP.mCardUsed_Building.Data;
		this.CapturePt.Data+=scoreP.mCaptureScore.Data;
		this.FormKill.Data+=scoreP.mKillCount.Data;
		this.FormLost.Data+=scoreP.mDeathCount.Data;

		// The packed trophy words are handed back through the score object.
		scoreP.TheTrophyResult=ComputeTrophy();
	}

	public List<ushort> ComputeTrophy(){
		this.trophyResults.Clear();
		if(this.trophyAlgos==null){
			this.trophyAlgos=new List<TrophyCompute>();
			// Index 0 holds a slot, but the loop below starts at 1, so bit 0 of the first word is
			// always clear.
			this.trophyAlgos.Add(this.Trophy_All);
			
			this.trophyAlgos.Add(this.Trophy_Novice);
			this.trophyAlgos.Add(this.Trophy_Trashed);
			this.trophyAlgos.Add(this.Trophy_Owned);
			this.trophyAlgos.Add(this.Trophy_Victory);
			this.trophyAlgos.Add(this.Trophy_Veteran);
			this.trophyAlgos.Add(this.Trophy_Professional);
			this.trophyAlgos.Add(this.Trophy_Practice);
			this.trophyAlgos.Add(this.Trophy_Casual);
			this.trophyAlgos.Add(this.Trophy_Hardwork);
			this.trophyAlgos.Add(this.Trophy_Control);
			this.trophyAlgos.Add(this.Trophy_TerritorialRule);
			this.trophyAlgos.Add(this.Trophy_ContinentalRule);
			this.trophyAlgos.Add(this.Trophy_Assault);
			this.trophyAlgos.Add(this.Trophy_GuerrillaWarfare);
			this.trophyAlgos.Add(this.Trophy_CantCatchMe);
			this.trophyAlgos.Add(this.Trophy_RainingShell);
			this.trophyAlgos.Add(this.Trophy_SwordFall);
			this.trophyAlgos.Add(this.Trophy_LineBreaker);
			this.trophyAlgos.Add(this.Trophy_KnockDown);
			this.trophyAlgos.Add(this.Trophy_Trample);
			this.trophyAlgos.Add(this.Trophy_Overrun);
			this.trophyAlgos.Add(this.Trophy_Fighter);
			this.trophyAlgos.Add(this.Trophy_Gladiator);
			this.trophyAlgos.Add(this.Trophy_Warrior);
			this.trophyAlgos.Add(this.Trophy_AntiMagic);
			this.trophyAlgos.Add(this.Trophy_MagicHunter);
			this.trophyAlgos.Add(this.Trophy_MageSlayer);
			this.trophyAlgos.Add(this.Trophy_Artillery);
			this.trophyAlgos.Add(this.Trophy_Bombardment);
			this.trophyAlgos.Add(this.Trophy_MagicStorm);
			this.trophyAlgos.Add(this.Trophy_Mercenary);
			this.trophyAlgos.Add(this.Trophy_General);
			this.trophyAlgos.Add(this.Trophy_Hero);
			this.trophyAlgos.Add(this.Trophy_PrimeCollector);
			this.trophyAlgos.Add(this.Trophy_Player);
			this.trophyAlgos.Add(this.Trophy_CardFlow);
			this.trophyAlgos.Add(this.Trophy_HardEerned);
		}

		int totaLength=this.trophyAlgos.Count;
		// Four words give 64 bits; with 38 entries the indices reach 37, so only words 0 to 2
		// receive bits and word 3 stays zero.
		int totalArrayLength=4;
		for (int i = 0; i < totalArrayLength; i++) {
			this.trophyResults.Add(0);
		}
		
		// Example: i = 20 gives headIndex 1 and localIndex 4, so a result of 1 adds 16 to word 1.
		// Each index maps to a distinct bit and results are 0 or 1, so adding acts as setting that
		// bit.
		for (int i = 1; i < totaLength; i++) {
			int result=this.trophyAlgos[i]();
			int headIndex=i/16;
			int localIndex=i%16;
			this.trophyResults[headIndex]+=(ushort)(result<<localIndex);
		}

		return this.trophyResults;
	}

	#region trophy algorthim
	/// <summary>
	/// Always 0, and never called by the loop above.
	/// </summary>
	private int Trophy_All(){
		return 0;
	}
	private int Trophy_Novice(){
		if (this.Tutorial.Data>0){
			return 1;
		}
		return 0;
	}
	private int Trophy_Trashed(){
		// Thresholds use strict greater-than: a margin of exactly 50 does not qualify, and 51
		// does.
		if (this.WinNetHealth.Data>50){
			return 1;
		}
		return 0;
	}
	private int Trophy_Owned(){
		if (this.WinNetHealth.Data>75){
			return 1;
		}
		return 0;
	}
	private int Trophy_Victory(){
		if (this.Win.Data>10){
			return 1;
		}
		return 0;
	}
	private int Trophy_Veteran(){
		if (this.Win.Data>50){
			return 1;
		}
		return 0;
	}
	private int Trophy_Professional(){
		if (this.Win.Data>100){
			return 1;
		}
		return 0;
	}
	private int Trophy_Practice(){
		// Games played is wins plus losses; a status that increments neither is not counted.
		int total=this.Win.Data+this.Lose.Data;
		if (total>50){
			return 1;
		}
		return 0;
	}
	private int Trophy_Casual(){
		int total=this.Win.Data+this.Lose.Data;
		if (total>150){
			return 1;
		}
		return 0;
	}
	private int Trophy_Hardwork(){
		int total=this.Win.Data+this.Lose.Data;
		if (total>500){
			return 1;
		}
		return 0;
	}
	private int Trophy_Control(){
		if (this.CaptureCPt.Data>150){
			return 1;
		}
		return 0;
	}
	private int Trophy_TerritorialRule(){
		if (this.CaptureCPt.Data>500){
			return 1;
		}
		return 0;
	}
	private int Trophy_ContinentalRule(){
		if (this.CaptureCPt.Data>3000){
			return 1;
		}
		return 0;
	}
	private int Trophy_Assault(){
		if (this.CapturePPt.Data>150){
			return 1;
		}
		return 0;
	}
	private int Trophy_GuerrillaWarfare(){
		if (this.CapturePPt.Data>500){
			return 1;
		}
		return 0;
	}
	private int Trophy_CantCatchMe(){
		if (this.CapturePPt.Data>3000){
			return 1;
		}
		return 0;
	}
	private int Trophy_RainingShell(){
		if (this.RangeKMelee.Data>50){
			return 1;
		}
		return 0;
	}
	private int Trophy_SwordFall(){
		if (this.RangeKMelee.Data>250){
			return 1;
		}
		return 0;
	}
	private int Trophy_LineBreaker(){
		if (this.RangeKMelee.Data>500){
			return 1;
		}
		return 0;
	}
	private int Trophy_KnockDown(){
		if (this.MountKRange.Data>50){
			return 1;
		}
		return 0;
	}
	private int Trophy_Trample(){
		if (this.MountKRange.Data>250){
			return 1;
		}
		return 0;
	}
	private int Trophy_Overrun(){
		if (this.MountKRange.Data>500){
			return 1;
		}
		return 0;
	}
	private int Trophy_Fighter(){
		if (this.MeleeKillMount.Data>50){
			return 1;
		}
		return 0;
	}
	private int Trophy_Gladiator(){
		if (this.MeleeKillMount.Data>250){
			return 1;
		}
		return 0;
	}
	private int Trophy_Warrior(){
		if (this.MeleeKillMount.Data>500){
			return 1;
		}
		return 0;
	}
	private int Trophy_AntiMagic(){
		if (this.KillMagic.Data>50){
			return 1;
		}
		return 0;
	}
	private int Trophy_MagicHunter(){
		if (this.KillMagic.Data>250){
			return 1;
		}
		return 0;
	}
	private int Trophy_MageSlayer(){
		if (this.KillMagic.Data>500){
			return 1;
		}
		return 0;
	}
	private int Trophy_Artillery(){
		if (this.MagicKillMagic.Data>500){
			return 1;
		}
		return 0;
	}
	private int Trophy_Bombardment(){
		if (this.MagicKillMagic.Data>750){
			return 1;
		}
		return 0;
	}
	private int Trophy_MagicStorm(){
		if (this.MagicKillMagic.Data>1500){
			return 1;
		}
		return 0;
	}
	private int Trophy_Mercenary(){
		if (this.FormKill.Data>500){
			return 1;
		}
		return 0;
	}
	private int Trophy_General(){
		if (this.FormKill.Data>3000){
			return 1;
		}
		return 0;
	}
	private int Trophy_Hero(){
		if (this.FormKill.Data>10000){
			return 1;
		}
		return 0;
	}
	private int Trophy_PrimeCollector(){
		// Compares the number of card definitions with the number of entries in the inventory
		// count list. It goes through TheGameData, so PlayerDB must already be set.
		int cardLength=CardObjectManager.Singleton.Cards.Length;
		int totalCountCards=this.TheGameData.TheInventoryAgent.CardIDCountList.Count;
		if (cardLength== totalCountCards) {
			return 1;
		}
		return 0;
	}
	private int Trophy_Player(){
		// These three card-use tiers use greater-or-equal, so exactly 500 cards qualifies.
		int totalCards=this.CardBuildU.Data+this.CardUnitU.Data+this.CardSpellU.Data;
		if (totalCards>=500){
			return 1;
		}
		return 0;
	}
	private int Trophy_CardFlow(){
		int totalCards=this.CardBuildU.Data+this.CardUnitU.Data+this.CardSpellU.Data;
		if (totalCards>=3000){
			return 1;
		}
		return 0;
	}
	private int Trophy_HardEerned(){
		int totalCards=this.CardBuildU.Data+this.CardUnitU.Data+this.CardSpellU.Data;
		if (totalCards>=10000){
			return 1;
		}
		return 0;
	}
	#endregion
	/// <summary>
	/// Reads the game data entry held by the owning summary.
	/// </summary>
	public PlayGameDataEntry TheGameData{
		get{
			return PlayerDB._gameData;
		}
	}

	/// <summary>
	/// Back-reference that PlayerDBSummary assigns in its constructors.
	/// </summary>
	public PlayerDBSummary PlayerDB{
		get;
		set;
	}
}
