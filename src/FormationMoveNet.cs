/*
 * Keeps a networked formation's position and heading in step between server and client. On the
 * server, the property manager calls net_PreWriteProperty before each write, which packs the
 * NavMeshAgent speed, a moved flag, the position and a one-byte yaw into properties. On the
 * client, OnPositionUpdate and OnRotationUpdate store the latest values with a timestamp pushed
 * interpolationBackTimeMs ahead, and FixedUpdate calls UpdateState to turn that state into a
 * rigidbody velocity and a damped rotation. LateUpdate then pins the client's height to the
 * formation nav mesh layer. Awake must run first, because the properties must be registered before
 * the handlers hook them.
 */
using UnityEngine;

[AddComponentMenu("uLink Utilities/Smooth Rigidbody (Improved)")]
public class FormationMoveNet :  MonoBehaviour, IPropertyWriter
{
    /// <summary>
    /// Gap in world units beyond which UpdateState snaps straight to the target instead of moving
    /// there.
    /// </summary>
    public float maxDistanceError = 8.0f;
    /// <summary>
    /// Added to each update's server time, so a received state counts as being in the future for
    /// this long (0.2 s by default) and the client keeps interpolating toward it.
    /// </summary>
    public float interpolationBackTimeMs = 200.0f;
    /// <summary>
    /// Once network time is this far past a state's timestamp, UpdateState stops treating the state
    /// as fresh and starts pushing its timestamp forward each step.
    /// </summary>
    public float maxExtrapolationTimeMs = 500.0f;
    /// <summary>
    /// Lerp weight kept on the current rotation at each physics step.
    /// </summary>
    public float rotationDamping = 0.85f;

    private bool firstState = true;
    /// <summary>
    /// Latest position, rotation and timestamp from the server; a timestamp of zero means nothing
    /// has arrived yet, and FixedUpdate then skips smoothing.
    /// </summary>
    private State _mostCurrentReceivedState = new State();
    private Vector3 targetDir;
    /// <summary>
    /// Set by UpdateState; below 0.1, FixedUpdate stops the rigidbody.
    /// </summary>
    private float targetDistance;

    // Stores the optimal smoothing speed (how fast we should be moving) as an absolute number.
    private Vector3 optimalSmoothVelocity;
    /// <summary>
    /// _curRot is the smoothed heading applied to the transform; _targetRot is the last received
    /// heading that it is eased toward.
    /// </summary>
    private Quaternion _curRot;
    private Quaternion _targetRot;

    // Cached Transform of this game object.
    Transform cachedTrans;
    // Cached Rigidbody of this game object.
    Rigidbody _rigidbody;

    private class State
    {
        public double timestamp; // Network.time from the time of capture (in the past by definition).
        public Vector3 pos;
        public Quaternion rot;
    }

    /// <summary>
    /// Wraps the position properties; its PLevels decide which property types the client listens
    /// to.
    /// </summary>
    public PositionPropertyAgent PositionAgent;

    /// <summary>
    /// Desired facing as a byte, written by UpdateDestRot; FixedUpdate treats 0 as no destination.
    /// </summary>
    private DestDegreeYProperty _destDegreeYProperty;
    private FormationPropertyConfigurator _fpc;
    private Formation _formation;
    private ClientFormationControl _cfc;
    private ClientFormationEngagementData _combatData;

    /// <summary>
    /// Holds the speed byte; on the client, a value of zero lets UpdateState stop a stale
    /// formation.
    /// </summary>
    private AnimateSpeedProperty TheAnimateSpeedProperty;
    //将服务器的动画数据传输到client

    [SerializeField]
    private Vector3 ServerAnimation;


    [SerializeField]
    private float ServerMoveSpeed;

    //用来 服务器 控制是否播放动画
    public bool IsMoving;

    /// <summary>
    /// Fetched in Awake, on the server and the client alike.
    /// </summary>
    private DegreeYProperty TheRotationProperty;


    private UnityEngine.NavMeshAgent TheNavAgent;

    public PropertyManager ThePropertyManager { get; private set; }

