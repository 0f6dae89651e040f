/*
 * Health capture point that only toggles its symbol and active particle, plays a captured sound
 * and forwards capturer counts to the shared capture emitter. It ignores team changes and capture
 * ticks.
 */
using System.Runtime.CompilerServices;
using UnityEngine;
using uLink;

public class HealthItemPoint : CapturePointVisualBase
{
    [SerializeField]
    private ParticleSystem activeParticleEffect;

    #region unity-based methods
    // Use this for initialization
    void Start()
    {
       
    }

    // Update is called once per frame
    void Update()
    {
       
    }
    #endregion

    #region inherited methods
    public override void Initialize()
    {
        // isActive is forced true so that Activate(false) passes its change check, hides the
        // symbol, stops the particles and runs DeactivatePoint, leaving the point off at start.
        isActive = true;
        Activate(false);  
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
                if (activeParticleEffect != null)
                    activeParticleEffect.Play();
            }
            else
            {
                if (activeParticleEffect != null)
                    activeParticleEffect.Stop();

                // Sleep effects and the silencing of capture feedback happen when this point goes
                // inactive.
                DeactivatePoint();

            }
        }
    }

    public override void SetTeam(CapturePointPropertyConfigurator.TeamType team)
    {
    }

    public override void OnCaptureTick(float capStatus)
    {
        
    }

    public override void OnCapturedCallback(float capStatus)
    {
        AudioManager.Singleton.PlaySFX(IngameOnlySFX.ControlPoint_Health_Captured, audio);
    }

    public override void OnCapturerCountUpdate(short count)
    {
        CapturerUpdate(count);
    }
    #endregion
}
