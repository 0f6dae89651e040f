/*
 * Int field; ids such as FormationMoraleShockCmd's mFormationID use it.
 */
using UnityEngine;

public class DataInt : DataFieldT<int>
{
}
