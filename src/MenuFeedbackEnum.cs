/*
 * Menu result messages for missing gold, tickets or crafting materials, or a successful craft.
 */
using UnityEngine;

public enum MenuFeedbackEnum
{
	None,
	Insufficient_Gold,
	Insufficient_Ticket,
	Insufficient_CraftingMaterials,
	Success_Craft
}
