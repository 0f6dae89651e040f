/// <summary>
/// Life states, with Zombie between Alive and Dead.
/// </summary>
public enum LifeStatus {Alive, Zombie, Dead}
