public enum UserResponseGameEnum
{
	Confirm = 1 // the default (0) is no answer yet
}
