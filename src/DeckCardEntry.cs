/// <summary>
/// Pairs a card with its copy count in a deck; ReduceOne never goes below one, returning false so
/// the caller removes the entry.
/// </summary>
public class DeckCardEntry
{
    public CardBase TheCard;
    private int _num = 0;

   public DeckCardEntry(CardBase cb, int p)
    {
        TheCard = cb;
        _num = p;
    }

    public int TheNumber { get { return _num; } }

    public void AddOne()
    {
        _num++;
    }

    //Return False if the entry should be removed
    public bool ReduceOne()
    {
        if (_num <= 1)
            return false;
        else
        {
            _num--;
            return true;
        }
    }
}
