using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using uGameDB;

/// The HighscoreTable is a simple demonstration of the uGameDB API and how it can be used to build a simple highscore table in Unity. It exposes
/// a simple GUI where you can view a table of highscores, add new scores and refresh the list. The GUI is always 'on top' of your game view.
/// This is a standalone component that can be attached to a GameObject to create a highscore table. It does not integrate with any other code
/// and therefore it can be added or removed from a project without affecting the rest of the project.
public class HighscoreTable : MonoBehaviour
{
	const string InfoText = "This is a simple example of how you can implement a highscore table in Unity using uGameDB.\n\n" +
	    "The HighscoreTable component draws this GUI and allows you to list a given number of highscore entries in a given bucket, and add new scores along with player names.\n\n" +
	    "To the right you can see some information about the uGameDB client. " +
	    "This is the same data that you get on-screen if you use the uGameDBStatisticsGUI utility script.\n\n" +
	    "Below you can see the highscore table and some controls to manipulate it with. Please refer to the HighscoreTable.cs file for more information.";

    const int WindowMargin = 10;

    private Vector2 _scrollPosInfo;
    private Vector2 _scrollPosHighscores;
	private ScoreEntry _newScore;
	private ScoreBucket _scoreBullet;
	private int _updatPoint;

    private bool _showInfo = true;

	public int numHighscoresToShow= 5;

    public HighscoreTable()
    {
		_scoreBullet = new ScoreBucket();
    }
	
	void Start()
	{
		// create a random score entry for demo purposes
		_newScore = ScoreBucket.Random();
		
		// request highscore list on startup
		StartCoroutine( GetHighscores( (uint)numHighscoresToShow ) );
	}
	
	private IEnumerator SetScore( ScoreEntry scoreEntry )
	{
		SetRequest<ScoreEntry> setScoreRequest = _scoreBullet.AddRow( scoreEntry );
		
		yield return setScoreRequest.WaitUntilDone();
		
		// re-draw list to show new score
		StartCoroutine( GetHighscores( (uint)numHighscoresToShow ) );
	}
	
	private IEnumerator GetHighscores( uint maxScoreCount )
	{
		MapReduceRequest getHighscoresRequest = _scoreBullet.GetHighscores( maxScoreCount );
		
		yield return getHighscoresRequest.WaitUntilDone();
		
		_scoreBullet.HighscoreEntries = getHighscoresRequest.GetResult<ScoreEntry>();

		if ( getHighscoresRequest.hasFailed )
		{
			Debug.Log("GetHighscores fail" );			
		}

	}
	
	public void OnGUI()
	{
		// order of window GUI and this GUI is important!
		GUI.depth = 0;

		GUILayout.BeginArea( new Rect(WindowMargin,WindowMargin,Screen.width-WindowMargin*2,Screen.height-WindowMargin*2) );

		DrawHighscoreTableGUI();

		GUILayout.EndArea();
	}

    private void DrawHighscoreTableGUI()
    {
		GUILayout.BeginVertical();

        DrawInfoArea();

        DrawHighscoreList();

		DrawNewScoreArea();

        GUILayout.EndVertical();
    }

    private void DrawInfoArea()
    {
        GUILayout.BeginVertical();

        if ( GUILayout.Button("Toggle Info") )
        {
            _showInfo = !_showInfo;
        }

        if ( _showInfo )
        {
            GUILayout.BeginHorizontal("Box", GUILayout.Height(1));

            _scrollPosInfo = GUILayout.BeginScrollView(_scrollPosInfo);

			GUILayout.TextArea( InfoText, "Label" );

            GUILayout.EndScrollView();

            uGameDBStatisticsGUI.DrawStatisticsBox(250);

            GUILayout.EndHorizontal();
        }

        GUILayout.EndVertical();
    }

