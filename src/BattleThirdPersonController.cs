/*
 * Battle-mode controller: movement copies the raw horizontal and vertical inputs onto the X and Z
 * of desiredMovement with no camera rotation, while facing always follows the camera's forward
 * vector.
 */
using UnityEngine;

	// Here we control the motion of our third person character.
	class BattleThirdPersonController : ThirdPersonController
	{
		public BattleThirdPersonController(GameObject go) : base(go)
		{
		}
		
		//Battle mode - controlled straight up, generates direction based on camera
		public override void ComputeMovementDirection()
		{
			desiredMovement.x = horizontalControl;
			desiredMovement.y = 0.0f;
			desiredMovement.z = verticalControl;
		}

		public override void ComputeOrientation()
		{
			desiredOrientation = this.cameraForward;
		}
	}
