/*
 * Component with a private actor type field and an empty Awake.
 */
using UnityEngine;

public class NetEntityObjectConfiguration : MonoBehaviour
{
    ActorEnum _actorType;

    #region
    public void Awake()
    {
    }
    #endregion
}
