/// <summary>
/// GR_JAPAN shares JP_HK's value; GameUtil.CurrentRegion starts as US.
/// </summary>
public enum GameRegion
{
	US,
	JP_HK,
	GR_JAPAN = JP_HK
}
