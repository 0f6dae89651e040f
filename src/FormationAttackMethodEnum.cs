public enum FormationAttackMethodEnum
{
	Follow
}
