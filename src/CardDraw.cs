using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The draw pile: cards turned up from the deck. Only its top card plays. In three-card mode its
/// top three cards fan out towards the middle of the table.
/// </summary>
public class CardDraw : CardSlot
{
    const float fanSpace = 30f;

    public override void Init(GameControl ctrl, int index)
    {
        base.Init(ctrl, index);
        type = "CardDraw";
    }

    Vector3 PositionAt(int i, int total)
    {
        Vector3 pos = GetPosition();
        if (gameCtrl.cardMode == 3)
        {
            pos.x += Mathf.Max(0, i - Mathf.Max(0, total - 3)) * fanSpace * (pos.x > 0 ? -1f : 1f);
        }
        return pos;
    }

    public override void Refresh()
    {
        for (int i = 0; i < cardStack.Count; i++)
        {
            CardBase card = cardStack[i];
            card.SetPosition(PositionAt(i, cardStack.Count));
            card.SetIdle();
            card.SetDepth(baseDepth + i);
        }
    }

    public override List<Vector3> GetEmptyPosition(int num)
    {
        List<Vector3> list = new List<Vector3>();
        for (int i = 0; i < num; i++)
        {
            list.Add(PositionAt(cardStack.Count + i, cardStack.Count + num));
        }
        return list;
    }

    protected override List<CardBase> PopTapCards(CardBase card, bool removeCard = false)
    {
        return card == GetTopCard() ? base.PopTapCards(card, removeCard) : new List<CardBase>();
    }

    /// <summary>
    /// Undo of a recycle: the cards come back from the deck face up.
    /// </summary>
    public override void OnReverseMove(List<CardBase> cards, bool flip)
    {
        foreach (CardBase card in cards)
        {
            card.Flip(true, false);
        }
        base.OnReverseMove(cards, flip);
    }
}
