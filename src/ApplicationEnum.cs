public enum ApplicationEnum
{
	CLIENT = 0, // the client's menus run before anything sets the application
	Server,
	Lobby,
	Card,
	SonyPS4GamePlay,
	TESTING_INGAME
}
