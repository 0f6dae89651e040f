public enum ActorEnum
{
	Null = 0,
	NULL = Null,
	Actor_Invalid = Null,
	Undefined = Null,
	Unknown_Default = Null,
	Peasant,
	Unit_Infantry_Archer,
	MainCrystal,
	Tower,
	Moon,
	D_Ent = 36, // FormationDataMB loads actors up to D_Ent and counts 2..36 as its units
	Max,
	Side
}
