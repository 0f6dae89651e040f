using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class CommandManager {
	
	
	private static CommandManager _instance;
	private GameObject dummyObj;
	private DummyMonoBehaviour pawn;
	
	private Dictionary<string, InputCommand> commandList = new Dictionary<string, InputCommand>();
	
	
	// This is a private to permit use as a singleton class
	private CommandManager(){
		// The object exists only to host coroutines for this plain C# singleton.
		dummyObj = new GameObject("_Input_Command_Manager");
		pawn = dummyObj.AddComponent<DummyMonoBehaviour>();
		// HideAndDontSave also keeps the object out of scene saves. Together with
		// DontDestroyOnLoad, the pawn and any running consume timers survive scene changes.
		dummyObj.hideFlags = HideFlags.HideAndDontSave; //Hide the object in the inspector and don’t save it to scene files
		
        //Making this persistent ensures the objects survive scene changes and other loads.
		GameObject.DontDestroyOnLoad(dummyObj); 
		// Registration names are the keys callers pass to the Get* methods. A duplicate name
		// throws from Register, so every key here must be unique. Several keys reuse the same
		// command class, but each key gets its own instance, and therefore its own consumed flag
		// and throttle state.
		Register("Confirm", new SelectCommand());
		Register("Cancel", new CancelCommand());
		
		Register("MenuHorizontal", new UnifiedHorizontalCommand());
		Register("MenuVertical", new UnifiedVerticalCommand());
		
		Register("NextTab", new NextFormationCommand());
		Register("PreviousTab", new PreviousFormationCommand());
		
		// MoveTo and Attack read the same inputs as Confirm and Cancel but are consumed
		// separately.
		Register("MoveTo", new SelectCommand());
		Register("Attack", new CancelCommand());
		Register("Fast Selector Mode", new IncreaseSelectorMoveCommand());
		
		Register("Use Card", new UseCardCommand());
		Register("Next Card", new NextCardCommand());
		Register("Previous Card", new PreviousCardCommand());
		
		Register("Move Selector Right", new CardRightCommand());
		Register("Move Selector Left", new CardLeftCommand());
		Register("Move Selector Up", new CardAboveCommand());
		Register("Move Selector Down", new CardBelowCommand());
		
		Register("Next Sort Filter", new NextFormationCommand());
		Register("Previous Sort Filter", new PreviousFormationCommand());
		
		Register("Clear Deck", new MultiSelectionCommand());
		Register("Center on Selected Formation", new CenterOnFormationCommand());
		
		
		Register("NextFormation", new NextFormationCommand());
		Register("PreviousFormation", new PreviousFormationCommand());
		
		Register("SelectUpFormation", new DPadUpButtonCommand());
		Register("SelectDownFormation", new DPadDownButtonCommand());
		Register("SelectLeftFormation", new DPadLeftButtonCommand());
		Register("SelectRightFormation", new DPadRightButtonCommand());
		Register("SelectTriangleFormation", new FaceButtonUpButtonCommand());
		Register("SelectCrossFormation", new FaceButtonDownButtonCommand());
		Register("SelectSquareFormation", new FaceButtonLeftButtonCommand());
		Register("SelectCircleFormation", new FaceButtonRightButtonCommand());
		
		
		Register("JumpToEventCommand", new JumpToEventCommand());
		
		
	}
	
	
	
	/*** This is the pulic interface to the singleton object
	 *	it will act as an autoinstantiation to the singleton
	 * 
	 *	stratagy is take from unify wiki... 
	 *	http://wiki.unity3d.com/index.php/Singleton
	 *	*/
	public static CommandManager Singleton{
		get{
			// Created lazily on first access. The constructor builds a GameObject, so the first
			// access has to happen where Unity object creation is allowed.
			if(_instance == null){
				_instance = new CommandManager();
			}
			return _instance;
		}
	}
	
	
	//Coroutine to run when clearing a consumed command
	private IEnumerator Consume(InputCommand icmd){
		// Re-consuming an already consumed command returns early, so the 0.25 s window is counted
		// from the first consume and is never stacked.
		if(icmd.consumed){
			yield break;
		}
		icmd.consumed = true;
		yield return new WaitForSeconds(0.25f);
		icmd.consumed = false;
	}
	
	//****** A Hacky way to consume a manager across the board
	public bool allowCommand = true;
	/// <summary>
	/// Manager-wide variant of the consume timer. It toggles allowCommand, which every public query
	/// checks first.
	/// </summary>
	private IEnumerator Consume(){
		if(!allowCommand){
			yield break;
		}
		
		allowCommand = false;
		
		yield return new WaitForSeconds(0.25f);
		allowCommand = true;
	}
	
	
	
	
	
	/// <summary>
	/// Throws on duplicate names rather than overwriting, so a repeated key in the constructor
	/// fails at first Singleton access.
	/// </summary>
	private void Register(string name, InputCommand command){
		//Check if it already exists.  If not then add it.
		if(!commandList.ContainsKey(name)){
			commandList.Add(name,command);
		}else{
			throw new System.Exception("Command with the key '" + name + "' has already been registered.");
		}
	}
	
	
	/// <summary>
	/// Removing an unknown name only logs and does not throw.
	/// </summary>
	private void Deregister(string name){
		//Check to make sure it already exists, if so then delete it.
		if(commandList.ContainsKey(name)){
			commandList.Remove(name);
		}else{
			Debug.Log("Command with the key'" + name + "' does not exist, Removal aborted.");
		}
	}
	
	
	
	
	/// <summary>
	/// Polls a registered command's press edge. Returns false while the manager is blocked, when
	/// the name is not registered, or while that command is consumed. With consume set, the command
	/// is blocked for 0.25 s after a read that returns true, so a second caller in the same frame sees false.
	/// </summary>
	public bool GetCommandDown(string name, bool consume = false){
		if(!allowCommand){
			return false;
		}
		
		
		InputCommand icmd;
		
		bool result = false;
		if(commandList.TryGetValue(name, out icmd)){//if it checks out then no need to consume
			if(!icmd.consumed){
				result =  icmd.IsCommandDown();
				
				if(consume && result){
					ConsumeCommand(name);
				}
				
			}
		}
			
		
		return result;
		
	}
	
	
	
	/// <summary>
	/// Same gating as GetCommandDown, but the consume step runs before the read. Consume only flips
	/// the flag from inside a coroutine, so this call still returns the real release state.
	/// </summary>
	public bool GetCommandUp(string name, bool consume = false){
		if(!allowCommand){
			return false;
		}
		
		InputCommand icmd;
		
		bool result = false;
		if(commandList.TryGetValue(name, out icmd)){//if it checks out then no need to consume
			if(!icmd.consumed){
				if(consume){
					ConsumeCommand(name);
				}
				result =  icmd.IsCommandUp();
			}
		}
		
		return result;
		
	}
	
	
	
	/// <summary>
	/// Held-state query with the same gating rules: blocked manager, unknown name or consumed
	/// command all return false.
	/// </summary>
	public bool GetCommand(string name, bool consume = false){
		if(!allowCommand){
			return false;
		}
		
		InputCommand icmd;
		
		bool result = false;
		if(commandList.TryGetValue(name, out icmd)){//if it checks out then no need to consume
			if(!icmd.consumed){
				if(consume){
					ConsumeCommand(name);
				}
				result =  icmd.IsCommand();
			}
		}
		
		return result;
	}
	
	
	/// <summary>
	/// Returns 0 when blocked, unknown or consumed. Commands that do not implement CommandValue
	/// throw here instead of returning 0.
	/// </summary>
	public float GetCommandValue(string name, bool consume = false){
		if(!allowCommand){
			return 0;
		}
		
		InputCommand icmd;
		
		float result = 0;
		if(commandList.TryGetValue(name, out icmd)){//if it checks out then no need to consume
			if(!icmd.consumed){
				if(consume){
					ConsumeCommand(name);
				}
				result =  icmd.CommandValue();
			}
		}
		
		return result;
		
	}
	
	
	
	
	/// <summary>
	/// Does nothing while the whole manager is blocked, so a command cannot be consumed during a
	/// ConsumeManager window. Unknown names are ignored silently.
	/// </summary>
	public void ConsumeCommand(string name){
		if(!allowCommand){
			return;
		}
		
		InputCommand icmd;
		if(commandList.TryGetValue(name, out icmd)){
			// The coroutine has to run on a MonoBehaviour, so the hidden pawn object hosts it.
			// That is why the manager itself does not need to be a component.
			pawn.StartCoroutine(Consume(icmd));
		
		}
	}
		
		
		
	
	/// <summary>
	/// Blocks every Get* query for 0.25 s. A second call inside the window is ignored, so the
	/// window is not extended.
	/// </summary>
	public void ConsumeManager(){
		if(!allowCommand){
			return;
		}
		
		pawn.StartCoroutine(Consume());
	}
	
	
}


