/*
 * String list; Read replaces the list rather than filling the old one.
 */
using UnityEngine;

public class DataStringList : DataListT<string>
{
}
