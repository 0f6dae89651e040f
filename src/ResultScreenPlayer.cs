/*
 * Draws one row of the result table. Initiate writes a PlayerResult's name and four counters into
 * labels through write-only properties that skip unassigned labels, then colors every label by how
 * the row relates to the local player. Hide blanks the texts.
 */
using UnityEngine;

public class ResultScreenPlayer : MonoBehaviour {

    public UILabel _name;
    public UILabel _formationKilled;
    public UILabel _formationLost;
    public UILabel _captureScore;
    public UILabel _cardUsed;

    /// <summary>
    /// The struct is passed by ref and only read here.
    /// </summary>
    public void Initiate(ref PlayerResult result, bool myTeam)
    {
        this.Name = result.name;
        this.FormationsKilled = result.formationKilled;
        this.FormationsLost = result.formationLost;
        this.CaptureScore = result.captureScore;
        this.CardUsed = result.cardUsedCount;
        

        // Rows on the player's own team whose name matches ThePlayerName get ResultMyColor, other
        // own-team rows get ResultMyTeam, and every enemy row gets ResultMyEnemy.
        Color c;
        if (myTeam)
        {
            if (result.name == ClientResultSheet.ThePlayerName)
                c = ColorUtil.ResultMyColor;
            else
                c = ColorUtil.ResultMyTeam;
        }
        else  
            c = ColorUtil.ResultMyEnemy;
        

        // The coloring and logging below use the labels directly, so unlike the setters they need
        // every label assigned.
        _name.color = c;
        _formationKilled.color = c;
        _formationLost.color = c;
        _captureScore.color = c;
        _cardUsed.color = c;

        Debug.LogError("Name = " + _name.text);
        Debug.LogError("FormationsKilled = " + _formationKilled.text);
        Debug.LogError("FormationsLost = " + _formationLost.text);
        Debug.LogError("CaptureScore = " + _captureScore.text);
        Debug.LogError("CardUsed = " + _cardUsed.text);
    }

    internal void Hide()
    {
        // Only the texts are cleared; the colors from the last Initiate remain.
        this._name.text = string.Empty;
        this._formationKilled.text = string.Empty;
        this._formationLost.text = string.Empty;
        this._captureScore.text = string.Empty;
        this._cardUsed.text = string.Empty;
    }

    public string Name
    {
        set
        {
            if (_name != null) _name.text = value;
        }
    }

    public int FormationsKilled
    {
        set
        {
            if (_formationKilled != null) _formationKilled.text = value.ToString();
        }
    }

    public int FormationsLost
    {
        set
        {
            if (_formationLost != null) _formationLost.text = value.ToString();
        }
    }

    public int CaptureScore
    {
        set
        {
            if (_captureScore != null) _captureScore.text = value.ToString();
        }
    }

    public int CardUsed
    {
        set
        {
            if (_cardUsed != null) _cardUsed.text = value.ToString();
        }
    }
}
