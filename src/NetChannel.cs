public enum NetChannel
{
	Reliable = 0, // a client's reliable connection slot keeps the default
	Message = Reliable,
	Unreliable,
	UnReliable = Unreliable,
	ENTITY_TO_MENU
}