/*******STANDARD COMMANDS AVAILABLE THROUGHOUT ALL THE GAME***********/

//Confirm command
[System.Serializable]
public class SelectCommand : InputCommand {
	private KeyCode inputKeycode = KeyCode.K;
	
	public SelectCommand(){
		
	}
	
	
	
	public override bool IsCommandDown(){
		
		//if button is not cross then the lobby select button is the circle button
		string inputString = "Cross";
		// The Japanese region swaps the confirm face button to Circle. CancelCommand mirrors this
		// swap, so confirm and cancel never share a button.
		if(GameUtil.CurrentRegion == GameRegion.GR_JAPAN){
			inputString = "Circle";
		}
		
		// The left mouse button counts as confirm on every platform except PC_GUI, where only the
		// button and the K key do.
		if(GameUtil.ThePlatForm == PlatFormTarget.PC_GUI){
			return Input.GetButtonDown(inputString) || Input.GetKeyDown(inputKeycode);
		}else{
			return Input.GetButtonDown(inputString) || Input.GetKeyDown(inputKeycode) || Input.GetMouseButtonDown(0);
		}
	}
	
	
	public override bool IsCommandUp(){
		//if button is not cross then the lobby select button is the circle button
		string inputString = "Cross";
		if(GameUtil.CurrentRegion == GameRegion.GR_JAPAN){
			inputString = "Circle";
		}
		
		if(GameUtil.ThePlatForm == PlatFormTarget.PC_GUI){
			return Input.GetButtonUp(inputString) || Input.GetKeyUp(inputKeycode);
		}else{
			return Input.GetButtonUp(inputString) || Input.GetKeyUp(inputKeycode)  || Input.GetMouseButtonUp(0);
		}
	}
	
