using UnityEngine;


public class Floating_Monolith : MonoBehaviour
{
	public float differenceHeight = 2f;
	public float speed = 2f;
	public float rotationRate = 20f;

	[SerializeField]
	private Material noTeam;

	[SerializeField]
	private Material hostileTeam;

	[SerializeField]
	private Material friendlyTeam;

	const float OneCycle = Mathf.PI * 2;

	float startHeight;
	float value;

	Transform _tran;
	private float _speedByPi;

	void Awake(){
		this._tran = this.transform;
		this._speedByPi = this.speed / Mathf.PI;
	}

	void Start(){
		this.startHeight = this.transform.localPosition.y;
	}

	void Update(){
		this._tran.Rotate(Vector3.up * Time.deltaTime * this.rotationRate);
		this.SineWaveVerticalMovement();
	}

	void SineWaveVerticalMovement(){

		//Move in a sine wave
		Vector3 localPosition = this._tran.localPosition;
		localPosition.y = this.startHeight
			+ Mathf.Sin(this.value) * this.differenceHeight;
		this._tran.localPosition = localPosition;
		
		
		//Move our value up the curve over time
		this.value += this._speedByPi * Time.deltaTime;
		
		//Correctly clamp around the PI*2 radians of a sinc wave
		//so that we don't have floating point errors with large values
		//of value;
		if (this.value > OneCycle){ 
			this.value -= OneCycle;
		}
	}

	// Call this method to Change object color in MiniMap
	public void SetFriendly(){
		if(this.renderer!=null){
			this.renderer.material=this.friendlyTeam;
		}
	}
	
	public void SetHostile(){
		if(this.renderer!=null){
			this.renderer.material=this.hostileTeam;
		}
	}

	public void SetNeutral(){
		if(this.renderer!=null){
			this.renderer.material = this.noTeam;
		}
	}
}
