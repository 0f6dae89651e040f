/*
 * Formation shapes, from Column to Square.
 */
using UnityEngine;

public enum FormationType
{
	Column,
	Arrow,
	Box,
	Circle,
	Sparse,
	Line,
	Square
}
