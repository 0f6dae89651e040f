/// <summary>
/// Network-side life states; NONE is zero and comes before Alive.
/// </summary>
public enum NetLifeStatus { NONE, Alive, Dead, Stealth, Setup = Stealth, Death = Dead }