    private void DrawHighscoreList()
    {
		GUILayout.BeginVertical("Box");

        GUILayout.BeginHorizontal();
		GUILayout.Label( "Highscore List" );
		GUILayout.FlexibleSpace();
		GUILayout.Label( string.Format( "Displaying top {0} score entries in '{1}' bucket", numHighscoresToShow, _scoreBullet.BucketName ) );
		GUILayout.EndHorizontal();
		

		_scrollPosHighscores = GUILayout.BeginScrollView(_scrollPosHighscores, "Box");

		foreach ( ScoreEntry e in _scoreBullet.HighscoreEntries )
		{
			GUILayout.BeginHorizontal( GUILayout.MaxWidth( 300 ) );
			
			// playerName
			GUILayout.Label( e.Name.Data );
			
			GUILayout.FlexibleSpace();
			
			// playerScore
			GUILayout.Label( e.Score.Data + " p" );
			
			GUILayout.EndHorizontal();
		}

		GUILayout.EndScrollView();
		
		if ( GUILayout.Button("Refresh Scores") )
		{
            StartCoroutine( GetHighscores( (uint)numHighscoresToShow ) );
		}

		GUILayout.EndVertical();
    }

    private void DrawNewScoreArea()
    {

		GUILayout.BeginVertical("Box");
		
		GUILayout.Label( "New/Remove Score" );

		GUILayout.BeginHorizontal();

        // playerName
		_newScore.Name.Data = GUILayout.TextField( _newScore.Name.Data, 32, GUILayout.Width(150f) );

        // playerScore
		int parsedScore;
		if ( Int32.TryParse( GUILayout.TextField( _newScore.Score.Data.ToString(), 32, GUILayout.Width(150f) ), out parsedScore ) )
			_newScore.Score.Data = parsedScore;

		// add score button
		if ( GUILayout.Button("Add Score") )
		{
			StartCoroutine( SetScore( _newScore ) );

			// create new random name/score for next player
			_newScore = ScoreBucket.Random();
		}
		GUILayout.EndHorizontal();
		 
	
		//add GUI for deleting/updating score entry based on name
		GUILayout.BeginHorizontal();
		_deleteName = GUILayout.TextField (_deleteName,25,GUILayout.Width (250f) );
		
		if ( GUILayout.Button("Delete") )
		{
			Debug.Log ("attempt to remove score " + _deleteName);
			StartCoroutine(DeleteScore( _deleteName) );
		}

		GUILayout.EndHorizontal();
		
		
		GUILayout.BeginHorizontal();
		
		_updateName = GUILayout.TextField(_updateName, 25, GUILayout.Width (150f));
		int parsedPoint;
		if ( Int32.TryParse ( GUILayout.TextField( _updatPoint.ToString(), 32, GUILayout.Width(150f) ), out parsedPoint ) )
			_updatPoint = parsedPoint;
		
		if ( GUILayout.Button("Update") )
		{
			Debug.Log ("attempt to Update Row " + _updateName);
			StartCoroutine(UpdateScore(_updateName, _updatPoint ) );
		}
		GUILayout.EndHorizontal();
		
        GUILayout.EndVertical();
    }

    private string _deleteName = "player";
    private string _updateName = "player";
	

	
	private IEnumerator DeleteScore(string nameKey)
	{
		RemoveRequest removeRequest = _scoreBullet.RemoveRow (nameKey);
		
		yield return removeRequest.WaitUntilDone();
		
		if (!removeRequest.hasFailed)
		{
			Debug.Log ("DeleteScore succeed!");
			yield return new WaitForSeconds(3f);
			StartCoroutine(GetHighscores((uint)numHighscoresToShow));
		}
		
	}
	
	private IEnumerator UpdateScore(string nameKey, int points)
	{
		ScoreEntry se = new ScoreEntry ();
		se.Name.Data  = nameKey;
		se.Score.Data = points;
		SetRequest<ScoreEntry> setRequest = _scoreBullet.UpdateRow(se);
		
		yield return setRequest.WaitUntilDone();
		
		if (!setRequest.hasFailed)
		{
			Debug.Log ("UpdateScore succeed!");
			StartCoroutine(GetHighscores((uint)numHighscoresToShow));
		}
	}

}
