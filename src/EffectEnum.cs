public enum EffectEnum
{
	AttackA = 1, // 0 is no effect: MemberVisualEffectManager skips an effect equal to its current one
	AttackB,
	AttackC,
	BattleStatic,
	Death,
	Idle,
	KnockDownA,
	KnockDownB,
	KnockDownC,
	Run,
	Static,
	Stun,
	AtkA = AttackA,
	AtkB = AttackB,
	AtkC = AttackC,
	BattleS = BattleStatic,
	KnockBackA = KnockDownA,
	KnockBackB = KnockDownB,
	KnockBackC = KnockDownC
}
