/*
 * Networked capture point status, held as a single float.
 */
using UnityEngine;



public class CapturePointStatusProperty : NetProperty
{
    public DataFloat mStatus = new DataFloat();

    public CapturePointStatusProperty() : base()
    {
        AddField(mStatus);
    }
}
