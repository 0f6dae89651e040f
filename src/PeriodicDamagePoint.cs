/*
 * Capture point whose structure lights up and takes the owner's colour once a team holds it.
 * SetTeam, called from the base coroutine, switches Activate on for any non-neutral team,
 * recolours the second material of each tristuff renderer, and drives the owner particle and the
 * monolith. OnCaptureTick plays the tick sound and slides a blue or red capping particle along the
 * path according to capture progress. On clients, Initialize registers a HUD icon that the base
 * class then colours and later removes.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class PeriodicDamagePoint : CapturePointVisualBase 
{
    [SerializeField]
    private GameObject CaptureIconPrefab;
    [SerializeField]
    private Floating_Monolith CapturePointMonolith;

    // The main animation of the structure comprise of 2 phases
    [SerializeField]
    private UIPlayTween animation;
    [SerializeField]
    private ParticleSystem[] activatedFire;

    [SerializeField]
    private MeshRenderer[] tristuff;

    [SerializeField]
    private ParticleSystem ownerEffect;

    [SerializeField]
    private lanlaTro.Path path;

    [SerializeField]
    private ParticleSystem blueCappingEffect;

    [SerializeField]
    private ParticleSystem redCappingEffect;
    /// <summary>
    /// Per-renderer material copies, index-aligned with tristuff; an entry stays null where the
    /// renderer is missing.
    /// </summary>
    Material[] colorChanging;

    #region unity-based methods
    // Use this for initialization
    void Start()
    {
        if (CapturePointMonolith != null)
            CapturePointMonolith.SetNeutral();

        colorChanging = new Material[tristuff.Length];

        for (int i = 0; i < tristuff.Length; i++)
        {
            if (tristuff[i] == null)
                continue;

            // Renderer.materials returns instanced copies, so recolouring affects only this
            // renderer; each renderer needs at least two materials.
            colorChanging[i] = tristuff[i].materials[1];
        }
    }

    // Update is called once per frame
    void Update()
    {
       
    }
    #endregion

    #region inherited methods
    public override void Initialize()
    {
        RegisterIcon();
    }

    public override void Activate(bool mode)
    {
        if (isActive != mode)
        {
            isActive = mode;

            if (symbolModel != null)
                symbolModel.SetActive(mode);

            if (mode)
            {
                for (int i = 0; i < activatedFire.Length; ++i)
                {
                    if (activatedFire[i] != null)
                        activatedFire[i].Play();
                }

                if (animation != null)
                    animation.PlayForward();

                // On activation the revealer turns on and DeactivatePoint runs, so the sleep
                // effects spawn and capture emission and audio stop when the point becomes owned.
                _cPropConfig.TheRevealer.isActive = true;

                DeactivatePoint();

            }
            else
            {
                for (int i = 0; i < activatedFire.Length; ++i)
                {
                    if (activatedFire[i] != null)
                        activatedFire[i].Stop();
                }

                if(animation != null)
                    animation.PlayReverse();

            }
        }
    }

    public override void SetTeam(CapturePointPropertyConfigurator.TeamType team)
    {
        // Neutral deactivates and any team activates; the isActive check in Activate keeps
        // repeated calls from replaying effects.
        Activate(team != CapturePointPropertyConfigurator.TeamType.Neutral);

        for (int i = 0; i < colorChanging.Length; ++i)
        {
            if (colorChanging[i] == null)
                continue;

            // Checked per material, so the owner effect is set and played once per non-null entry;
            // with no materials it is left untouched.
            if (team == CapturePointPropertyConfigurator.TeamType.Neutral)
            {
                colorChanging[i].color = Color.grey;
                ownerEffect.Stop();
            }

            if (team == CapturePointPropertyConfigurator.TeamType.Friendly)
            {
                colorChanging[i].color = ColorUtil.friendlyTeam;
                ownerEffect.startColor = ColorUtil.friendlyTeam;
                ownerEffect.Play(); // This is a bit problematic when server is running than client
            }

            if (team == CapturePointPropertyConfigurator.TeamType.Hostile)
            {
                colorChanging[i].color = ColorUtil.hostileTeam;
                ownerEffect.startColor = ColorUtil.hostileTeam;
                ownerEffect.Play();
            }
        }

        // The monolith mirrors the team state independently of the materials.
        if (CapturePointMonolith != null)
        {
            if (team == CapturePointPropertyConfigurator.TeamType.Neutral)
            {
                CapturePointMonolith.SetNeutral();
            }

            if (team == CapturePointPropertyConfigurator.TeamType.Friendly)
            {
                CapturePointMonolith.SetFriendly();
            }

            if (team == CapturePointPropertyConfigurator.TeamType.Hostile)
            {
                CapturePointMonolith.SetHostile();
            }
        }
    }

    public override void OnCaptureTick(float capStatus)
    {
        AudioManager.Singleton.PlaySFX(IngameOnlySFX.ControlPoint_Tick, audioSFX);
        if (blueCappingEffect != null && redCappingEffect != null)
        {
            // At exactly 0.5 the colour is the local team's, so a neutral point picks whichever
            // effect matches that colour.
            Color color = ClientManager.Singleton.TeamInControl != null ? ColorUtil.GetColor(ClientManager.Singleton.TeamInControl.TeamKey, ColorTarget.General) : Color.clear; // Neutral
            if (_cPropConfig.CaptureStatus > 0.5f)
            {
                color = ColorUtil.GetColor(TeamBaseEnum.Hostile, ColorTarget.General);
            }

            if (_cPropConfig.CaptureStatus < 0.5f)
            {
                color = ColorUtil.GetColor(TeamBaseEnum.Friendly, ColorTarget.General);
            }

            ParticleSystem targetfx = null;

            // Picks the effect by comparing colours, so this relies on GetColor returning exactly
            // friendlyTeam or hostileTeam.
            if (color == ColorUtil.friendlyTeam)
            {
                targetfx = blueCappingEffect;
                
            }
            else
                if (color == ColorUtil.hostileTeam)
                {
                    targetfx = redCappingEffect;
                   
                }

            // At neutral or full capture both effects stop; otherwise the chosen one plays.
            if (capStatus == 1 || capStatus == 0.5f || capStatus == 0)
            {
                blueCappingEffect.Stop();
                redCappingEffect.Stop();
            }
            else
            {
                targetfx.Play();
            }
            // Position along the path comes from the distance to neutral: status 0.25 or 0.75
            // passes 0.5, and full capture passes 1.
            float contrad = Mathf.Abs((_cPropConfig.CaptureStatus - 0.50f) / 0.50f);
            
            if (targetfx != null)
                targetfx.transform.position = path.GetPosition(contrad);
        }
    }

    public override void OnCapturedCallback(float capStatus)
    {
        blueCappingEffect.Stop();
        redCappingEffect.Stop();
    }

    public override void OnCapturerCountUpdate(short count)
    {
        CapturerUpdate(count);
    }
    #endregion

    #region auxiliary methods
    /// <summary>
    /// Client-only HUD icon setup; setting _captureHUDConfig here enables the base class's HUD gem
    /// updates and its removal in OnDestroy.
    /// </summary>
    void RegisterIcon()
    {
        if (GameUtil.IsServer())
            return;

        GameObject go = GameUtil.CreateGameObjectByPrefab(CaptureIconPrefab);
        _captureHUDConfig = go.GetComponent<CaptureHudConfig>();

        // Register game mechanic with HUD config, to be able to monitor state that is just related to HUD icons
        CaptureIconManager.Singleton.RegisterCPF(go, _cPropConfig.capturePointVisual);
        CaptureIconManager.Singleton.RegisterIcon(go);

        go.name = "CaptureIcon " + name ;

        // Starts neutral until the base coroutine's HUD step recolours it.
        _captureHUDConfig.InteriorGemSprite.color = ColorUtil.GetColor(TeamBaseEnum.ALL, ColorTarget.General); // Neutral
    }

    #endregion
}
