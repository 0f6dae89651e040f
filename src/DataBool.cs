/*
 * Bool field of a DataBlock, written and read through DataFieldT's stream calls.
 */
using UnityEngine;

public class DataBool : DataFieldT<bool>
{
}
