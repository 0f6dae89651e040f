/// <summary>
/// Each time the formation's army uses a spell card of the required element, the effect's child
/// effects fire on this formation.
/// </summary>
public class Buff_OnSpellCast : Buff
{
    private ElementEnum _requiredElement;
    private CardHandAgent _cardHandAgent;

    public Buff_OnSpellCast(float duration, ElementEnum requiredElement)
    {
        Duration = duration;
        _requiredElement = requiredElement;
    }

    //this is for server
    public override void ApplyBuff()
    {
        // Without a card hand the army uses no cards, so nothing fires.
        _cardHandAgent = TheBuffAgent.GetFormation().TheArmy.TheCardHandAgent;
        if (_cardHandAgent != null)
        {
            _cardHandAgent.OnCardUsed += OnCardUsed;
        }
    }

    //this is for server
    public override void RemoveBuff()
    {
        base.RemoveBuff();
        if (_cardHandAgent != null)
        {
            _cardHandAgent.OnCardUsed -= OnCardUsed;
        }
    }

    private void OnCardUsed(CardBase cardBase)
    {
        if (cardBase.TheCardType == CardType.Spell && cardBase.TheCardElement == _requiredElement)
        {
            Formation myFormation = TheBuffAgent.GetFormation();
            TheEffect.ApplyChildEffects(myFormation, myFormation.GetPosition(), TeamID, ArmyNetId, SourceNetId, SourceElement);
        }
    }
}
