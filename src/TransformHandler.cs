/*
 * Syncs an object's position and heading without smoothing. On the server, net_PreWriteProperty
 * writes the position with a moved flag and a one-byte yaw before each property write. On the
 * client, the handlers snap the transform straight to each received position and yaw. Awake must
 * register the properties before the agent and the handlers are set up.
 */
using UnityEngine;

public class TransformHandler : MonoBehaviour,IPropertyWriter
{

    public PositionPropertyAgent PositionAgent;

    Rigidbody _rigidbody;
    public bool IsMoving;
    public Vector3 _lastPosition = Vector3.zero;

    private PropertyManager ThePropertyManager { get; set; }

    private void Awake()
    {
        _rigidbody = rigidbody;		

        ThePropertyManager = GetComponent(typeof(PropertyManager)) as PropertyManager;
        IPropertyConfigurator IPC = GetComponent(typeof(IPropertyConfigurator)) as IPropertyConfigurator;
        if (IPC != null)
        {
            IPC.RegisterProperties();
        }


        PositionAgent = new PositionPropertyAgent(ThePropertyManager);
        RegisterPropertyEvent();	
    }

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

  
    public void net_PreWriteProperty(uLink.NetworkMessageInfo info)
    {
		// The moved flag first comes from a position change of more than about 0.003 units. When a
		// rigidbody exists, its velocity overrides this, and only a speed above about 0.003
		// units/s counts.
		IsMoving = (_lastPosition- this.transform.position).sqrMagnitude > 0.00001f;
		_lastPosition = this.transform.position;

		//get the moving speed at one frame
		if(_rigidbody!= null) {
			IsMoving = _rigidbody.velocity.sqrMagnitude > 0.00001f;
		} 

		_lastPosition = this.transform.position;


		PositionAgent.WritePositionProperty(this.transform.position, IsMoving);
		

        DegreeYProperty degreeYProperty = ThePropertyManager.GetProperty(typeof(DegreeYProperty)) as DegreeYProperty;
        Quaternion transRot = this.transform.rotation;
        // Same byte packing as for formations: 180° becomes 127.5, truncated to 127.
        byte angleByte = (byte)(transRot.eulerAngles.y * 255 / 360);
        degreeYProperty.mDegree.Data = angleByte;
    }

    public void OnPositionUpdate(NetProperty np)
    {
		PositionAgent.OnPositionUpdate(np);
		
		this.gameObject.transform.position = PositionAgent.LatestPosition;
    }

    public void OnRotationUpdate(NetProperty np)
    {
		DegreeYProperty degreeYProperty = np as DegreeYProperty;
        // Pitch and roll are reset to zero; only the yaw is kept, in steps of about 1.4°.
        Vector3 receivedRot = new Vector3(0f, (float)degreeYProperty.mDegree.Data * 360f / 255f, 0f);
        this.gameObject.transform.rotation = Quaternion.Euler(receivedRot);
    }

}
