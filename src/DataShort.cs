/*
 * Short field; assigning a value equal to Data leaves the block unmarked.
 */
using UnityEngine;

public class DataShort : DataFieldT<short>
{
}
