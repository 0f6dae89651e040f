/*
 * Reasons a card, skill, capture or move request is refused.
 */
using UnityEngine;

public enum ReturnCodeEnum
{
    Card_Mulligan_CoolingDown    ,
    Card_Cost_Insufficient    ,
    Formation_Skill_CoolingDown    ,
    Formation_Skill_NoAvailableTarget    ,
    /// <summary>
    /// Members are implicitly numbered, so their order fixes the codes from 0 to 5.
    /// </summary>
    CapturePoint_NeverCapture    ,
    Formation_CannotMove_TaskAbort,
    UnableToCast = Formation_Skill_CoolingDown, Selector_NothingOnScreen = Formation_Skill_NoAvailableTarget,
}
