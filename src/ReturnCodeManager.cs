/*
 * Maps server return codes to player-facing messages and sends them to MessageCenter, through one
 * instance that fills its table when first created.
 */
using UnityEngine;
using System.Collections.Generic;

public class ReturnCodeManager  {

    private static readonly ReturnCodeManager _instance = new ReturnCodeManager();
    public static ReturnCodeManager Singleton
    {
        get { return _instance; }
    } 

    Dictionary<ReturnCodeEnum, string> messageDict = new Dictionary<ReturnCodeEnum, string>();

    private ReturnCodeManager()
    {
        LoadMsg();
    }

    private void LoadMsg()
    {
        messageDict.Add(ReturnCodeEnum.Card_Mulligan_CoolingDown, "Mulligan cooling down");
        messageDict.Add(ReturnCodeEnum.Card_Cost_Insufficient, "Insufficient casting gems");
        messageDict.Add(ReturnCodeEnum.Formation_Skill_CoolingDown, "Formation skill on cool down");
        messageDict.Add(ReturnCodeEnum.Formation_Skill_NoAvailableTarget, "No valid target in view");
        messageDict.Add(ReturnCodeEnum.CapturePoint_NeverCapture, "Never Capture Any Capture-Point");
        messageDict.Add(ReturnCodeEnum.Formation_CannotMove_TaskAbort, "Unit cannot move, command aborted");
    }
    /// <summary>
    /// The raw code is cast to the enum; only codes added in LoadMsg can be looked up, and any
    /// other throws KeyNotFoundException.
    /// </summary>
    string GetMsg(ReturnCodeCmd rcc)
    {
        ReturnCodeEnum code = (ReturnCodeEnum)rcc.mCode.Data;
        return messageDict[code];
    }

    public void LogReturnCode(ReturnCodeCmd rcc)
    {
        string msg = GetMsg(rcc);
        MessageCenter.Singleton.LogMsgFromServer(msg);
    }

    /// <summary>
    /// Same lookup for a code raised locally rather than received in a command.
    /// </summary>
    public void LogReturnCode(ReturnCodeEnum rce)
    {
        MessageCenter.Singleton.LogMsgFromServer(messageDict[rce]);
    }

}
