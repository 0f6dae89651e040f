/*
 * Maps combat feedback codes to short on-screen text. A single eagerly created instance fills a
 * dictionary in its private constructor, and GetMsg looks up the code carried by a feedback
 * property. Callers reach it only through Singleton.
 */
using System.Collections.Generic;

public class FormationCombatFeedback
{
	private static readonly FormationCombatFeedback _instance = new FormationCombatFeedback();
	public static FormationCombatFeedback Singleton
	{
		get{ return _instance;}
	}
	
	// Codes beyond FormationFeedbackEnum; nothing raises them, so they have no message.
	public enum Code { ARMOR_BROKEN = 256 }

	/// <summary>
	/// LoadMsg fills this once. Dictionary.Add throws on a repeated key, so each enum value may be
	/// added only once.
	/// </summary>
	private Dictionary<FormationFeedbackEnum, string> messageDict = new Dictionary<FormationFeedbackEnum, string>();
	private FormationCombatFeedback()
	{
		LoadMsg();
	}
	
	private void LoadMsg()
	{
		messageDict.Add(FormationFeedbackEnum.Invulnerable, "Invulnerable");
		messageDict.Add(FormationFeedbackEnum.Spell_Immune,"Immune");
		messageDict.Add(FormationFeedbackEnum.Damage_Resist,"Resist");
		messageDict.Add(FormationFeedbackEnum.FlankCharge,"Flanked: -25 Morale");
		messageDict.Add(FormationFeedbackEnum.RearCharge,"Rear!");
		messageDict.Add(FormationFeedbackEnum.Heal_Negate,"Healing Negated");
		messageDict.Add(FormationFeedbackEnum.Convert,"Convert!");
		messageDict.Add(FormationFeedbackEnum.Dodge,"Miss");
		messageDict.Add(FormationFeedbackEnum.Charge_Bonus,"Charge Bonus!");
		messageDict.Add(FormationFeedbackEnum.Friendly_Reinforcement,"Reinforcements: +10 Morale");
		messageDict.Add(FormationFeedbackEnum.Friendly_Destroyed,"Friendly Destroyed: -10 Morale");
		messageDict.Add(FormationFeedbackEnum.Hostile_Destroyed,"Hostile Destroyed: +5 Morale");
		messageDict.Add(FormationFeedbackEnum.MeleeFinisher,"Melee Finisher: +15 Morale");
		messageDict.Add(FormationFeedbackEnum.Ambush,"Ambush: -10 Morale");
		messageDict.Add(FormationFeedbackEnum.Damage_Absorb,"Absorbed");
	}
	
	public string GetMsg(FormationFeedbackProperty ffp)
	{
		// The numeric code is cast straight to the enum, so any integer is accepted. Values with
		// no entry yield null, and callers must handle a null message.
		FormationFeedbackEnum key = (FormationFeedbackEnum)ffp.mCode.Data;
		
		if(messageDict.ContainsKey(key))
			return messageDict[key];
		else
			return null;
	}
}
