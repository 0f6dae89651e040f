/*
 * Drives one card panel of the in-game hand. The constructor instantiates the panel prefab under
 * CardRoot and parks it above the screen. The first OnGUI call then moves the panel to its slot
 * offset and adds a UIPanel if one is missing. SetCardInstance rebinds the panel to a card,
 * reparents it to CardRoot's parent, and sizes and places it by whether that card is the hand's
 * selected card. SetPositionX later replaces only the x coordinate.
 */
using UnityEngine;

public class CardVisualAgent
{
	float _xOffset;
	float _yOffset;
	
	public void OnGUI()
	{
		if(!_init)
		{
			Init();
		}
	}
	public GameObject SelfPanel;
	bool _init = false;
	GameObject CardRoot;
	Transform _panelTransform;
	
	/// <summary>
	/// visualIdx 0 to 4 gives an x offset of (idx - 2) * 90, from -180 to 180, centered on slot 2.
	/// </summary>
	public CardVisualAgent(int visualIdx, GameObject CardRoot)
	{
		this.CardRoot = CardRoot;
		SelfPanel = GameUtil.CreateGameObjectByPrefabPath("ClientSide/Cards/CardVisualPrefab");
		GameUtil.AssignChildParent(SelfPanel, CardRoot);
		
		_panelTransform = SelfPanel.transform;
		SelfPanel.tag = "InGameCameraTag";
		_panelTransform.position = Vector3.zero;
		_panelTransform.localScale = new Vector3(1, 1, 1);
		_yOffset = -Screen.height*0.25f;
		_xOffset = (visualIdx - 2) * 90;
		
		CardUIConfig cuc = SelfPanel.GetComponent<CardUIConfig>();
		TheCardConfig = cuc;
		// Parked at twice the screen height so the panel stays out of view until Init moves it
		// into its slot.
		_panelTransform.localPosition = new Vector3(0, Screen.height*2, 0);
	}
	public float CardWidth {get; set;}
	
	/// <summary>
	/// Runs once; an existing UIPanel is left as it is, and only a newly added one gets static
	/// widgets and depth 1.
	/// </summary>
	void Init ()
	{
		if(_init)
			return;
		
		_init = true;
		_panelTransform.localPosition = new Vector3(_xOffset, _yOffset, 0);
		
		if(SelfPanel.GetComponent(typeof(UIPanel)) != null)
			return;
		
		UIPanel up = SelfPanel.gameObject.AddComponent(typeof(UIPanel)) as UIPanel;
		up.widgetsAreStatic = true;
		
		up.depth = 1;
	}
	internal void CleanUp ()
	{

	}
	internal void OnDisconnect ()
	{
	}
	internal void ToUseHighlight (CardInstanceProperty cip)
	{
		if(cip == TheCard)
		{
			TheCardConfig.ShowTweenSelector(cip);
		}
	}
	internal void NotUsingCard ()
	{
		TheCardConfig.DisableTweenSelector();
	}
	
	CardUIConfig TheCardConfig;
	CardInstanceProperty TheCard;
	/// <summary>
	/// Rebinding, showing and reparenting happen only when the card changes, while scale, width and
	/// position are recomputed on every call.
	/// </summary>
	internal void SetCardInstance (CardInstanceProperty c, int idx)
	{
		if(TheCard != c)
		{
			GameUtil.SetActive(SelfPanel, true);
			TheCard = c;
			CardBase cb = c.TheCardContent;
			if(cb == null)
			{
				Debug.LogError("WHy am i null " + idx);
				return;
			}
			
			TheCardConfig.ShowCard(cb, idx==0);
			SelfPanel.name = "Card " + idx;
			
			GameUtil.AssignChildParent(SelfPanel, CardRoot.transform.parent.gameObject);
			_panelTransform.localScale = new Vector3(1, 1, 1);
			
		}
		
		// The selected card is scaled by 5/4.5 ≈ 1.11, raised 30 units and given width 100 instead
		// of 90, so the manager's packing widens its slot.
		if(c == CardHand.Singleton.SelectedCard)
		{
			_yOffset = -Screen.height*0.5f + 110;
			SelfPanel.transform.localScale = new Vector3(5f/4.5f, 5f/4.5f, 5f/4.5f);
			CardWidth= 100;
		}
		else
		{
			_yOffset = -Screen.height*0.5f + 80;
			SelfPanel.transform.localScale = new Vector3(1, 1, 1);
			CardWidth = 90;
		}
		
		
		// Provisional x; CardVisualManager overwrites it through SetPositionX right after this
		// call.
		_xOffset = (idx - 2) * 90;
		_panelTransform.localPosition = new Vector3(_xOffset, _yOffset, 0);
		
	}
	internal void Show (bool p)
	{
		GameUtil.SetActive(SelfPanel.gameObject, p);
	}
	

	internal void SetPositionX (float p)
	{
		Vector3 origin = _panelTransform.localPosition;
		_panelTransform.localPosition = new Vector3(p, origin.y, origin.z);
	}
}
