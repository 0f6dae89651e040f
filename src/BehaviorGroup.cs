/// <summary>
/// Five behavior groups numbered from zero, so Independent is the default value.
/// </summary>
public enum BehaviorGroup
{
	Independent,
	Attack,
	Melee,
	ConstantAttack,
	Spawner
}