	public override bool IsCommand(){
		//if button is not cross then the lobby select button is the circle button
		string inputString = "Cross";
		if(GameUtil.CurrentRegion == GameRegion.GR_JAPAN){
			inputString = "Circle";
		}
				
		if(GameUtil.ThePlatForm == PlatFormTarget.PC_GUI){
			return Input.GetButton(inputString) || Input.GetKey(inputKeycode);
		}else{
			return Input.GetButton(inputString) || Input.GetKey(inputKeycode) || Input.GetMouseButton(0);
		}
	}
	
	
	
	public override float CommandValue(){
		throw new System.NotImplementedException();
	}
	
	
}



//Cancel Command 
public class CancelCommand : InputCommand {
	private KeyCode inputKeycode = KeyCode.L;
	
	
	public CancelCommand(){
		
	}
	
	
	public override bool IsCommandDown(){
		
		//if button is not cross then the lobby select button is the circle button
		string inputString = "Circle";
		// Mirror of SelectCommand: Cancel uses Cross in Japan and Circle everywhere else. The
		// right mouse button is ignored on PC_GUI.
		if(GameUtil.CurrentRegion == GameRegion.GR_JAPAN){
			inputString = "Cross";
		}
		
		if(GameUtil.ThePlatForm == PlatFormTarget.PC_GUI){
			return Input.GetButtonDown(inputString) || Input.GetKeyDown(inputKeycode);
		}else{
			return Input.GetButtonDown(inputString) || Input.GetKeyDown(inputKeycode) || Input.GetMouseButtonDown(1);
		}
	}
	
	
	public override bool IsCommandUp(){
		
		//if button is not cross then the lobby select button is the circle button
		string inputString = "Circle";
		if(GameUtil.CurrentRegion == GameRegion.GR_JAPAN){
			inputString = "Cross";
		}
		
		if(GameUtil.ThePlatForm == PlatFormTarget.PC_GUI){
			return Input.GetButtonUp(inputString) || Input.GetKeyUp(inputKeycode);
		}else{
			return Input.GetButtonUp(inputString) || Input.GetKeyUp(inputKeycode) || Input.GetMouseButtonUp(1);
		}
	}
	
