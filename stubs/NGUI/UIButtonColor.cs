// Stand-in for NGUI's UIButtonColor (a button's look per state): holds the state; draws nothing.
using UnityEngine;

public class UIButtonColor : MonoBehaviour
{
    public enum State { Normal, Hover, Pressed, Disabled }

    State m_State;

    public State state { get { return m_State; } set { SetState(value, false); } }

    public void SetState(State state, bool instant) { m_State = state; }
}
