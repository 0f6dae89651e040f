/*
 * Networked property holding a single stealth on/off flag.
 */
using UnityEngine;

public class StealthProperty : NetProperty
{
    public DataBool mIsStealth = new DataBool();

    public StealthProperty() : base()
    {
        AddField(mIsStealth);
    }
}
