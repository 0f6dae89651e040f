/*
 * Maps a bone name found on a model to one entry of a fixed list of effect bone names, using a
 * case-insensitive substring match, and defines EffectData, the record an EffectPlayer keeps for
 * each visual. The first two list entries are special targets: index 0 means the target avatar and
 * index 1 means the avatar itself. Any other entry names a bone that EffectPlayer looks up on the
 * avatar. EffectData pairs a visual with its start delay and its target name, and caches an
 * uppercase copy of that name.
 */
using UnityEngine;
using System.Collections.Generic;

public class EffectBoneName
{
    /// <summary>
    /// Both properties read fixed positions in _choices, so the first two entries must stay in
    /// place. EffectPlayer compares TargetName with TheTargetAvatar to pick its parenting rule, and
    /// GetBoneName falls back to TheAvatar.
    /// </summary>
    public static string TheAvatar { get { return _choices[1]; } }
    public static string TheTargetAvatar { get { return _choices[0]; } }
    
    /// <summary>
    /// List order decides the result when several entries match in GetBoneName, because the first
    /// match in list order is returned.
    /// </summary>
    public static string[] _choices = new string [] 
    {
        "TargetAvatar", //black model
        "Avatar",
        "Character001", //Chicken
        "CATRigHub001", 
        "CATRigLArmPalm",
        "CATRigRArmPalm",
        "CATRigHub003", //ChickenMain ~ Chicken1
            "009Bone004",
            "Hub009", //Rhino1
            "009Bone005", //Rhino1-Rhino2
        "CATRigSpine2 (Unused)", //Dragon ~ DragonIntermidiate
        "body", //Knight1
        "Armor", //Knight1-Knight2
        "weapon", //Knight1-Knight2
        "CATRigSpine1 1", //Knigit2 - Knight3  
        "Ribcage",
        "LArmPalm",
        "RArmPalm",
        "LPalm",
        "RPalm",
                    "CATRigHub002", //ChickenMain ~ Chicken1
                    "Harpy_Hub002",
                    "_Head",
                        "008Bone001",     
                        "008Bone002",
                        "009Bone003",
                        "Hub003",
                        "Hub008",
                        "Tail8",   //Rhino1-Rhino2
                        "Tail5",            
                        "002Bone002",//Rhino2-Rhino3
                        "RLegDigit11 1", //Chicken2-Chdicken3
                        "LLegDigit11 1",
                        "CATRigRLegDigit11", 
                        "CATRigLLegDigit11",
        "Harpy_Spine3 1",
        "_Hub002",
        "CATRigNeck2",
        "CATRigLArm_4",
        "CATRigRArm_4",
        "CATRigHead",
        "CATRigLFrontLeg2", //Rhino3
        "CATRigRFrontLeg2",
        "shell",
        "CATRigPalmBone001",
        "CATRigLArm2",
        "CATRigWeapon_L",
        "CATRigRArm2",
        "CATRigHub005",
        "CATRigHub006",
        "Hub002Bone001Bone001",
        "Harpy_RArmPalm 1",   //Dragon ~ DragonIntermidiate
        "RLegDigit33",
        "RLegDigit23",
        "RLegDigit13",
        "LLegDigit33",
        "LLegDigit23",
        "LLegDigit13",
        "CATRigHub004",
        "LLegAnkle 1",
        "RLegAnkle 1",
        "wRArmDigit11", //Dragon Intermediate - Dragon
        "wRArmDigit21",
        "wRArmDigit31",
        "RArmDigit32",
        "RArmDigit22",
        "LArmDigit32",
        "LArmDigit22",
        "CATRigPalmBone001Bone001",
        "CATRigAnkleBone001 1",//Dragon - DragonAdult
        "002Bone001",
        "CATRigJaw",
        "CollarboneBone003",
        "CATRigCollarboneBone001",
        "CollarboneBone001 1",
        "CATRigBow01", //Knight3
        "CATRigArrow",
        "CATRigLLegAnkle",
        "CATRigRLegAnkle",
        "EffectBone_Head",
        "EffectBone_Body",
        "EffectBone_Feet"
    };

    /// <summary>
    /// An entry matches when the given name appears anywhere inside it, ignoring case, so a short
    /// name can hit many entries. For example, "Palm" matches "CATRigLArmPalm", "CATRigRArmPalm",
    /// "LArmPalm" and others, and "CATRigLArmPalm" is returned because it comes first. A name
    /// longer than every entry matches nothing. A null name throws at ToUpper.
    /// </summary>
    static public string GetBoneName(string name)
    {
        name = name.ToUpper();
        Debug.Log("Searching " + name);
        List<string> matchingBones = new List<string>();
        for(int i = 0; i < _choices.Length; i++)
        {
            string check = _choices[i];
            if(check.ToUpper().IndexOf(name.ToUpper()) >= 0)
            {
                matchingBones.Add(check);
            }
        }
        
        // When several entries match, they are all written to the error log and the earliest in
        // list order is returned.
        if(matchingBones.Count > 1)
        {
            Debug.LogError("More than one bone names. FIXME!");
            foreach(string s in matchingBones)
            {
                Debug.LogError(s);
            }
            Debug.LogError("More than one bone names. FIXME2!");
            return matchingBones[0];
        }
        else if(matchingBones.Count == 1)
        {
            return matchingBones[0];
        }          

        // When nothing matches, the visual is attached to the avatar itself.
        return EffectBoneName.TheAvatar;
    }
}


/// <summary>
/// Serializable so Unity stores these records in an EffectPlayer's VisualEffects array on a prefab.
/// </summary>
[System.Serializable]
public class EffectData
{
    public GameObject TheVisual;
    public float StartTime;
    public string TargetName;
    
    //0 - TargetAvatar
    //1 - Avatar
    //2 and up - Bone Name
    
    string _targetNameUpper;
    /// <summary>
    /// Computed on first read and then cached, so later changes to TargetName are not reflected. A
    /// null TargetName throws on that first read.
    /// </summary>
    public string TargetNameUpper
    {
        get
        {
            if(_targetNameUpper == null)
            {
                _targetNameUpper = TargetName.ToUpper();
            }
            return _targetNameUpper;
        }
    }
}
