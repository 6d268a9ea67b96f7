/*
 * Drives the pre-game setup screen, where the player toggles skills. Every frame it totals the
 * chosen skills' cost and shows the money that would remain. StartGame closes the curtain toward
 * the game scene, hands a copy of the chosen skills to HLGame, deducts their cost and saves.
 */
using UnityEngine;
using System.Collections.Generic;

public class HLGameSet : MonoBehaviour 
{
	[System.Serializable]
	public class SkillSet
	{
		public string skill;

		public int cost;
	}

	/// <summary>
	/// Ids added here must match a skill entry, because cost lookups index skillDictionary
	/// directly.
	/// </summary>
	HashSet<string> usedSkills = new HashSet<string>();

	Dictionary<string, SkillSet> skillDictionary = new Dictionary<string, SkillSet>();
	
	public SkillSet[] skills;

	public HLDynamicFigure moneyLabel;
	public HLDynamicFigure costLabel;


	public void StartGame()
	{
		HLAdvertiseManager.HideAd();
		HLCurtain.Close("Scene");
		// Passing a copy means later toggles on this screen leave the game's set unchanged.
		HLGame.skills = new HashSet<string>(usedSkills);

		int totalCost = 0;

		foreach(string skill in usedSkills)
		{
			totalCost += skillDictionary[skill].cost;
		}

		PlayerData.Instance.Money -= totalCost;
		PlayerData.Save();

		HLSoundManager.Instance.StandByNextSong();
	}

	public void SetMode(string mode)
	{
		// mode must be an exact GameType name such as "Rush", or Enum.Parse throws.
		HLModeManager.Type = (HLModeManager.GameType)System.Enum.Parse(typeof(HLModeManager.GameType), mode);
	}

	void Start()
	{
		HLAdvertiseManager.Initialize();
		HLAdvertiseManager.ShowAd();
		foreach(SkillSet skillSet in skills)
		{
			// A later entry with the same skill name replaces an earlier one.
			skillDictionary[skillSet.skill] = skillSet;
		}
	}

	public void UseSkill(string id, bool use)
	{
		if(use && !usedSkills.Contains(id))
		{
			usedSkills.Add(id);
		}
		else
		if(!use && usedSkills.Contains(id))
		{
			usedSkills.Remove(id);
		}
	}

	void Update()
	{
		int cost = 0;
		foreach(string skill in usedSkills)
		{
			cost += skillDictionary[skill].cost;
		}
		costLabel.targetNumber = Mathf.Ceil(cost);

		int money = PlayerData.Instance.Money - cost;

		moneyLabel.targetNumber = money;
	}
}