	public override bool IsCommand(){
		
		//if button is not cross then the lobby select button is the circle button
		string inputString = "Circle";
		if(GameUtil.CurrentRegion == GameRegion.GR_JAPAN){
			inputString = "Cross";
		}
		
		if(GameUtil.ThePlatForm == PlatFormTarget.PC_GUI){
			return Input.GetButton(inputString) || Input.GetKey(inputKeycode);
		}else{
			return Input.GetButton(inputString) || Input.GetKey(inputKeycode) || Input.GetMouseButton(1);
		}
	}
	
	
	
	public override float CommandValue(){
		throw new System.NotImplementedException();
	}
	
}


/****************************CARDMODE************************************************************************/



// L2 button is represented to the game as an input where a value > 0 is pressed.  
public class CardModeCommand: InputCommand{
	
	private ControllerConstraint down;
	private ControllerConstraint up;
	
	private string inputName = "L2";
	private KeyCode keyboardInput = KeyCode.LeftShift;
	private float delay = 0.25f;
	
	public CardModeCommand(){
		down = new ControllerConstraint();
		up = new ControllerConstraint();
		
		down.SetInputDelay(delay);
		up.SetInputDelay(delay);
		
	}
	
	 //*****FIXED THIS CODE TO NOT USE CONTROLLER CONSTRAINT CLASS... DOESNT FUNCTION PROPERLY IN THEORY
	public override bool IsCommandDown () {
		
		// An analog trigger counts as pressed above 0.8 and released below 0.2. The gap between
		// the two gives hysteresis. The shift key is read as held rather than as an edge, so this
		// returns true on every frame it is held.
		return ( Input.GetAxis(inputName) > 0.8f || Input.GetKey(keyboardInput));
	}
	
	
	public override bool IsCommandUp () {
		return ( Input.GetAxis(inputName) < 0.2f || Input.GetKeyUp(keyboardInput));
	}
	
	
	
	public override bool IsCommand () {
		return (Input.GetAxis(inputName) > 0);
	}
	
	/// <summary>
	/// The trigger axis wins whenever it is at or above 0.001. Otherwise the keyboard key maps to a
	/// full 1 or to 0, so keyboard use is binary.
	/// </summary>
	public override float CommandValue () {
		float temp = Input.GetAxis(inputName);
		
		//For some reason the joystick button is not eventing in the game, instead uses keyboard input
		if(temp < 0.001f){
			//if key pressed set to 1
			if(Input.GetKey(keyboardInput)){
				temp = 1.0f;
			}else{//if key not pressed reset 0
				temp = 0f;
			}
		}
		
		return temp;
	}
	
}



public class IncreaseSelectorMoveCommand: InputCommand{
	
	private ControllerConstraint down;
	private ControllerConstraint up;
	
	private string inputName = "R2";
	private KeyCode keyboardInput = KeyCode.LeftControl;
	private float delay = 0.25f;
	
	public IncreaseSelectorMoveCommand(){
		down = new ControllerConstraint();
		up = new ControllerConstraint();
		
		down.SetInputDelay(delay);
		up.SetInputDelay(delay);
		
	}
	
