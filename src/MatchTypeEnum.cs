/// <summary>
/// Match sizes, from one-on-one to three-on-three.
/// </summary>
public enum MatchTypeEnum
{
	OneOnOne, 
	TwoOnTwo, 
	ThreeOnThree
}
