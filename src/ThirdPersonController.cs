/*
 * Abstract third-person movement. Each UpdateMovment call reads the Vertical and Horizontal axes
 * and lets the subclass fill desiredOrientation and desiredMovement relative to the flattened
 * camera forward. It then turns the player toward that orientation and eases velocity toward the
 * desired movement before translating. Subclasses supply only the two Compute methods.
 */
using UnityEngine;


abstract class ThirdPersonController
    : IController
{
    public const float maxRotationSpeed     = 270.0f;
    public const float maxForwardSpeed      = 2.0f;
    public const float maxBackwardSpeed     = 2.0f;
    public const float maxSidewaySpeed      = 2.0f;
    public const float maxVelocityChange    = 0.2f;
    public const float walkMultiplier       = 0.5f;
	
	public bool isDefaultWalk;
	




    protected Vector3       velocity;
    protected Vector3       desiredMovement;
    protected Vector3       desiredOrientation;

    protected bool          isMoving;
    protected float         verticalControl;
    protected float         horizontalControl;

    Camera activeCamera;

    protected Vector3       cameraForward;
    protected GameObject    player;
    public abstract void ComputeMovementDirection();
    public abstract void ComputeOrientation();



    public
    ThirdPersonController(GameObject go)
    {
        this.player             = go;
        this.activeCamera       = Camera.main;
        this.velocity           = new Vector3();
        this.desiredMovement    = new Vector3();
        this.desiredOrientation = new Vector3();
        this.isMoving           = false;
		this.isDefaultWalk      = false;
        this.verticalControl    = 0.0f;
        this.horizontalControl  = 0.0f;
    }

    

    public void
    UpdateNoSelected()
    {
        
    }

    public void
    UpdateMovment()
    {
        isMoving = false;
  
        verticalControl = Input.GetAxis("Vertical");
        horizontalControl = Input.GetAxis("Horizontal");

        if (verticalControl != 0.0f || horizontalControl != 0.0f)
		{
            isMoving = true;
		}
        else
        {
            // With no input, velocity drops to zero at once, with no easing.
            velocity = Vector3.zero;
            return;
        }
  


        // The camera's forward is flattened onto the horizontal plane and normalized for the
        // subclass Compute methods to use.
        cameraForward = this.activeCamera.transform.TransformDirection(Vector3.forward);
        cameraForward.y = 0.0f;
        cameraForward = cameraForward.normalized;


        this.ComputeOrientation();
        this.ComputeMovementDirection();



        if (desiredOrientation.sqrMagnitude > 0.0f)
        {
            // Rotation is capped at 270 degrees per second.
            player.transform.rotation = Quaternion.RotateTowards(player.transform.rotation,
                Quaternion.LookRotation(desiredOrientation, player.transform.up),
                maxRotationSpeed*Time.deltaTime);
        }
        

        if (desiredMovement.sqrMagnitude > 1.0f)
        {
            desiredMovement = desiredMovement.normalized;
        }



        // Shift inverts isDefaultWalk. With it set and no shift held, movement is halved; holding
        // shift then restores full speed.
        if ((Input.GetKey("left shift") || Input.GetKey("right shift")) != isDefaultWalk)
        {
            desiredMovement *= walkMultiplier;
        }



        velocity += this.GetVelocityChange();


        
        // Transform.Translate moves in the player's local space by default.
        player.transform.Translate(velocity * Time.deltaTime);
    }



    public bool  
    IsPlayerMoving()
    {
        return isMoving;
    }
	
	
    /// <summary>
    /// Returns a step toward the desired velocity of at most 0.2 per call. All three speeds are 2,
    /// so full input (0, 0, 1) from rest needs ten calls to reach (0, 0, 2). Sideways speed applies
    /// only when z is exactly zero.
    /// </summary>
    protected Vector3
    GetVelocityChange()
    {
        Vector3 desiredVelocity = new Vector3();


        if (desiredMovement.z > 0.0f)
        {
          desiredVelocity = desiredMovement * maxForwardSpeed;
        }
        else if (desiredMovement.z < 0.0f)
        {
            desiredVelocity = desiredMovement * maxBackwardSpeed;
        }
        else if(desiredMovement.x != 0.0f)
        {
            desiredVelocity = desiredMovement * maxSidewaySpeed;
        }

        Vector3 dv = desiredVelocity - this.velocity;

        if (dv.sqrMagnitude > maxVelocityChange * maxVelocityChange)
        {
            dv = dv.normalized * maxVelocityChange;
        }

        return dv;
    }
}
