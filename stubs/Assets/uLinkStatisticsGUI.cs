// Stand-in for uLink's utility script uLinkStatisticsGUI: only its flag that shows or hides the statistics window.
public class uLinkStatisticsGUI : UnityEngine.MonoBehaviour
{
    public static bool DisplayUI;
}
