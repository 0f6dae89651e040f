/*
 * Maps d-pad directions and the four face buttons to InputCommand objects that also accept
 * keyboard keys, so one action can come from a controller or a keyboard. The CommandManager
 * constructor registers each class under a SelectXFormation name and polls it through
 * GetCommandDown, GetCommandUp and GetCommand. The d-pad classes read the sign of an axis, so
 * their controller press test has no edge. The face-button classes use press and release edges for
 * both sources. None of them supports CommandValue; calling it throws.
 */
using UnityEngine;



//Uses the DpadY axis 
public class DPadUpButtonCommand : InputCommand{
	
	private KeyCode keyboardInput = KeyCode.W;
	
	public DPadUpButtonCommand(){}
	
	public override bool IsCommandDown () {
		// The axis half is true on every frame the pad is held up, because GetAxis reports a
		// level; the key half is true only on the frame W goes down. Callers that want one step
		// per press can pass consume to the manager, which blocks the command for 0.25 s after a
		// true read.
		return Input.GetAxis("DpadY") > 0 || Input.GetKeyDown(keyboardInput);
	}
	
	public override bool IsCommandUp () {
		// Only the key release is seen here; letting go of the d-pad never makes this true, since
		// the axis has no release edge.
		return Input.GetKeyUp(keyboardInput);
	}
		
	public override bool IsCommand () {
		return Input.GetAxis("DpadY") > 0 || Input.GetKey(keyboardInput);
	}
	
	public override float CommandValue () {
		throw new System.NotImplementedException();
	}
}



//Uses the DpadY axis 
public class DPadDownButtonCommand : InputCommand{
	
	private KeyCode keyboardInput = KeyCode.S;
	
	public DPadDownButtonCommand(){}
	
	public override bool IsCommandDown () {
		// Same as the up case with the sign flipped: a negative DpadY counts as pressed, and zero
		// counts as neither direction.
		return Input.GetAxis("DpadY") < 0 || Input.GetKeyDown(keyboardInput);
	}
	
	public override bool IsCommandUp () {
		return Input.GetKeyUp(keyboardInput);
	}
	
	public override bool IsCommand () {
		return Input.GetAxis("DpadY") < 0 || Input.GetKey(keyboardInput);
	}
	
	public override float CommandValue () {
		throw new System.NotImplementedException();
	}
}



//Uses the DpadX axis 
public class DPadLeftButtonCommand : InputCommand{
	
	private KeyCode keyboardInput = KeyCode.A;
	
	public DPadLeftButtonCommand(){}
	
	public override bool IsCommandDown () {
		// GetAxis gives a value from -1 to 1; a full left press at -1 passes, and rest at 0 fails.
		return Input.GetAxis("DpadX") < 0 || Input.GetKeyDown(keyboardInput);
	}
	
	public override bool IsCommandUp () {
		return Input.GetKeyUp(keyboardInput);
	}
	
	public override bool IsCommand () {
		return Input.GetAxis("DpadX") < 0 || Input.GetKey(keyboardInput);
	}
	
	public override float CommandValue () {
		throw new System.NotImplementedException();
	}
}



//Uses the DpadX axis 
public class DPadRightButtonCommand : InputCommand{
	
	private KeyCode keyboardInput = KeyCode.D;
	
	public DPadRightButtonCommand(){}
	
	public override bool IsCommandDown () {
		// Any positive DpadX passes, even a small value such as 0.1, because there is no
		// threshold.
		return Input.GetAxis("DpadX") > 0 || Input.GetKeyDown (keyboardInput);
	}
	
	public override bool IsCommandUp () {
		return Input.GetKeyUp(keyboardInput);
	}
	
	public override bool IsCommand () {
		return Input.GetAxis("DpadX") > 0 || Input.GetKey(keyboardInput);
	}
	
	public override float CommandValue () {
		throw new System.NotImplementedException();
	}
}



//Uses the Triangle Button 
//Binary Variable
//True = input,   False = No input
public class FaceButtonUpButtonCommand : InputCommand{
	
	private KeyCode keyboardInput = KeyCode.I;
	
	public FaceButtonUpButtonCommand(){}
	
	public override bool IsCommandDown () {
		return Input.GetButtonDown("Triangle") || Input.GetKeyDown(keyboardInput);
	}
	
	public override bool IsCommandUp () {
		// A release of either the named button or the key counts, and each is true only on the
		// frame it is let go.
		return Input.GetButtonUp("Triangle") || Input.GetKeyUp(keyboardInput);
	}
	
	public override bool IsCommand () {
		return Input.GetButton("Triangle") || Input.GetKey (keyboardInput);
	}
	
	public override float CommandValue () {
		throw new System.NotImplementedException();
	}
}



//Uses the Cross Button 
//Binary Variable
//True = input,   False = No input
public class FaceButtonDownButtonCommand : InputCommand{
	
	private KeyCode keyboardInput = KeyCode.K;
	
	public FaceButtonDownButtonCommand(){}
	
	public override bool IsCommandDown () {
		// Cross with K matches the keys SelectCommand uses outside the Japan region, but this
		// class has no region swap and no mouse button.
		return Input.GetButtonDown("Cross") || Input.GetKeyDown (keyboardInput);
	}
	
	public override bool IsCommandUp () {
		return Input.GetButtonUp("Cross") || Input.GetKeyUp(keyboardInput);
	}
	
	public override bool IsCommand () {
		return Input.GetButton("Cross") || Input.GetKey(keyboardInput);
	}
	
	public override float CommandValue () {
		throw new System.NotImplementedException();
	}
}



//Uses the Square Button 
//Binary Variable
//True = input,   False = No input
public class FaceButtonLeftButtonCommand : InputCommand{
	
	private KeyCode keyboardInput = KeyCode.J;
	
	public FaceButtonLeftButtonCommand(){}
	
	public override bool IsCommandDown () {
		return Input.GetButtonDown("Square") || Input.GetKeyDown (keyboardInput);
	}
	
	public override bool IsCommandUp () {
		return Input.GetButtonUp("Square") || Input.GetKeyUp(keyboardInput);
	}
	
	public override bool IsCommand () {
		return Input.GetButton("Square") || Input.GetKey(keyboardInput);
	}
	
	public override float CommandValue () {
		throw new System.NotImplementedException();
	}
}



//Uses the Circle Button 
//Binary Variable
//True = input,   False = No input
public class FaceButtonRightButtonCommand : InputCommand{
	
	private KeyCode keyboardInput = KeyCode.L;
	
	public FaceButtonRightButtonCommand(){}
	
	public override bool IsCommandDown () {
		// Circle with L matches the CancelCommand binding outside the Japan region; no region
		// check or mouse button applies here.
		return Input.GetButtonDown("Circle")  || Input.GetKeyDown (keyboardInput);
	}
	
	public override bool IsCommandUp () {
		return Input.GetButtonUp("Circle") || Input.GetKeyUp (keyboardInput);
	}
	
	public override bool IsCommand () {
		return Input.GetButton("Circle") || Input.GetKey(keyboardInput);
	}
	
	public override float CommandValue () {
		throw new System.NotImplementedException();
	}
}
