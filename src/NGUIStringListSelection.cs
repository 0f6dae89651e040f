/*
 * Cycles a UILabel through stringList with wrap-around, driven by the left and right arrow keys or
 * by calls to Next and Previous. A missing list, an index out of range or a null entry shows
 * "NULL".
 */
using UnityEngine;



[RequireComponent(typeof(UILabel))]
public class NGUIStringListSelection : MonoBehaviour {

    public string[] stringList;
    private int currIndex = 0;


    private UILabel textHoldingLabel;


    void Start()
    {
        textHoldingLabel = GetComponent<UILabel>();
        // Start and Previous also copy the text into the GameObject's name, but Next does not.
        name = GetCurrentString();
        textHoldingLabel.text = name;
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.LeftArrow))
        {
            Previous();
        }
        else if (Input.GetKeyDown(KeyCode.RightArrow))
        {
            Next();
        }
    }

    #region public Methods
    public void Next()
    {
        if (stringList == null) return;
        string tempString = string.Empty;

        // Example: with three entries, index 2 wraps to 0. With an empty list the test 0 < -1
        // fails, so the index stays 0 and "NULL" is shown.
        if (currIndex < stringList.Length - 1)
        {
            currIndex++;
        }
        else
        {
            currIndex = 0;
        }
        tempString = GetCurrentString();

        textHoldingLabel.text = tempString;
    }
    public void Previous()
    {
        if (stringList == null) return;
        
        if (currIndex > 0)
        {
            currIndex--;
        }
        else
        {
            // Wraps to the last entry; an empty list gives -1, which GetCurrentString treats as
            // out of range.
            currIndex = stringList.Length - 1;
        }
        name = GetCurrentString();

        textHoldingLabel.text = name;
    }

    public string GetCurrentString()
    {
        if (stringList == null || currIndex < 0 || currIndex >= stringList.Length)
            return "NULL";
        if (stringList[currIndex] == null)
            return "NULL";
        
        return stringList[currIndex];
    }
    public int GetCurrentIndex()
    {
        return currIndex;
    }
    #endregion

}
