/*
 * Maps game data to UI sprite names: a card's table sprite, a unit type's portrait icon taken from
 * the loaded card list, and a fixed sprite for each formation action.
 */
using System;
using UnityEngine;

public class SpriteManager
{
    public static SpriteManager Singleton = new SpriteManager();


    public string GetInGameCardSpriteName(CardBase cb)
    {
        return cb.TheSpriteConfig.TableSprite;
    }

    internal string GetPortraitIcon(ActorEnum ae)
    {
        // Linear search: the first card whose unit type matches wins, and with no match the
        // default portrait name is returned.
        foreach (CardInstanceConfig cc in CardObjectManager.Singleton.Cards)
        {
            if (cc.TheCardBase.TheUnitType == ae)
            {
                return cc.PortraitSprite;
            }
        }
        
        return "picon_default";
    }

    internal string GetPortraitActionSprite(FormationActionEnum TheCurrentAction)
    {
        if (TheCurrentAction == FormationActionEnum.Move)
        {
            return "uig_Action_move";
        }
        else if (TheCurrentAction == FormationActionEnum.Range)
        {
            return "uig_Action_range";
        }
        else if (TheCurrentAction == FormationActionEnum.Melee)
        {
            return "uig_Action_meeling";
        }
        else return "uig_Action_meeling";



    }
}
