/*
 * Drives the visuals of a capture point from its configurator's CaptureStatus, on both client and
 * server: 0.5 is neutral, values toward 1 take the hostile colour and values toward 0 take the
 * friendly colour. SetOwner stores the configurator, starts the UpdateCaptureVisualization
 * coroutine and then calls the subclass's Initialize. From then on the coroutine repaints the
 * countdown circle, the minimap rep and the HUD gem until the game stops running. Subclasses
 * supply Activate, SetTeam and the tick, captured and capturer-count callbacks, and call
 * CapturerUpdate and DeactivatePoint from them. OnDestroy removes the HUD icon that a subclass may
 * have registered into _captureHUDConfig.
 */
using System.Collections;
using UnityEngine;

public abstract class CapturePointVisualBase : MonoBehaviour 
{
    #region Controlling of Components in GameObject
    [SerializeField]
    protected GameObject baseModel;
    [SerializeField]
    protected GameObject symbolModel;
    [SerializeField]
    protected Renderer countDownVisual;
    [SerializeField]
    protected ParticleEmitter capturingEffect;
    [SerializeField]
    protected ParticleEmitter activeEffect;
    [SerializeField]
    protected GameObject[] OnAwakeInstantiateEffect;
    [SerializeField]
    protected GameObject[] OnSleepInstantiateEffect;
    [SerializeField]
    protected AudioSource audioSFX;
    [SerializeField]
    protected AudioSource audioCapturingPassive;
    [SerializeField]
    protected CapturePointMinimap minimapRep; // Minimap reps and circle hud icon should be in the same parent for material update and shared position purposes

    #endregion

    /// <summary>
    /// Current on/off state; the subclass Activate methods compare against it, so a repeated call
    /// with the same mode does nothing.
    /// </summary>
    protected bool isActive;
    /// <summary>
    /// When set, the coroutine takes the objective branch (availability and cooldown) instead of
    /// the capture-progress branch.
    /// </summary>
    protected bool isOneTime;
    /// <summary>
    /// Capturer count from the previous CapturerUpdate call, used to detect the moves from zero
    /// capturers to some and back.
    /// </summary>
    protected short contesters;

    protected CapturePointPropertyConfigurator _cPropConfig;
    protected CapturePointOwnerProperty _owner;
    protected CapturePointStatusProperty _status;
    protected CaptureHudConfig _captureHUDConfig;

    /// <summary>
    /// SetTeam is called on every coroutine pass for TRIFECTA and VISION points, which is why the
    /// subclasses guard Activate with isActive.
    /// </summary>
    public abstract void Activate(bool mode);
    public abstract void SetTeam(CapturePointPropertyConfigurator.TeamType team);
    public abstract void Initialize();

    //### Timer Callback Callups
    public abstract void OnCaptureTick(float capStatus);
    public abstract void OnCapturedCallback(float capStatus);
    public abstract void OnCapturerCountUpdate(short count);

    private void Start()
    {
        
    }

    private void OnDestroy()
    {
        // Only set when a subclass has registered an icon, as PeriodicDamagePoint does on clients;
        // the manager entry is removed together with this object.
        if (_captureHUDConfig != null)
            CaptureIconManager.Singleton.RemoveIcon(_captureHUDConfig.gameObject);
    }

    private void Update()
    {
        
    }

    //### Initializations
    public void SetOwner(CapturePointPropertyConfigurator cpf)
    {
        _cPropConfig = cpf;

        // With a null configurator nothing is started and Initialize is not called.
        if (_cPropConfig != null)
        {
            // Minimap subscription to vision properties
            if (minimapRep != null)
                minimapRep.Initialize(_cPropConfig.TheCapturePointType);

            // Value subscription
            StartCoroutine(UpdateCaptureVisualization());

            // You're late (I initialize after update Cap viz, because probably, preset will overriden init)
            Initialize();
        }
    }

    // For unit prefab mostly
    public void ShowMinimapRep(bool shown)
    {
        // Dereferences minimapRep directly, so it must be assigned before this is called.
        minimapRep.gameObject.SetActive(shown);
    }

    /// <summary>
    /// Tracks changes in the capturer count. The emitter and the passive loop only react when the
    /// point's owner team differs from the local player's team. Example: counts 0, 3, 2, 0 start
    /// emission at 3, leave it running at 2 and stop it at 0.
    /// </summary>
    protected void CapturerUpdate(short count)
    {
        // Add Capping effect
        if(_cPropConfig != null && _cPropConfig._ownerP.mTeam.Data != ClientManager.Singleton.TeamInControl.TeamNetId)
        if (capturingEffect != null)
        {
            if (contesters == 0  && count > contesters)
            {
                capturingEffect.emit = true;
                if (audioCapturingPassive != null)
                    audioCapturingPassive.Play();
            }

            if (contesters > 0 && count == 0)
            {
                capturingEffect.emit = false;
                if (audioCapturingPassive != null)
                    audioCapturingPassive.Stop();
            }
        }

        // Updated even when the effect branch is skipped, so later transitions are measured from
        // the true last count.
        contesters = count;
    }

