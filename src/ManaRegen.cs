/*
 * Raises an army's mana over time while the game is in progress. Each full 0.3 seconds adds one
 * point to both maximum and current mana, until maximum mana reaches the cap of 2000 set in Start.
 */
using UnityEngine;

[RequireComponent(typeof(ArmyPropertyConfigurator))]
public class ManaRegen : MonoBehaviour
{
    private ArmyPropertyConfigurator _apc;
    private float _elapsedTime; // keep tracking how long this object has existed
    private int maxMana; // temporarily set here. Should be put in static variable in ArmyProperty later
	
	void Start()
	{
        _elapsedTime = 0.0f;
        _apc = gameObject.GetComponent(typeof(ArmyPropertyConfigurator)) as ArmyPropertyConfigurator;
        maxMana = 2000;
	}

    void Update()
	{
        if(GameUtil.TheGameStatus != GameStatus.InProgress) return;
        if(_apc.ManaP == null) return;	// this happens only when the object is destroyed or when there is a bug
        
        // At or above the cap the timer is reset, so time spent at the cap is never credited once
        // maximum mana falls below it.
        if(_apc.GetMaxMana() >= maxMana) // when max mana has already reached the cap, don't increment
        {
            _elapsedTime = 0.0f;
            return;
        }

        _elapsedTime += Time.deltaTime;
        // A loop rather than an if, so a long frame pays out every elapsed step: a 0.7-second
        // frame gives 2 points and leaves 0.1 seconds. Because the test is strict, exactly 0.3
        // seconds waits for the next frame.
        while(_elapsedTime > 0.3f && _apc.GetMaxMana() < maxMana) // increment mana regeneration every 0.3 seconds
        {
            _apc.AddMaxMana(1);
            _apc.AddCurrentMana(1);
            _elapsedTime -= 0.3f;
        }
	}
}
