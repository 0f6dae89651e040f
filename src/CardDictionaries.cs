using UnityEngine;
using System.Collections.Generic;

public class CardDictionaries
{

    /// <summary>
    /// Maps direction codes to unit direction vectors on the XZ plane, with code 9 meaning stop.
    /// The diagonals are not normalised, so their length is about 1.41 rather than 1.
    /// </summary>
    public static readonly Dictionary<int, Vector3> MoveDirectionDictionary = new Dictionary<int, Vector3>() {
        { 1, new Vector3(0f, 0f, 1f) }, //forward
        { 2, new Vector3(0f, 0f, -1f) }, //backward
        { 3, new Vector3(-1f, 0f, 0f) }, //left
        { 4, new Vector3(1f, 0f, 0f) }, //right
        { 5, new Vector3(-1f, 0f, 1f) }, //left forward 45
        { 6, new Vector3(1f, 0f, -1f) }, //right backward 45
        { 7, new Vector3(1f, 0f, 1f) }, //right forward 45
        { 8, new Vector3(-1f, 0f, -1f) },//left backward 45
        { 9, new Vector3(0f, 0f, 0f) }//stop
    };
	
}
