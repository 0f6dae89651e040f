public enum GameStatus
{
	Waiting = 0, // the server's status property starts at 0 while it waits for players
	Countdown,
	InGame,
	Running = InGame,
	TIMER = InGame,
	Gameplay = InGame,
	PLAYING = InGame,
	Playing = InGame,
	PLAY = InGame,
	InProgress = InGame,
	Started = InGame,
	Game = InGame,
	START = InGame,
	GameDone,
	Shutdown,
	TeamVictory,
	Win = TeamVictory,
	WIN = TeamVictory,
	Victory1 = TeamVictory,
	TeamDefeat,
	Lose = TeamDefeat,
	RETREAT = TeamDefeat,
	Defeat1 = TeamDefeat
}
