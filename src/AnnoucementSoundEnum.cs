/*
 * Announcement sound ids with explicit values, so their integers stay fixed if members are
 * reordered.
 */
using UnityEngine;

public enum AnnoucementSoundEnum {
    //Message Channel
    capturePointContested = 0,          //[0]
    /// <summary>
    /// The bracketed trailing comments repeat each member's explicit value, so they must be kept in
    /// step with it.
    /// </summary>
    capturePointCaptured = 1,           //[1]
    capturePointLost = 2,               //[2]
    troopUnderAttacked = 3,             //[3]
    battleEndInOneMinute = 4,           //[4]
    disconnected = 5,                   //[5]
    allyCaptureWitchHut = 6,            //[6]
    enemyCaptureWitchHut = 7,           //[7]
    battleIsStarting = 8,               //[8]
    battleBegins = 9,					//[9]
    victory = 10,                        //[10]
    lose = 11,                           //[11]
    insufficientGem  = 12,               //[12]
}
