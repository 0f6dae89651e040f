using UnityEngine;
using System;

/// <summary>
/// Raises CardEvent to its subscribers. The null check avoids a NullReferenceException when nobody
/// has subscribed.
/// </summary>
public class CardEvents : MonoBehaviour
{
	//Declare an event named CardEvent
	//of type CardEventHandler
	public event CardEventHandler CardEvent;
	//Declare a method named OnCardEvent
	//with an EventArgs parameter
	protected virtual void OnCardEvent(EventArgs e)
	{
		//If there are any subscribers to this event,
		//raise the CardEvent and pass it the event
		//parameter e. Note that e may be empty
		if (CardEvent != null)
			CardEvent(this, e);
	}
}

public class CardEventListener
	{
		CardEvents List = null;
		//Empty constructor
		public CardEventListener(){}
		/// <summary>
		/// Each call adds another handler, so calling it twice on the same list makes the handler
		/// fire twice per event.
		/// </summary>
		public void EventListener (CardEvents list)
		{
			//Set this object as a listener on the event list
			List = list;
			List.CardEvent += new CardEventHandler(CardHandler);
		}
		private void CardHandler (object sender,EventArgs e)
		{
			Console.WriteLine("This is called when the event fires.");
		}
}//end of class