	//*****FIXED THIS CODE TO NOT USE CONTROLLER CONSTRAINT CLASS... DOESNT FUNCTION PROPERLY IN THEORY
	public override bool IsCommandDown () {
		
		// Same 0.8/0.2 trigger thresholds as CardModeCommand, with left control as the held
		// keyboard alternative.
		return ( Input.GetAxis(inputName) > 0.8f || Input.GetKey(keyboardInput));
	}
	
	
	public override bool IsCommandUp () {
		return ( Input.GetAxis(inputName) < 0.2f || Input.GetKeyUp(keyboardInput));
	}
	
	
	public override bool IsCommand () {
		return (Input.GetAxis(inputName) > 0);
	}
	
	public override float CommandValue () {
		throw new System.NotImplementedException();
	}
	
}


//Square Button
public class UseCardCommand: InputCommand{
	
	private string inputString = "Square";
	private KeyCode inputKeycode = KeyCode.J;
	
	public UseCardCommand(){
		
	}
	
	
	public override bool IsCommandDown () {
		return (Input.GetButtonDown(inputString) || Input.GetKeyDown(inputKeycode));
	}
	
	
	public override bool IsCommandUp () {
		return (Input.GetButtonUp(inputString) || Input.GetKeyUp(inputKeycode));
	}
	
	
	
	public override bool IsCommand () {
		return (Input.GetButton(inputString) || Input.GetKey(inputKeycode));
	}
	
	public override float CommandValue () {
		throw new System.NotImplementedException();
	}
	
}


//Triangle Button
public class MultiSelectionCommand: InputCommand{
	
	private string inputString = "Triangle";
	private KeyCode inputKeycode = KeyCode.I;
	
	public MultiSelectionCommand(){
		
	}
	
	
	public override bool IsCommandDown () {
		return (Input.GetButtonDown(inputString) || Input.GetKeyDown(inputKeycode));
	}
	
	
	public override bool IsCommandUp () {
		return (Input.GetButtonUp(inputString) || Input.GetKeyUp(inputKeycode));
	}
	
	
	
	public override bool IsCommand () {
		return (Input.GetButton(inputString) || Input.GetKey(inputKeycode));
	}
	
	public override float CommandValue () {
		throw new System.NotImplementedException();
	}
	
}



//Button is R1
public class NextFormationCommand: InputCommand{
	
	private string button = "R1";
	private KeyCode key = KeyCode.E;
	
	public NextFormationCommand(){
		
	}
	
	
	public override bool IsCommandDown () {
		return ( Input.GetButtonDown(button) || Input.GetKeyDown(key));
	}
	
	
	public override bool IsCommandUp () {
		return ( Input.GetButtonUp(button) || Input.GetKeyUp(key));
	}
	
	
	
	public override bool IsCommand () {
		return ( Input.GetButton(button) || Input.GetKey(key));
	}
	
	
	public override float CommandValue () {
		throw new System.NotImplementedException();
	}
	

}



// Button is L1
public class PreviousFormationCommand: InputCommand{
	
	private string button = "L1";
	private KeyCode key = KeyCode.Q;
	
	public PreviousFormationCommand(){
		
	}
	
	
	public override bool IsCommandDown () {
		return ( Input.GetButtonDown(button) || Input.GetKeyDown(key));
	}
	
	
	public override bool IsCommandUp () {
		return ( Input.GetButtonUp(button) || Input.GetKeyUp(key));
	}
	
	
	
	public override bool IsCommand () {
		return ( Input.GetButton(button) || Input.GetKey(key));
	}
	
	
	public override float CommandValue () {
		throw new System.NotImplementedException();
	}
	
}





// DPad Left 
public class PreviousCardCommand: InputCommand{
	
	
	private ControllerConstraint down;
	private ControllerConstraint up;
	
	
	private string inputName = "DpadX";
	
