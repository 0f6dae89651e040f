/*
 * Scene ids with implicit values that the trailing comments record.
 */
using UnityEngine;

public enum SceneEnum
{
    /// <summary>
    /// Inserting a member shifts every later value and makes the index comments wrong.
    /// </summary>
    NONE,   //[0]
    Lava_1, //[1]
    Forest_1,//[2]
    Ice_1,//[3]
    Desert_1,//[4]
    ClientScene_start,//[5]
    Oriental_1,	//[6]
    WitchHut,	//[7]
    ClientScene_end,//[8]
	Library_1,	//9
	ArtistTestScene_2_ObjectiveVersion,	//10
    Lava_1_Proxy,//[11]
    Forest_1_Proxy,//[12]
    Ice_1_Proxy,//[13]
    Desert_1_Proxy,//[14]
	Library_1_Proxy,	//15
	Oriental_1_Proxy,	//16
	ALL, Error = NONE	//17
};
