// Stand-in for the PS4 SDK sample's SonyNpMain: network account checks for a user who is not signed in; trophies kept in memory.
using Sony.PS4.SonyNP;
using UnityEngine.PS4;

public class SonyNpMain
{
    public static bool TestNP;
    public static readonly SonyNpMain Singleton = new SonyNpMain();

    public bool checkPlusQueryEnd;
    bool m_Plus;

    public void AssignTrophy(int trophyId)
    {
        if (Service.trophies.Add(trophyId)) OnScreenLog.Add("Trophy " + trophyId + " unlocked");
    }

    public static void RequestAuthCode()
    {
        OnScreenLog.Add(Device.authCode == null ? "No auth code: not signed in" : "Auth code received");
    }

    public void StartPlusCheck()
    {
        m_Plus = Device.signedIn && Device.plus;
        checkPlusQueryEnd = true;
    }

    public bool IsPlusPass() { return m_Plus; }

    public void ShowJoinPlusUI() { OnScreenLog.Add("PlayStation Plus is needed"); }
}
