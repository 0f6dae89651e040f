/// <summary>
/// Networked capture point owner, stored as a single team byte.
/// </summary>
public class CapturePointOwnerProperty : NetProperty
{
    public DataByte mTeam = new DataByte();

    public CapturePointOwnerProperty() : base()
    {
        AddField(mTeam);
    }
}
