public enum GameTeam
{
	Team1 = 1,
	Team2 = 2
}
