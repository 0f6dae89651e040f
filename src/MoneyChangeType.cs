public enum MoneyChangeType
{
	NotEnough = 1, // sent as MenuFeedbackEnum: Insufficient_Gold, Insufficient_CraftingMaterials, Success_Craft
	NotEnoughMaterial = 3,
	Craft = 4
}
