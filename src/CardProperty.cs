/*
 * Network property classes that group typed data fields; each constructor registers its fields
 * with AddField in the listed order. CardInstanceProperty describes one card in hand with its
 * status, targeting, cast time and cost. It also keeps a resolved CardBase and an optional
 * lifespan override, neither registered as a field. The skill and area classes follow the same
 * pattern for skill ID, status, target, effect mask, team and timing fields.
 */
using System.Collections.Generic;
using UnityEngine;

public class CardArmyProperty : NetProperty
{
	public DataShort mAmryId = new DataShort();
	public CardArmyProperty() : base()
	{
		AddField(mAmryId);
	}
}

public class CardDefaultProperty : NetProperty
{
	public DataByte mDefaultByte = new DataByte();
	public CardDefaultProperty() : base()
	{
		AddField(mDefaultByte);
	}
}





public class CardInstanceProperty : NetProperty
{
	public DataByte mIndex = new DataByte();
	public DataUShort mCardId = new DataUShort();
	public DataByte mCardStatus = new DataByte();
	public DataByte mIsChampionCard = new DataByte();

	public DataUShort mTargetId = new DataUShort();
	public DataVector3 mTargetPosition = new DataVector3();
	public DataUShort mCastTime = new DataUShort();
	public DataByte mCardCost = new DataByte();
	
	public DataByte mTargeting = new DataByte();
	
	/// <summary>
	/// Null means no override; HasAlteredLifespan also treats zero or negative values as no
	/// override.
	/// </summary>
	public int? AlteredLifespan;
	
	public CardBase TheCardContent {get; set;}
	
	public CardInstanceProperty() : base()
	{
		AddField(mIndex);

		AddField(mCardId);
		AddField(mCardStatus);
		AddField(mIsChampionCard);
		
		AddField(mTargetId);
		AddField(mTargetPosition);
		AddField(mCastTime);
		AddField(mCardCost);
		AddField(mTargeting);
	}
	
	/// <summary>
	/// Any nonzero byte counts as a champion card, not only 1.
	/// </summary>
	public bool IsChampionCard()
	{
		return mIsChampionCard.Data != 0;
	}
	
	public bool HasAlteredLifespan()
	{
		return AlteredLifespan != null && AlteredLifespan.Value > 0;
	}
}

public class SkillInstanceProperty : NetProperty
{
	public DataUShort mSkillId = new DataUShort();
	public DataByte mSkillStatus = new DataByte();
	public DataUShort mTargetId = new DataUShort();
	public DataVector3 mTargetPosition = new DataVector3();
	/// <summary>
	/// Plain property that is not passed to AddField, unlike the skill fields above.
	/// </summary>
	public float CoolTime {get; set;}
	
	public SkillInstanceProperty() : base()
	{
		AddField(mSkillId);
		AddField(mSkillStatus);
		AddField(mTargetId);
		AddField(mTargetPosition);
		
	}
}

public class SkilledProperty : NetProperty
{
	public DataUShort mSkillId = new DataUShort();
	public DataByte mEffectMask = new DataByte();
	/// <summary>
	/// Not registered with AddField; holds GameObjects gathered alongside the networked skill ID
	/// and mask.
	/// </summary>
	public List<GameObject> ClientEffectObject = new List<GameObject>();
	public SkilledProperty () : base()
	{
		AddField(mSkillId);
		AddField(mEffectMask);
	}
}

public class AreaEntityProperty : NetProperty
{
	public DataUShort mSkillId = new DataUShort();
	public DataByte mEffectMask = new DataByte();
	public DataByte mStatus = new DataByte();
	public DataByte mTeam = new DataByte();
	public DataFloat mRevealDistance = new DataFloat();
	
	public DataUShort mSetupTime = new DataUShort();
	public DataUShort mLifespan = new DataUShort();
	public AreaEntityProperty () : base()
	{
		AddField(mSkillId);
		AddField(mEffectMask);
		AddField(mStatus);
		AddField(mTeam);
		AddField(mRevealDistance);
		AddField(mSetupTime);
		AddField(mLifespan);
	}
}
