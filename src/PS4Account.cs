/// <summary>
/// The PSN sign-in of this console, held by GameUtil.ThePS4Account. Where no PSN sign-in runs (a
/// PC) it stays unverified with no profile, and the lobby login uses the typed account instead.
/// </summary>
public class PS4Account
{
    public bool PSNVerified = false;
    public int TheIssuerId;
    public string TheAuthCode = string.Empty;
    public string TheProfileId = string.Empty;
}