    /// <summary>
    /// Order matters: the configurator must register properties before PositionPropertyAgent is
    /// built and the handlers are attached, and the properties looked up below must already exist.
    /// </summary>
    private void Awake()
    {
        cachedTrans = transform;
        _rigidbody = rigidbody;
        if (TheNavAgent == null)
        {
            TheNavAgent = GetComponent(typeof(UnityEngine.NavMeshAgent)) as UnityEngine.NavMeshAgent;
        }
        _curRot = cachedTrans.rotation;

        ThePropertyManager = GetComponent(typeof(PropertyManager)) as PropertyManager;
        IPropertyConfigurator IPC = GetComponent(typeof(IPropertyConfigurator)) as IPropertyConfigurator;
        if (IPC != null)
        {
            IPC.RegisterProperties();
        }

        PositionAgent = new PositionPropertyAgent(ThePropertyManager);
        RegisterPropertyEvent();
        TheAnimateSpeedProperty = ThePropertyManager.GetProperty(typeof(AnimateSpeedProperty)) as AnimateSpeedProperty;
        if (_destDegreeYProperty == null)
        {
            _destDegreeYProperty = ThePropertyManager.GetProperty(typeof(DestDegreeYProperty)) as DestDegreeYProperty;
        }
        TheRotationProperty = ThePropertyManager.GetProperty(typeof(DegreeYProperty)) as DegreeYProperty;
        _fpc = GetComponent(typeof(FormationPropertyConfigurator)) as FormationPropertyConfigurator;
        // _fpc is used without a null check, so a FormationPropertyConfigurator is required on
        // this object.
        _formation = _fpc.TheFormation;
        _cfc = GetComponent(typeof(ClientFormationControl)) as ClientFormationControl;
        if (_cfc != null)
        {
            _combatData = _cfc.TheCombatData;
        }
    }

    /// <summary>
    /// The server feeds the properties before each write; the client instead listens for rotation
    /// and for every position property type that the agent uses.
    /// </summary>
    public void RegisterPropertyEvent()
    {
        if (GameUtil.IsServer())
        {
            ThePropertyManager.RegisterPreServerWriteEvent(this);
        }
        else
        {
            ThePropertyManager.AddPropertyHandler(typeof(DegreeYProperty), OnRotationUpdate);

            for (int i = 0; i < PositionAgent.PLevels.Count; i++)
            {
                ThePropertyManager.AddPropertyHandler(PositionAgent.PLevels[i].GetType(), OnPositionUpdate);
            }
        }
    }

    [SerializeField]
    private Vector3 _lastPosition = Vector3.zero;
    private bool firstPositionUpdate = true;
    private bool firstPoseUpdate = true;


    //1. Client 收到之后 再播放
    //2. Server 收到之后 停止或者开始播放

    private void UpdateAnimationSpeed()
    {
        // Rounds the speed up to a whole number using tenths: 2.34 gives 23, and 23 / 10 = 2 with
        // remainder 3, so the result is 3; 2.0 gives exactly 2; anything under 0.1 gives 0.
        int ServerMoveSpeedInt = (int)(ServerMoveSpeed * 10.0f);
        int NewBlendSpeed = ServerMoveSpeedInt / 10;
        if (ServerMoveSpeedInt % 10 != 0)
        {
            NewBlendSpeed++;
        }
        // The byte cast keeps only the low eight bits, so speeds above 255 wrap around.
        TheAnimateSpeedProperty.mSpeed.Data = (byte)NewBlendSpeed;
    }

    public void net_PreWriteProperty(uLink.NetworkMessageInfo info)
    {
        ServerAnimation = TheNavAgent.velocity;
        ServerMoveSpeed = ServerAnimation.magnitude;

        // True when the object moved more than 0.1 units (0.01 squared) since the previous write.
        IsMoving = (_lastPosition - cachedTrans.position).sqrMagnitude > 0.01f;
        UpdateAnimationSpeed();
        _lastPosition = cachedTrans.position;
        PositionAgent.WritePositionProperty(cachedTrans.position, IsMoving);
        if (TheRotationProperty == null)
        {
            TheRotationProperty = ThePropertyManager.GetProperty(typeof(DegreeYProperty)) as DegreeYProperty;
        }
        Quaternion SelfRot = cachedTrans.rotation;
        // Packs the yaw into a byte: 90° gives 63.75, truncated to 63, which the client reads back
        // as about 88.9°, so headings move in steps of about 1.4°.
        byte angleByte = (byte)(SelfRot.eulerAngles.y * 255 / 360);
        TheRotationProperty.mDegree.Data = angleByte;
    }

    public void OnPositionUpdate(NetProperty np)
    {
        PositionAgent.OnPositionUpdate(np);


        // On the first update, jump to the received position and warp the NavMeshAgent there so
        // the agent and the transform agree.
        if (firstPositionUpdate)
        {
            cachedTrans.position = PositionAgent.LatestPosition;
            firstPositionUpdate = false;
            TheNavAgent.Warp(cachedTrans.position);
        }

        if (PositionAgent.PositionUpdated)
        {
            _mostCurrentReceivedState.pos = PositionAgent.LatestPosition;
        }
        // The timestamp is refreshed even when the agent reports no position change, so the state
        // stays fresh.
        _mostCurrentReceivedState.timestamp = np.LastUpdateTime + interpolationBackTimeMs / 1000.0f;
    }