    public string GetDebugString()
    {
        // Reads the countdown material's name, _Cutoff and _Color for debug output;
        // countDownVisual itself must be assigned.
        return "CD Mat: " + (countDownVisual.material != null ? countDownVisual.material.name : "[NULL]") + ", cutout: " + (countDownVisual.material == null ? "[ERROR]" : countDownVisual.material.GetFloat("_Cutoff").ToString() +
            ", color: " + (countDownVisual.material == null ? "[ERROR]" : countDownVisual.material.GetColor("_Color").ToString()));
    }

    IEnumerator UpdateCaptureVisualization()
    {
        if (_cPropConfig == null)
            yield return null;

        // Clients wait one second, then turn the revealer off if the point still sits at exactly
        // neutral.
        if (GameUtil.IsClient())
        {
            // If capture point is initially nuetral, it's probably still revealing
            yield return new WaitForSeconds(1);

            if (_cPropConfig.CaptureStatus == 0.5f)
            {
                _cPropConfig.TheRevealer.isActive = false;
            }
        }


        // this loop is executed while the game is running
        while (GameUtil.TheGameStatus == GameStatus.Running)
        {
            // Distance from neutral as a fraction: status 0.5 gives 0, 0.75 gives 0.5, and 0 or 1
            // give 1.
            float contrad = Mathf.Abs((_cPropConfig.CaptureStatus - 0.50f) / 0.50f);
            Color col = Color.white;

            if (!isOneTime)
            {
                if (_cPropConfig.CaptureStatus > 0.5f)
                {
                    col = ColorUtil.GetColor(TeamBaseEnum.Hostile, ColorTarget.General);
                }
   
                if (_cPropConfig.CaptureStatus < 0.5f)
                {
                    col = ColorUtil.GetColor(TeamBaseEnum.Friendly, ColorTarget.General);
                }

                // Inverted so the circle cutoff is 1 at neutral and falls toward 0 as one side
                // completes; for example, status 0.75 gives 0.5.
                contrad = 1.0f - contrad;

                // Updates 3d circle representation
                if (countDownVisual != null)
                {
                    Material mat = countDownVisual.material;
                    // A cutoff of exactly 0 is replaced by 0.001, so a point fully captured at
                    // status 0 or 1 uses 0.001.
                    mat.SetFloat("_Cutoff", contrad == 0 ? 0.001f : contrad);
                    mat.SetColor("_Color", col);
                }

                if (_cPropConfig.TheCapturePointType == CapturePointType.TRIFECTA ||
                    _cPropConfig.TheCapturePointType == CapturePointType.VISION) // CP only!
                {
                    // The point is friendly when the local team's net id minus one equals the
                    // status, e.g. team id 1 with status 0, or team id 2 with status 1. Otherwise
                    // a full 0 or 1 means hostile, and anything in between is neutral.
                    if (ClientManager.Singleton.TeamInControl.TeamNetId - 1 == _cPropConfig.CaptureStatus)                    {
                        SetTeam(CapturePointPropertyConfigurator.TeamType.Friendly);
                    }
                    else
                        if (_cPropConfig.CaptureStatus == 1.0f || _cPropConfig.CaptureStatus == 0.0f)
                        {
                            SetTeam(CapturePointPropertyConfigurator.TeamType.Hostile);
                        }
                        else
                        {
                            SetTeam(CapturePointPropertyConfigurator.TeamType.Neutral);
                        }
                }

                if (minimapRep != null)
                    minimapRep.UpdateValue(contrad, col);
            }
            else
                if (GameUtil.IsServer())
                {
                    UpdateObjectiveColorCut();
                }
                else if (GameUtil.IsClient())
                {
                    // Un-do the on/off all has to be synced
                    if (_cPropConfig.TheObjectivePointController.LatestKnownActive)
                    {
                        // Toggles only when the state differs, mirroring LatestKnownActive onto
                        // the minimap rep; minimapRep must be assigned on this path.
                        if (!minimapRep.gameObject.activeSelf)
                            minimapRep.gameObject.SetActive(true);
                    }
                    else
                    {
                        if (minimapRep.gameObject.activeSelf)
                            minimapRep.gameObject.SetActive(false);
                    }

                    // No CD for this one, so we just compare between active flag against its character
                    // visibility (vision for this specific CP)
                    if ((!_cPropConfig.Available && _cPropConfig.TheObjectivePointProperty.mDisplayCooldown.Data)
                        || (_cPropConfig.Available && _cPropConfig.IsVisibleInMap))
                    {
                        // The circle shows while the point is on cooldown with cooldown display
                        // on, or while it is available and visible on the map; otherwise it is
                        // hidden below.
                        UpdateObjectiveColorCut();
                    }
                    else
                        if (countDownVisual != null && countDownVisual.gameObject.activeSelf)
                        {
                            countDownVisual.gameObject.SetActive(false);
                        }
                }

            // Visuals and HUD alternate: the circle updates on one frame and the HUD gem on the
            // next, so each runs every other frame.
            yield return null;
            UpdateCaptureHUD();
            yield return null;
        }
    }

