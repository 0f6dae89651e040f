/*
 * Shows one army's mana and its two lock costs on the client HUD. The constructor finds the scene
 * object named ManaBall, turns its ball on only on the client, and caches three labels from its
 * CardHolderConfig. OnGUI then rewrites all three labels, but only when the army's mana, truncated
 * to an int, differs from the last value it drew.
 */
using UnityEngine;

public class PlayerManaAgent 
{
    private UILabel TheManaLabel;

    private UILabel TheManaUnitLockLabel;

    private UILabel TheManaSkillLockLabel;

    private Army _army;

    private CardHolderConfig _cardHolderConfig;

    #region render
    /// <summary>
    /// Starts at -1 so the first OnGUI call redraws the labels.
    /// </summary>
    int LastMana = -1;
    public UISprite ScoreBoard;

    #endregion


    public PlayerManaAgent(Army army)
    {
        _army = army;
        GameObject go = GameObject.Find("ManaBall");
        // GameObject.Find returns null when no object is named ManaBall, so this line throws if
        // the scene lacks it.
        _cardHolderConfig = go.GetComponent<CardHolderConfig>();
        if (GameUtil.IsClient())
        {
            _cardHolderConfig.ManaBallObj.SetActive(true);
        }
        else
        {
            _cardHolderConfig.ManaBallObj.SetActive(false);
        }

        TheManaLabel = _cardHolderConfig.ManaLabelObj.GetComponent<UILabel>();
        TheManaUnitLockLabel = _cardHolderConfig.ManaUnitLabelObj.GetComponent<UILabel>();
        TheManaSkillLockLabel = _cardHolderConfig.ManaSkillLabelObj.GetComponent<UILabel>();
    }

    public void OnGUI()
    {
        if (_army != null)
        {
            if (LastMana != (int)_army.CurrentMana)
            {
                LastMana = (int)_army.CurrentMana;
                // Stored mana is in hundredths: 1250 shows as "12.5" and 1200 as "12", since the
                // "0.##" format drops trailing zeros.
                TheManaLabel.text =(LastMana / 100.0f).ToString("0.##");
                // The lock costs are refreshed only together with a mana change.
                TheManaUnitLockLabel.text = (_army.TheConfig.ManaP.mUnitLockMana.Data / 100.0f).ToString("0.##");
                TheManaSkillLockLabel.text = ( _army.TheConfig.ManaP.mSkillLockMana.Data/100.0f).ToString("0.##");
            }
        }
    }

    private void RedrawPos()
    {
       
        float y = -Screen.height * 0.5f + 55.0f+21.0f;
        _cardHolderConfig.transform.localPosition = new Vector3(0, y, 0);
  
    }

    internal void CleanUp()
    {
   
    }

    internal void OnDisconnect()
    {
   
    }
}