    public Vector3 TargetPosition
    {
        get
        {
            return PositionAgent.LatestPosition;
        }
    }

    public void OnRotationUpdate(NetProperty np)
    {
        DegreeYProperty degreeYProperty = np as DegreeYProperty;
        Vector3 TempRot = _mostCurrentReceivedState.rot.eulerAngles;
        // Only the yaw is replaced; x and z are kept from the previous state's rotation.
        TempRot = new Vector3(TempRot.x, degreeYProperty.mDegree.Data * 360f / 255f, TempRot.z);
        _mostCurrentReceivedState.rot = Quaternion.Euler(TempRot);
        _mostCurrentReceivedState.timestamp = degreeYProperty.LastUpdateTime + interpolationBackTimeMs / 1000.0f;
        if (firstPoseUpdate)
        {
            cachedTrans.rotation = _mostCurrentReceivedState.rot;
            firstPoseUpdate = false;
        }
    }

    public void UpdateDestRot(DestDegreeYCmd p)
    {
        _destDegreeYProperty.mDegree.Data = p.mDegree.Data;
    }


    private void UpdateState()
    {
        // The first time any update has arrived: snap to the target and zero the distance.
        if (_mostCurrentReceivedState.timestamp != 0 && firstState)
        {
            firstState = false;
            targetDistance = 0.0f;
            cachedTrans.position = TargetPosition;
        }

        // Stale when more than 60 rendered frames have passed since the last position update.
        bool InDeadOn = (Time.frameCount - PositionAgent.LastUpdateFrame) > 60;

        // This is an exact equality test, so even tiny float differences keep the smoothing
        // running.
        if (cachedTrans.position == TargetPosition)
        {
            return;
        }

        // Only the horizontal offset counts for the stop test; LateUpdate sets the height.
        Vector3 Temp = (cachedTrans.position - TargetPosition);
        Temp.y = 0;

        //不知道为什么会 0.000001 的时候 还是一直在prediction
        if (InDeadOn && Temp.sqrMagnitude < (0.3f * 0.3f) && TheAnimateSpeedProperty.mSpeed.Data == 0)
        {
            // All three conditions must hold (stale, within 0.3 units horizontally, speed byte 0)
            // before the formation is treated as arrived and stopped.
            IsMoving = false;
            targetDistance = 0.0f;
            return;
        }
        IsMoving = true;

        // Positive while the latest state is still within its interpolationBackTimeMs window.
        float predictionTime = (float)(_mostCurrentReceivedState.timestamp - uLink.Network.time); // Timestamp delta from current time.
        Vector3 targetPosition;
        if (predictionTime > 0) //Interpolate
        {
            targetPosition = TargetPosition;
        }
        else if (predictionTime <= 0 && maxExtrapolationTimeMs / 1000.0f > (uLink.Network.time - _mostCurrentReceivedState.timestamp)) //Extrapolate
        {
            // To prevent the game object from shooting off into space, if no new packets are received in a while,
            // we must cap our prediction to a maximum amount of time. This amount is configured through 
            // MaxExtrapolationTimeMs.
            targetPosition = TargetPosition;
        }
        else// You can't reach the point where you get the packet, so you just move alone
        {
            // Past the extrapolation limit. Both this timestamp and network time advance about one
            // physics step per call, so the gap stays roughly constant until a new update resets
            // the timestamp.
            targetPosition = TargetPosition;
            // Increment the moment we started extrapolating.
            // This way, we can adjust how fast we are supposed to move along the extrapolated
            // path in upcoming network packeges.
            _mostCurrentReceivedState.timestamp += Time.fixedDeltaTime;
            _mostCurrentReceivedState.pos = targetPosition;
        }

        // Rotation interpolation
        _targetRot = _mostCurrentReceivedState.rot;

        // Simulate forward in time according to received direction and speed.
        Vector3 predictionPosition = (targetPosition - cachedTrans.position);
        // Distance left to the target, in world units.
        float speed = predictionPosition.magnitude;
        // Either we need to catch up the time difference
        if (predictionTime > Time.fixedDeltaTime) // dt is the time it takes to execute ONE physics frame.
        {
            // Catch up
            targetDistance = (speed * predictionTime) / Time.fixedDeltaTime;
            // This velocity covers the offset exactly when predictionTime runs out: 1 unit off
            // with 0.1 s left gives 10 units/s, and targetDistance = 1 × 0.1 / 0.02 = 5 at a 0.02
            // s step.
            optimalSmoothVelocity = predictionPosition / (float)predictionTime;
        }
        else // or we will be moving
        {
            // Near or past the timestamp, the offset itself is used as a per-second velocity, so
            // the gap closes in about one second and the motion slows as the gap shrinks.
            targetDistance = speed;
            optimalSmoothVelocity = predictionPosition;
        }

        // Completely cut and run if too far away.
        // Zero out target distance, meaning we will not be moving anywhere.
        if (speed > maxDistanceError)
        {
            // With the default of 8, a 10-unit gap snaps instead of sliding; a zero distance makes
            // FixedUpdate stop the body.
            targetDistance = 0;
            cachedTrans.position = targetPosition;
        }
    }

