/// <summary>
/// Roles in a melee engagement: the attacker or the defender.
/// </summary>
public enum MeleeEngageRoles {Attacker, Defender, NONE, Assaulter = Attacker}
