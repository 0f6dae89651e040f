/*
 * Vision capture point that lights up once a team holds it. SetTeam activates it for any
 * non-neutral team, tints the second material of each tristuff renderer, drives the owner particle
 * and always stops both capping effects. Activate plays or reverses the tweens, the fire particles
 * and the main animation. OnCaptureTick plays the tick sound and moves the blue or red capping
 * effect along the path according to capture progress. Initialize does nothing, so no HUD icon is
 * registered.
 */
using UnityEngine;

public class VisionRootPoint : CapturePointVisualBase
{
    // The main animation of the structure comprise of 2 phases
    [SerializeField]
    private UIPlayTween animation;
    
    [SerializeField]
    private ParticleSystem[] activatedFire;
    [SerializeField]
    private UITweener[] tweenVisual;

    [SerializeField]
    private MeshRenderer[] tristuff;
    /// <summary>
    /// Instanced copies of each renderer's second material, index-aligned with tristuff and filled
    /// in Start.
    /// </summary>
    Material[] colorChanging;

    [SerializeField]
    private ParticleSystem ownerEffect;

    [SerializeField]
    private lanlaTro.Path path;

    [SerializeField]
    private ParticleSystem blueCappingEffect;

    [SerializeField]
    private ParticleSystem redCappingEffect;

    #region unity-based methods
    // Use this for initialization
    void Start()
    {
        colorChanging = new Material[tristuff.Length];

        for (int i = 0; i < tristuff.Length; i++)
        {
            if (tristuff[i] == null)
                continue;

            // Renderer.materials returns per-renderer copies, so tinting them leaves shared
            // materials alone; every renderer needs at least two materials.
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
        
    }

    public override void Activate(bool mode)
    {
       
        // The change check keeps per-frame SetTeam calls from restarting the tweens and particles.
        if(isActive != mode)
        {
            isActive = mode;

            if(symbolModel != null)
                symbolModel.SetActive(mode);

            if(mode)
            {
                for (int i = 0; i < tweenVisual.Length; ++i)
                {
                    if (tweenVisual[i] != null)
                        tweenVisual[i].PlayForward();
                }

                for (int i = 0; i < activatedFire.Length; ++i)
                {
                    if(activatedFire[i] != null)
                        activatedFire[i].Play();
                }

                if (animation != null)
                    animation.PlayForward();

                // On activation, DeactivatePoint spawns the sleep effects and stops capture
                // emission and audio.
                DeactivatePoint();
            }
            else
            {
                for (int i = 0; i < tweenVisual.Length; ++i)
                {
                    if (tweenVisual[i] != null)
                        tweenVisual[i].PlayReverse();
                }

                for(int i = 0; i < activatedFire.Length; ++i)
                {
                    if(activatedFire[i] != null)
                    activatedFire[i].Stop();
                }

                if (animation != null)
                    animation.PlayReverse();
            }
        }
    }

    public override void SetTeam(CapturePointPropertyConfigurator.TeamType team)
    {
        // Neutral turns the point off; either team turns it on.
        Activate(team != CapturePointPropertyConfigurator.TeamType.Neutral);
        for (int i = 0; i < colorChanging.Length; ++i)
        {
            if (colorChanging[i] == null)
                continue;

            // Evaluated per material, so the owner effect is set once per non-null entry and left
            // untouched when all entries are null.
            if(team == CapturePointPropertyConfigurator.TeamType.Neutral)
            {
                colorChanging[i].color = Color.grey;
                ownerEffect.Stop();
            }

            if(team == CapturePointPropertyConfigurator.TeamType.Friendly)
            {
                colorChanging[i].color = ColorUtil.friendlyTeam;
                ownerEffect.startColor = ColorUtil.friendlyTeam;
                ownerEffect.Play();
            }

            if(team == CapturePointPropertyConfigurator.TeamType.Hostile)
            {
                colorChanging[i].color = ColorUtil.hostileTeam;
                ownerEffect.startColor = ColorUtil.hostileTeam;
                ownerEffect.Play();
            }
        }

        // The capping effects stop on every team update, not only when the team changes.
        blueCappingEffect.Stop();
        redCappingEffect.Stop();
    }

    public override void OnCaptureTick(float capStatus)
    {
        AudioManager.Singleton.PlaySFX(IngameOnlySFX.ControlPoint_Tick, audioSFX);

        if (blueCappingEffect != null && redCappingEffect != null)
        {
            // At exactly neutral the colour is the local team's, so the effect picked matches that
            // team.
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

            if (color == ColorUtil.friendlyTeam)
            {
                targetfx = blueCappingEffect;
                
            }
            else
                if (color == ColorUtil.hostileTeam)
                {
                    targetfx = redCappingEffect;
                    
                }

            // Neutral, or full capture either way, stops both effects; any partial status plays
            // the chosen one.
            if(capStatus == 1 || capStatus == 0.5f || capStatus == 0)
            {
                blueCappingEffect.Stop();
                redCappingEffect.Stop();
            }
            else
            {
               	targetfx.Play();
            }
            // 0 at neutral and 1 at full capture; for example, status 0.25 places the effect at
            // path position 0.5.
            float contrad = Mathf.Abs((_cPropConfig.CaptureStatus - 0.50f) / 0.50f); 
            
            if(targetfx != null)
                targetfx.transform.position = path.GetPosition(contrad);
        }
    }

    public override void OnCapturedCallback(float capStatus)
    {
        // Plays on this object's own audio component rather than on audioSFX.
        AudioManager.Singleton.PlaySFX(IngameOnlySFX.ControlPoint_Vision_Captured, audio);

        blueCappingEffect.Stop();
        redCappingEffect.Stop();
    }

    public override void OnCapturerCountUpdate(short count)
    {
        CapturerUpdate(count);
    }
    #endregion
}
