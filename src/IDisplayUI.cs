/*
 * Contract for UI that shows card or formation details, reacts to connection changes and can be
 * toggled.
 */
using UnityEngine;

public interface IDisplayUI
{
    void ShowCardDescription(CardBase cb);
    void ShowFormationDescription(ActorEnum formationActor);
    void OnDisconnect();
    void OnConnect();
    void SetActive(bool b);
}
