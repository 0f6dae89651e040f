/*
 * Declares an empty Unity component with no fields and no behavior of its own.
 */
using UnityEngine;

public class AssetSearch : MonoBehaviour
{
}
