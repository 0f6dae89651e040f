/*
 * Formation controller: input strength sets only the forward speed, and input direction sets only
 * the facing. Speed is the larger absolute axis value capped at 1; for example, horizontal 0.6 and
 * vertical -0.8 give 0.8.
 */
using UnityEngine;

// Here we control the motion of our third person character.
class FormationThirdPersonController : ThirdPersonController
	{
		public FormationThirdPersonController(GameObject go) : base(go)
		{
		}

		public override void ComputeMovementDirection()
		{
			float inputLength = Mathf.Max( Mathf.Abs(verticalControl), Mathf.Abs(horizontalControl) );
			inputLength = Mathf.Min( inputLength, 1.0f );

			// This character is always going forward, so we'll just zero out movement side to side
			desiredMovement.x = 0;
			desiredMovement.y = 0;
			desiredMovement.z = inputLength;
		}

		public override void ComputeOrientation()
		{
			// (f.z, 0, -f.x) is the camera forward turned 90 degrees about Y to its right-hand
			// side; forward (0,0,1) gives (1,0,0). The sum is not normalized and is zero when
			// there is no input.
			Vector3 mySideways = new Vector3( this.cameraForward.z, 0, -this.cameraForward.x );
			this.desiredOrientation = (horizontalControl * mySideways) + (verticalControl * this.cameraForward);
		}
	}
