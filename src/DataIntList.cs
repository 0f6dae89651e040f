/*
 * Int list, sent as its count and then each int in order.
 */
using UnityEngine;

public class DataIntList : DataListT<int>
{
}