    /// <summary>
    /// Colours the HUD gem: the neutral colour at exactly 0.5, the team colour half-blended toward
    /// white while capture is partial, and the full team colour at 0 or 1. Example: status 0.8
    /// gives hostile mixed 50% with white, and status 1.0 gives pure hostile.
    /// </summary>
    void UpdateCaptureHUD()
    {

        if (_captureHUDConfig != null && _captureHUDConfig.InteriorGemSprite != null)
        {
            Color callColor = ColorUtil.GetColor(TeamBaseEnum.ALL, ColorTarget.General); // Neutral
            if (_cPropConfig.CaptureStatus > 0.5f)
            {
                if (_cPropConfig.CaptureStatus < 1.0f)
                {
                    callColor = Color.Lerp(ColorUtil.GetColor(TeamBaseEnum.Hostile, ColorTarget.General), Color.white, 0.5f);
                }
                else
                {
                    callColor = ColorUtil.GetColor(TeamBaseEnum.Hostile, ColorTarget.General);
                }

            }

            if (_cPropConfig.CaptureStatus < 0.5f)
            {
                if (_cPropConfig.CaptureStatus > 0.0f)
                {
                    callColor = Color.Lerp(ColorUtil.GetColor(TeamBaseEnum.Friendly, ColorTarget.General), Color.white, 0.5f);
                }
                else
                {
                    callColor = ColorUtil.GetColor(TeamBaseEnum.Friendly, ColorTarget.General);
                }
            }

            _captureHUDConfig.InteriorGemSprite.color = callColor;
        }
    }
    /// <summary>
    /// Objective variant of the circle update, used by one-time points.
    /// </summary>
    void UpdateObjectiveColorCut()
    {
        Color color = ColorUtil.GetColor(TeamBaseEnum.ALL, ColorTarget.General);
        float contrad = Mathf.Abs((_cPropConfig.CaptureStatus - 0.50f) / 0.50f);


        if (_cPropConfig.Available)
        {
            // Stamped on every available frame, so the fade below starts from the last moment the
            // point was available.
            _cPropConfig.TheObjectivePointController.ColorStartTime = Time.time;
            if (_cPropConfig.CaptureStatus > 0.5f)
            {
                color = ColorUtil.GetColor(TeamBaseEnum.Hostile, ColorTarget.General);
            }

            if (_cPropConfig.CaptureStatus < 0.5f)
            {
                color = ColorUtil.GetColor(TeamBaseEnum.Friendly, ColorTarget.General);
            }
        }
        else
        {
            // Fade time is capped at 2 seconds, so lerpTime / 2 runs from 0 to 1. One second after
            // the point becomes unavailable, the colour is halfway to grey.
            float lerpTime = Mathf.Min(Time.time - _cPropConfig.TheObjectivePointController.ColorStartTime, 2);
            color = Color.Lerp(ColorUtil.GetColor((TeamBaseEnum)(_cPropConfig.TheObjectivePointProperty.mLastCapturedTeam.Data + 1), ColorTarget.General), Color.grey, lerpTime / 2);
            // While the point is unavailable, the cut follows cooldown progress; for example,
            // cooldownTimer 3 of mCooldown 10 gives 0.3, which is inverted to 0.7 below.
            contrad = _cPropConfig.TheObjectivePointController.cooldownTimer / _cPropConfig.TheObjectivePointProperty.mCooldown.Data;
        }

        contrad = 1.0f - contrad;

        // Updates 3d circle representation
        if (countDownVisual != null )
        {
            // Re-shows the circle that the client branch may have hidden.
            if (!countDownVisual.gameObject.activeSelf)
                countDownVisual.gameObject.SetActive(true);

            countDownVisual.material.SetColor("_Color", color);
            countDownVisual.material.SetFloat("_Cutoff", contrad == 0 ? 0.001f : contrad);
        }

        if (minimapRep != null)
            minimapRep.UpdateValue(contrad, color);
    }

    protected void DeactivatePoint()
    {
        // Spawns each sleep effect as a child 1.5 units above the point, then silences any capture
        // feedback that CapturerUpdate started. Only entries of OnSleepInstantiateEffect may be
        // null, not the array itself.
        if (OnSleepInstantiateEffect.Length > 0)
        {
            for (int i = 0; i < OnSleepInstantiateEffect.Length; ++i)
            {
                if (OnSleepInstantiateEffect[i] != null)
                {
                    GameObject effectInstance = (GameObject)Instantiate(OnSleepInstantiateEffect[i]);
                    if (effectInstance != null)
                    {
                        effectInstance.transform.parent = transform;
                        effectInstance.transform.localPosition = Vector3.up * 1.5f;
                    }
                }
            }
        }


        if (audioCapturingPassive != null)
        {
            audioCapturingPassive.Stop();
        }

        if (capturingEffect != null)
        {
            capturingEffect.emit = false;
        }
    }
}
