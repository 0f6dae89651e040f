/*
 * Delegates for card-used callbacks and for sender/EventArgs card events.
 */
using UnityEngine;
using System;

public delegate void CardUsedEvent(CardBase cardBase);
public delegate void CardEventHandler(object sender, EventArgs e); 