	private KeyCode keyboardInput = KeyCode.U;
	private float delay = 0.25f;
	
	
	public PreviousCardCommand(){
		down = new ControllerConstraint();
		up = new ControllerConstraint();
		
		down.SetInputDelay(delay);
		up.SetInputDelay(delay);
	}
	
	
	/// <summary>
	/// A held d-pad axis repeats at most once per ControllerConstraint delay, here 0.25 s. The
	/// keyboard key is edge-triggered and skips the throttle. It is only read when the axis is not
	/// pushed.
	/// </summary>
	public override bool IsCommandDown () {
		bool result = Input.GetAxis(inputName) < 0;
		
		if(result){
			if(down.SelectionAllowed){
				down.SetNextSelectionTime();
			}else{
				result = false;
			}
		}else{
			result = Input.GetKeyDown(keyboardInput);
		}
		
		return result;
	}
	
	
	public override bool IsCommandUp () {
		throw new System.NotImplementedException();
	}
	
	
	
	public override bool IsCommand () {
		return (Input.GetAxis(inputName) < 0 || Input.GetKey(keyboardInput));
	}
	
	
	public override float CommandValue () {
		throw new System.NotImplementedException();
	}
	
}



// DPad Right
public class NextCardCommand: InputCommand{
	
	
	private ControllerConstraint down;
	private ControllerConstraint up;
	
	
	private string inputName = "DpadX";
	private KeyCode keyboardInput = KeyCode.O;
	private float delay = 0.20f;
	
	public NextCardCommand(){
		
		down = new ControllerConstraint();
		up = new ControllerConstraint();
		
		down.SetInputDelay(delay);
		up.SetInputDelay(delay);
		
	}
	
	
	/// <summary>
	/// Uses a 0.20 s repeat, so the right direction can repeat faster than the 0.25 s left
	/// direction in PreviousCardCommand.
	/// </summary>
	public override bool IsCommandDown () {
		bool result = Input.GetAxis(inputName) > 0;
		
		if(result){
			if(down.SelectionAllowed){
				down.SetNextSelectionTime();
			}else{
				result = false;
			}
		}else{
			result = Input.GetKeyDown(keyboardInput);
		}
		
		return result;
	}
	
	
	public override bool IsCommandUp () {
		throw new System.NotImplementedException();
	}
	
	public override bool IsCommand () {
		return (Input.GetAxis(inputName) > 0 || Input.GetKey(keyboardInput));
	}
	
	
	public override float CommandValue () {
		throw new System.NotImplementedException();
	}
	
}



//DPAD Down 
public class CenterOnFormationCommand: InputCommand{
	
	
	private ControllerConstraint down;
	private ControllerConstraint up;
	
	private string inputName = "DpadY";
	
	private KeyCode keyboardInput = KeyCode.R;
	private float delay = 0.25f;
	
	
	public CenterOnFormationCommand(){
		down = new ControllerConstraint();
		up = new ControllerConstraint();
		
		down.SetInputDelay(delay);
		up.SetInputDelay(delay);
	}
	
	
	public override bool IsCommandDown () {
		bool result = Input.GetAxis(inputName) < 0;
		
		if(result){
			if(down.SelectionAllowed){
				down.SetNextSelectionTime();
			}else{
				result = false;
			}
		}else{
			result = Input.GetKeyDown(keyboardInput);
		}
		
		return result;
	}
	
	
	public override bool IsCommandUp () {
		throw new System.NotImplementedException();
	}
	
	
	
	public override bool IsCommand () {
		return (Input.GetAxis(inputName) < 0);
	}
	
	
	public override float CommandValue () {
		throw new System.NotImplementedException();
	}
	
}




//DPAD down
public class CardBelowCommand: InputCommand{
	
	
	private ControllerConstraint down;
	private ControllerConstraint up;
	
	private string inputName = "DpadY";
	
