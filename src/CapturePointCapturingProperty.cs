using UnityEngine;



/// <summary>
/// The count is a short.
/// </summary>
public class CapturePointCapturingProperty : NetProperty
{
    public DataShort mFormationCount = new DataShort(); // the amount of army that is capturing

    public CapturePointCapturingProperty() : base()
    {
        AddField(mFormationCount);
    }
}
