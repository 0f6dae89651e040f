/// <summary>
/// Kinds of network editor object: base, building, terrain trigger or capture point.
/// </summary>
public enum NetEditorTypeEnum
{
    None,
    TeamBase,
    Building,
    TerrainTrigger,
    CapturePoint,
};