	private KeyCode keyboardInput = KeyCode.S;
	private float delay = 0.25f;
	
	
	public CardBelowCommand(){
		down = new ControllerConstraint();
		up = new ControllerConstraint();
		
		down.SetInputDelay(delay);
		up.SetInputDelay(delay);
	}
	
	
	public override bool IsCommandDown () {
		// The d-pad and the stick's Vertical axis share one throttle, so pushing both still yields
		// one step per delay.
		bool result = Input.GetAxis(inputName) < 0 || Input.GetAxis("Vertical") < 0;
		
		if(result){
			if(down.SelectionAllowed){
				down.SetNextSelectionTime();
			}else{
				result = false;
			}
		}else{
			result = Input.GetKeyDown(keyboardInput);
		}
		
		
		return result;
	}
	
	
	public override bool IsCommandUp () {
		throw new System.NotImplementedException();
	}
	
	
	
	public override bool IsCommand () {
		return (Input.GetAxis(inputName) < 0 || Input.GetKey(keyboardInput));
	}
	
	
	public override float CommandValue () {
		throw new System.NotImplementedException();
	}
}




// DPAD LEFT 
public class CardLeftCommand: InputCommand{
	
	
	private ControllerConstraint down;
	private ControllerConstraint up;
	
	private string inputName = "DpadX";
	
	private KeyCode keyboardInput = KeyCode.A;
	private float delay = 0.25f;
	
	
	public CardLeftCommand(){
		down = new ControllerConstraint();
		up = new ControllerConstraint();
		
		down.SetInputDelay(delay);
		up.SetInputDelay(delay);
		
	}
	
	
	public override bool IsCommandDown () {
		// The d-pad and the Horizontal stick share the same 0.25 s throttle. The A key is
		// edge-only.
		bool result = Input.GetAxis(inputName) < 0 || Input.GetAxis("Horizontal") < 0;
		
		if(result){
			if(down.SelectionAllowed){
				down.SetNextSelectionTime();
			}else{
				result = false;
			}
		}else{
			result = Input.GetKeyDown(keyboardInput);
		}
		
		return result;
	}
	
	
	public override bool IsCommandUp () {
		throw new System.NotImplementedException();
	}
	
	
	
	public override bool IsCommand () {
		return (Input.GetAxis(inputName) < 0 || Input.GetKey(keyboardInput));
	}
	
	
	public override float CommandValue () {
		throw new System.NotImplementedException();
	}
	
}




//DPAD RIGHT
public class CardRightCommand: InputCommand{
	
	
	private ControllerConstraint down;
	private ControllerConstraint up;
	
	private string inputName = "DpadX";
	
	private KeyCode keyboardInput = KeyCode.D;
	private float delay = 0.20f;
	
	
	public CardRightCommand(){
		down = new ControllerConstraint();
		up = new ControllerConstraint();
		
		down.SetInputDelay(delay);
		up.SetInputDelay(delay);
	}
	
	
	public override bool IsCommandDown () {
		// Uses a 0.20 s repeat against 0.25 s for CardLeftCommand.
		bool result = Input.GetAxis(inputName) > 0 || Input.GetAxis("Horizontal") > 0;
		
		if(result){
			if(down.SelectionAllowed){
				down.SetNextSelectionTime();
			}else{
				result = false;
			}
		}else{
			result = Input.GetKeyDown(keyboardInput);
		}
		
		return result;
	}
	
	
	public override bool IsCommandUp () {
		throw new System.NotImplementedException();
	}
	
	
	
	public override bool IsCommand () {
		return (Input.GetAxis(inputName) > 0 || Input.GetKey(keyboardInput));
	}
	
	
	public override float CommandValue () {
		throw new System.NotImplementedException();
	}
}


//DPAD Up 
public class CardAboveCommand: InputCommand{
	
	
	private ControllerConstraint down;
	private ControllerConstraint up;
	
	private string inputName = "DpadY";
	
	private KeyCode keyboardInput = KeyCode.W;
	private float delay = 0.20f;
	
	
	public CardAboveCommand(){
		down = new ControllerConstraint();
		up = new ControllerConstraint();
		
		down.SetInputDelay(delay);
		up.SetInputDelay(delay);
	}
	
	
	public override bool IsCommandDown () {
		bool result = Input.GetAxis(inputName) > 0 || Input.GetAxis("Vertical") > 0;
		
		
		if(result){
			if(down.SelectionAllowed){
				down.SetNextSelectionTime();
			}else{
				result = false;
			}
		}else{
			result = Input.GetKeyDown(keyboardInput);
		}
		
		return result;
	}
	
	
	public override bool IsCommandUp () {
		throw new System.NotImplementedException();
	}
	
	
	
