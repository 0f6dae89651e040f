/*
 * Holds one card face per draw slot. Awake creates it as a child at 1.5 scale and hides it through
 * panel alpha, and ShowCard makes it visible with a card's content.
 */
using UnityEngine;

public class GatchaAgent : MonoBehaviour {
    [SerializeField]
    private CardSlot cardPrefab;
    private CardSlot _card;

    void Awake () {
        _card = Instantiate(cardPrefab) as CardSlot;
        GameUtil.AssignChildParent(_card.gameObject, gameObject);
        _card.transform.localPosition = Vector3.zero;
        _card.transform.localScale = Vector3.one * 1.5f;

        HideGachaPrefab();
	}

    internal void ShowCard(int cardidx)
    {
        _card.GetComponent<UIPanel>().alpha = 1f;
        _card.SetCardDisplay(CardObjectManager.Singleton.GetCardContent((ushort)cardidx), false);
    }

    public void HideGachaPrefab() {
        _card.GetComponent<UIPanel>().alpha = 0f;
    }
}
