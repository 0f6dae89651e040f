using UnityEngine;

/// <summary>
/// This class describes an injectable single input command.  This class should
/// be sub-classed for different types of input.
/// </summary>
[System.Serializable]
public abstract class InputCommand
{
	/// <summary>
	/// Signal whether the command is a digital or analog value.
	/// </summary>
	public enum SignalType { Digital, Analog };

	/// <summary>
	/// Metadata field that must be set by the InputManager.  This signals whether or not
	/// the command has been injected from an external source.  This gives the InputManager
	/// the opportunity to ignore injected input during a frame if it has not yet been consumed.
	/// </summary>
	public bool injected = false;
	
	/// <summary>
	/// Metadata field that must be set by the InputManager.  This signals whether or not
	/// the command has been consumed this frame.  The InputManager is responsible for flipping
	/// this bit on any command objects and resetting the flag at the end of every frame.
	/// </summary>
	public bool consumed = false;

	/// <summary>
	/// All subclasses should override this field with its own value.
	/// </summary>
	protected SignalType inputType;

	/// <summary>
	/// Queries whether or not the requested action was started this frame.
	/// </summary>
	/// <returns>True if the action is new this frame and should be taken, false otherwise.</returns>
    public abstract bool IsCommandDown();
   
	/// <summary>
	/// Queries whether or not the requested action was completed this frame.
	/// </summary>
	/// <returns>True if the action was just completed and should be handled as such, false otherwise.</returns>
    public abstract bool IsCommandUp();

	/// <summary>
	/// Queries whether or not the requested action is ongoing.
	/// </summary>
	/// <returns>True if the action has been taken prior to this frame and should still be handled as such, false otherwise.</returns>
    public abstract bool IsCommand();
	
	/// <summary>
	/// If the command represents an analog command, this method returns the value of the command.
	/// </summary>
	/// <returns>The analog value of the command.</returns>
    public abstract float CommandValue();
}
