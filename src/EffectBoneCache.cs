/*
 * Finds the child object an effect should attach to by a case-insensitive substring match on child
 * names, and remembers each hit under the upper-cased target name. The avatar target returns this
 * object itself. Misses are not stored, so each one rescans all children.
 */
using UnityEngine;
using System.Collections.Generic;

public class EffectBoneCache : MonoBehaviour
{
    Dictionary<string, GameObject> EffectBones;

    Component[] _allChildren;

    void Awake()
    {
        if (EffectBones == null)
        {
            EffectBones = new Dictionary<string, GameObject>();

            // The child list is taken once and includes this object's own transform; children
            // added later are never searched.
            _allChildren = gameObject.GetComponentsInChildren(typeof(Transform));                         
        }
    }

    public GameObject GetEffectTarget(EffectData ed)
    {
        if (EffectBones == null)
        {
            Awake();
        }

        if (ed.TargetName == EffectBoneName.TheAvatar)
        {
            return gameObject;
        }

        GameObject retVal = null;
        if (EffectBones.TryGetValue(ed.TargetNameUpper, out retVal))
        {
            return retVal;
        }
        else
        {
            for (int i = 0; i < _allChildren.Length; i++)
            {

                Transform child = _allChildren[i] as Transform;

                // The first match in the list wins, e.g. target "HAND" matches "LeftHand" or
                // "Hand_R", whichever comes first.
                if (child.name.ToUpper().IndexOf(ed.TargetNameUpper) >= 0)
                {
                    EffectBones.Add(ed.TargetNameUpper, child.gameObject);
                    return child.gameObject;
                }
            }
        }

        return null;

    }

}
