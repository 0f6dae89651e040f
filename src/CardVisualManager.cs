/*
 * Client-side manager of the five CardVisualAgent panels that show the hand. Awake disables it on
 * a server and otherwise creates the agents. Update hides them outside the Game status and re-lays
 * them out whenever the screen height changes. UpdateCardVisual binds each held card to the agent
 * of the same index and packs them left to right by each agent's width.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CardVisualManager : MonoBehaviour 
{

	public static CardVisualManager Singleton = null;
	List<CardVisualAgent> TheCards = new List<CardVisualAgent>();
	Transform _transform;
	
	void Awake()
	{
		if(GameUtil.IsServer())
		{
			gameObject.SetActive(false);
			return;
		}
		
		_transform = gameObject.transform;
		TheCards = new List<CardVisualAgent>();
		for(int i=0;i<5;++i)
		{
			CardVisualAgent cva = new CardVisualAgent(i, gameObject);
			TheCards.Add(cva);
		}
		Singleton = this;
		
		TheHolder = GetComponent<UISprite>();
		if(TheHolder != null)
		{
			TheHolder.enabled = false;
		}
	}
	void Update()
	{
		// Outside the game all five panels are hidden every frame; screenHeight starts at 0, so
		// the first game frame forces a layout.
		if(GameUtil.TheGameStatus != GameStatus.Game)
		{
			for(int i=0;i<5;++i)
			{
				TheCards[i].Show(false);
			}
		}
		else if(screenHeight != Screen.height)
		{
			screenHeight = Screen.height;
			UpdateCardVisual();
		}
	}
	
	UISprite TheHolder;
	int screenHeight;
	public void UpdateCardVisual ()
	{
		if(!GameUtil.IsClient())
			return;
		
		if(GameUtil.TheGameStatus == GameStatus.Game && TheHolder != null && !TheHolder.enabled)
		{
			TheHolder.enabled = true;
		}
		
		for(int i=0;i<5;++i)
		{
			TheCards[i].OnGUI();
		}
		
		// Binding and layout need at least five cards; with fewer, the agents keep their previous
		// cards and positions.
		if(CardHand.Singleton.CardsInHand.Count < 5)
			return;
		
		// Packing starts at -230 with each card centered in its width. Example: widths 90, 100,
		// 90, 90, 90 give centers -185, -90, 5, 95, 185.
		float origin = -230f;
		for(int i=0;i<CardHand.Singleton.CardsInHand.Count;++i)
		{
			CardInstanceProperty cip = CardHand.Singleton.CardsInHand[i];
			TheCards[i].SetCardInstance(cip, i);
			
			float width = TheCards[i].CardWidth;
			TheCards[i].SetPositionX(origin + width/2f);
			origin += width;
		}
		
		float yPos = -Screen.height*0.5f + Screen.height*0.02f;
		_transform.localPosition = new Vector3(0, yPos, 0);
	}
	/// <summary>
	/// Every agent is asked, but only the one holding the selected card shows the selector.
	/// </summary>
	internal void ToUseSelectedCard ()
	{
		for(int i=0;i<CardHand.Singleton.CardsInHand.Count;++i)
		{
			TheCards[i].ToUseHighlight(CardHand.Singleton.SelectedCard);
		}
	}
	internal void NotUsingCard ()
	{
		for(int i=0;i<CardHand.Singleton.CardsInHand.Count;++i)
		{
			TheCards[i].NotUsingCard();
		}
	}
}
