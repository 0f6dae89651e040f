public enum AppMode
{
	Offline = 1 // the default (0) is online
}