    /// <summary>
    /// When idle, turns the formation toward its destination heading. Then, once a controlled army
    /// exists and an update has arrived, it smooths the rotation and sets the rigidbody velocity
    /// from UpdateState.
    /// </summary>
    private void FixedUpdate()
    {
        if (!IsMoving)
        {
            if (GameUtil.IsServer())
            {
                // Server side: acts only when the formation has no target formation and a
                // destination byte above 0 is set; the byte is converted back to yaw and applied
                // directly.
                if (_formation.targetFormation == null && TheRotationProperty != null && _destDegreeYProperty.mDegree.Data > 0)
                {
                    TheRotationProperty.mDegree.Data = _destDegreeYProperty.mDegree.Data; // 服务器处于站立状态，面向这目标方向转动
                    Vector3 TempRot = _mostCurrentReceivedState.rot.eulerAngles;
                    TempRot = new Vector3(TempRot.x, TheRotationProperty.mDegree.Data * 360f / 255f, TempRot.z);
                    _mostCurrentReceivedState.rot = Quaternion.Euler(TempRot);
                    cachedTrans.rotation = _mostCurrentReceivedState.rot;
                }
            }
            else
            {
                // Client side: following formations face the destination heading; any other attack
                // method faces _cfc.targetPos.
                if (_combatData.AttackMethod == EngagementType.None)
                {
                    if (TheRotationProperty != null && _destDegreeYProperty.mDegree.Data > 0)
                    {
                        TheRotationProperty.mDegree.Data = _destDegreeYProperty.mDegree.Data; // 客户端处于站立状态，面向这目标方向转动
                        Vector3 TempRot = _mostCurrentReceivedState.rot.eulerAngles;
                        TempRot = new Vector3(TempRot.x, TheRotationProperty.mDegree.Data * 360f / 255f, TempRot.z);
                        _mostCurrentReceivedState.rot = Quaternion.Euler(TempRot);
                        cachedTrans.rotation = _mostCurrentReceivedState.rot;
                    }
                }
                else
                {
                    //if new target is not set, action is not clean yet, we will be stucking in moving
                    cachedTrans.LookAt(_cfc.targetPos);
                }
            }
        }

        // With no army under local control, smoothing is skipped entirely.
        if (ClientManager.Singleton.ArmyInControl == null)
        {
            return;
        }

        if (_mostCurrentReceivedState.timestamp == 0)
            return;

        UpdateState(); // Compute received position, rotaion, currenttime


        //Interpolate rotation
        if (_targetRot != _curRot)
        {
            // Lerp(target, current, 0.85) lands 85% of the way toward the current rotation, so
            // each step closes 15% of the remaining angle toward the target.
            _curRot = Quaternion.Lerp(_targetRot, _curRot, rotationDamping);
            cachedTrans.rotation = _curRot;
        }


        // Stop the object if prediction timestamp + prediction caught up with the network timestamps
        if (targetDistance < 0.1f)
        {
            _rigidbody.velocity = Vector3.zero;
            return;
        }

        // Alway move along the vector we are suppose to be moving  
        _rigidbody.velocity = optimalSmoothVelocity;
    }


    private int navLayer;
    private void LateUpdate()
    {
        // Only the client application adjusts the height.
        if (GameUtil.TheApplication != ApplicationEnum.CLIENT)
        {
            return;
        }
        UnityEngine.NavMeshHit AdjustToNavMesh;
        AdjustToNavMesh = new UnityEngine.NavMeshHit();
        // The mask is fetched once; 0 marks it as not yet fetched.
        if (navLayer == 0)
        {
            navLayer = GameUtil.GetNavigationLayerMask(NavigationLayerEnum.FormationLayer);
        }
        // Finds the nearest nav mesh point within 50 units on the formation layer and copies only
        // its height, leaving x and z to the smoothing.
        UnityEngine.NavMesh.SamplePosition(cachedTrans.position, out AdjustToNavMesh, 50.0f, navLayer);
        cachedTrans.position = new Vector3(cachedTrans.position.x, AdjustToNavMesh.position.y, cachedTrans.position.z);
    }
}
