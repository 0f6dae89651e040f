// Stand-in for the PS4 SDK's common dialogs (Sony.PS4.Dialog, Sony.PS4.Commondialog): the system error dialog goes to the log.
namespace Sony.PS4.Dialog
{
    public static class Common
    {
        public static void ShowErrorMessage(uint errorCode) { Commondialog.ErrorDialog.Show(errorCode); }
    }
}

namespace Sony.PS4.Commondialog
{
    internal static class ErrorDialog
    {
        public static void Show(uint errorCode) { UnityEngine.Debug.LogError("PS4 error dialog: 0x" + errorCode.ToString("X8")); }
    }
}
