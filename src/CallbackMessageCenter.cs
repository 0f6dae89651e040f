/*
 * Maps menu feedback codes to fixed message strings and forwards them to the notification center
 * as error messages. The instance stores itself in Singleton at Awake and fills the table there,
 * so DisplayText works only after Awake. Codes without an entry show nothing.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[RequireComponent(typeof(UIPlayTweenAddOn))]
public class CallbackMessageCenter : MonoBehaviour
{
    [HideInInspector]
    public static CallbackMessageCenter Singleton;
    private Dictionary<MenuFeedbackEnum, string> messageDict = new Dictionary<MenuFeedbackEnum, string>();

    public UILabel LabelToUse;
    private UIPlayTween _tween;

    void Awake()
    {
        Singleton = this;
        LoadMsg();
        _tween = GetComponent<UIPlayTween>();
    }

    private void LoadMsg()
    {
        // Dictionary.Add throws on a repeated key, so each code may appear only once here.
        messageDict.Add(MenuFeedbackEnum.Insufficient_Gold, "Insufficient gold");
        messageDict.Add(MenuFeedbackEnum.Insufficient_Ticket, "Insufficient ticket");
        messageDict.Add(MenuFeedbackEnum.Insufficient_CraftingMaterials, "Insufficient crafting materials");
        messageDict.Add(MenuFeedbackEnum.Success_Craft, "Card Crafted");
    }

    public void DisplayText(MenuFeedbackEnum menuFeedback)
    {
        StopAllCoroutines();
        // Lookup is guarded, so an unmapped code is ignored silently rather than throwing.
        if (messageDict.ContainsKey(menuFeedback))
        {
            NotificationMessageCenter.Singleton.ShowMessage(NotificationType.Error, messageDict[menuFeedback]);
        }
    }

    IEnumerator ShowText(string message)
    {
        _tween.PlayForward();
        LabelToUse.text = message;
        yield return new WaitForSeconds(1.5f);
        _tween.PlayReverse();
    }
}
