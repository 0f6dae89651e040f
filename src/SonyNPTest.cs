/*
 * Sets the static SonyNpMain.TestNP flag to true once on Start, a change every reader of that
 * shared flag then sees; Update does nothing.
 */
using UnityEngine;

using Application = UnityEngine.Application;
using PS4 = UnityEngine.PS4;
using CommonDialog = Sony.PS4.Commondialog;
using NP = Sony.PS4.SonyNP;

/// <summary>
/// Test Code for SonyNP
/// </summary>
public class SonyNPTest : MonoBehaviour
{
    #region i/f
    void Start()
    {
        SonyNpMain.TestNP = true;
    }

    void Update()
    { }
    #endregion // i/f
}
