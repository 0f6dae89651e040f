/// <summary>
/// While the formation stands on a capture point, the effect's child effects hold on it. Points are
/// counted from the enter and exit events after the buff lands.
/// </summary>
public class Buff_OnNearCapturePoint : Buff
{
    private int _pointsInRange;
    private bool _isActive;

    public Buff_OnNearCapturePoint(float duration)
    {
        Duration = duration;
    }

    //this is for server
    public override void ApplyBuff()
    {
        Formation myFormation = TheBuffAgent.GetFormation();
        myFormation.OnEnterCapturePoint += OnEnterPoint;
        myFormation.OnExitCapturePoint += OnExitPoint;
    }

    //this is for server
    public override void RemoveBuff()
    {
        base.RemoveBuff();
        Formation myFormation = TheBuffAgent.GetFormation();
        myFormation.OnEnterCapturePoint -= OnEnterPoint;
        myFormation.OnExitCapturePoint -= OnExitPoint;
        SetConditionMet(false);
    }

    private void OnEnterPoint(Formation formation)
    {
        _pointsInRange++;
        SetConditionMet(true);
    }

    private void OnExitPoint(Formation formation)
    {
        // Floored at zero, since an exit may belong to a point entered before the buff landed.
        _pointsInRange = System.Math.Max(0, _pointsInRange - 1);
        SetConditionMet(_pointsInRange > 0);
    }

    /// <summary>
    /// The child effects go on this formation when the condition starts to hold and come off when
    /// it stops; their own durations should outlast the buff.
    /// </summary>
    private void SetConditionMet(bool met)
    {
        if (met == _isActive)
        {
            return;
        }
        _isActive = met;
        TheEffect.HoldChildEffects(this, met);
    }
}