	public override bool IsCommand () {
		return (Input.GetAxis(inputName) > 0 || Input.GetKey(keyboardInput));
	}
	
	
	public override float CommandValue () {
		throw new System.NotImplementedException();
	}
}



public class UnifiedHorizontalCommand : InputCommand{
	
	
	private float nextTime = -1.0f;
	private float delay = 0.125f;//.25 seemed to be a good number during testing
	
	
	public UnifiedHorizontalCommand(){
		 nextTime = Time.time;
	}	
	
	public override bool IsCommandDown () {
		throw new System.NotImplementedException();
	}
	
	public override bool IsCommandUp () {
		throw new System.NotImplementedException();
	}
	
	public override bool IsCommand () {
		throw new System.NotImplementedException();
	}
	
	/// <summary>
	/// Averages the d-pad and stick. Example: d-pad 1 with stick 0 gives 0.5, and both at 1 give 1.
	/// Outside the 0.125 s window it returns 0 even while held, so callers see a value at most
	/// about 8 times per second.
	/// </summary>
	public override float CommandValue () {
		if(Time.time > nextTime){
			nextTime = Time.time + delay;
			return (Input.GetAxis("DpadX") + Input.GetAxis("Horizontal"))/2 ;
		}else{
			return 0;
		}
	}
}



public class UnifiedVerticalCommand : InputCommand{
	private float nextTime = -1.0f;
	private float delay = 0.125f;//.25 seemed to be a good number during testing
	
	public UnifiedVerticalCommand(){
		 nextTime = Time.time;
	}	
	
	public override bool IsCommandDown () {
		throw new System.NotImplementedException();
	}
	
	public override bool IsCommandUp () {
		throw new System.NotImplementedException();
	}
	
	public override bool IsCommand () {
		throw new System.NotImplementedException();
	}
	
	/// <summary>
	/// Vertical twin of UnifiedHorizontalCommand, with the same averaging and the same 0.125 s
	/// throttle.
	/// </summary>
	public override float CommandValue () {
		if(Time.time > nextTime){
			nextTime = Time.time + delay;
			return (Input.GetAxis("DpadY") + Input.GetAxis("Vertical"))/2 ;
		}else{
			return 0;
		}
	}
}




public class JumpToEventCommand: InputCommand{
	
	
	private ControllerConstraint down;
	private ControllerConstraint up;
	
	private string inputName = "DpadY";
	
	private KeyCode keyboardInput = KeyCode.P;
	private float delay = 0.5f;
	
	
	public JumpToEventCommand(){
		down = new ControllerConstraint();
		up = new ControllerConstraint();
		
		down.SetInputDelay(delay);
		up.SetInputDelay(delay);
		
	}
	
	
	/// <summary>
	/// Shares the DpadY-up direction with the card selector, but repeats only every 0.5 s.
	/// </summary>
	public override bool IsCommandDown () {
		bool result = Input.GetAxis(inputName) > 0;
		
		if(result){
			if(down.SelectionAllowed){
				down.SetNextSelectionTime();
			}else{
				result = false;
			}
		}else{
			result = Input.GetKeyDown(keyboardInput);
		}
		
		return result;
	}
	
	
	public override bool IsCommandUp () {
		throw new System.NotImplementedException();
	}
	
	public override bool IsCommand () {
		throw new System.NotImplementedException();
	}
	
	
	public override float CommandValue () {
		throw new System.NotImplementedException();
	}
	
}



//these utility funcions act as a buffer... 
//they kind like anchors in a network of objects
//this helps performance by not attaching the CommandManager to a unity game object
//and on top of that it helps with being able to detect and do Game wide actions
//when a command is pressed.
public class DummyMonoBehaviour : MonoBehaviour{
	
	
}
