using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Sits on the Common/Skills/SkillRegister prefab, which holds every unit skill as a child. The
/// registered skill at index i gets skill id i + 1. A card's skill gets CardSkillIDBase plus the
/// card id, so both sides find it from the id alone. Reading Singleton before any register has
/// woken creates one from the prefab.
/// </summary>
public class SkillManager : MonoBehaviour
{
	public const string RegisterPath = "Common/Skills/SkillRegister";
	public const int CardSkillIDBase = 1000;

	public GameObject[] Skills;
	public FormationSkill[] FormationSkills;

	private static SkillManager _singleton;
	public static SkillManager Singleton
	{
		get
		{
			if (_singleton == null)
			{
				GameUtil.CreateGameObjectByPrefabPath(RegisterPath);
			}
			return _singleton;
		}
	}

	private Dictionary<int, GameObject> _idToSkill = new Dictionary<int, GameObject>();
	private Dictionary<int, FormationSkill> _actorToSkill = new Dictionary<int, FormationSkill>();

	void Awake()
	{
		if (_singleton != null && _singleton != this)
		{
			Debug.LogError("SkillManager: a second register is ignored");
			gameObject.SetActive(false);
			return;
		}
		_singleton = this;

		if (Skills != null)
		{
			for (int i = 0; i < Skills.Length; i++)
			{
				RegisterSkill(Skills[i], i + 1);
			}
		}

		if (FormationSkills != null)
		{
			for (int i = 0; i < FormationSkills.Length; i++)
			{
				FormationSkill fs = FormationSkills[i];
				// The first entry for an actor wins.
				if (!_actorToSkill.ContainsKey((int)fs.TheActorType))
				{
					_actorToSkill.Add((int)fs.TheActorType, fs);
				}
			}
		}
	}

	void OnDestroy()
	{
		if (_singleton == this)
		{
			_singleton = null;
		}
	}

	/// <summary>
	/// Gives the skill its id and numbers its effects, so buffs and visuals can be traced back to
	/// it by id and mask.
	/// </summary>
	private void RegisterSkill(GameObject skill, int skillId)
	{
		if (skill == null)
		{
			return;
		}
		SkillConfiguration sc = skill.GetComponent(typeof(SkillConfiguration)) as SkillConfiguration;
		if (sc == null)
		{
			Debug.LogError("SkillManager: " + skill.name + " has no SkillConfiguration");
			return;
		}
		sc.SkillID = skillId;
		sc.AssignSkillIDMaskToEffect();
		_idToSkill[skillId] = skill;
	}

	/// <summary>
	/// Null for id 0 and for unknown ids. A card skill not yet configured on this side (the
	/// client never uses cards itself) is configured here from its card.
	/// </summary>
	public GameObject GetSkillGameObject(ushort skillId)
	{
		GameObject skill;
		if (_idToSkill.TryGetValue(skillId, out skill))
		{
			return skill;
		}

		int cardId = skillId - CardSkillIDBase;
		CardObjectManager cards = CardObjectManager.Singleton;
		if (cardId >= 1 && cards != null && cards.Cards != null && cardId <= cards.Cards.Length)
		{
			CardBase cb = cards.GetCardContent((ushort)cardId);
			ConfigCardSkillID(cb, (ushort)cardId);
			return cb.CardSkill;
		}
		return null;
	}

	public GameObject GetActiveSkillGameObject(ActorEnum actor)
	{
		FormationSkill fs = GetFormationSkill(actor);
		return fs == null ? null : fs.ActiveSkill;
	}

	public FormationSkill GetFormationSkill(ActorEnum actor)
	{
		FormationSkill fs;
		_actorToSkill.TryGetValue((int)actor, out fs);
		return fs;
	}

	/// <summary>
	/// Registers the card's skill under its card-based id once; later calls find it cached.
	/// </summary>
	public void ConfigCardSkillID(CardBase cb, ushort cardId)
	{
		if (cb == null || cb.CardSkill == null)
		{
			return;
		}
		int skillId = CardSkillIDBase + cardId;
		GameObject known;
		if (_idToSkill.TryGetValue(skillId, out known) && known == cb.CardSkill)
		{
			return;
		}
		RegisterSkill(cb.CardSkill, skillId);
	}
}
