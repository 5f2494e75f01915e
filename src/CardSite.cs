using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A foundation: takes the ace, then the next card of its suit, one card at a time. Its cards lie
/// on one spot and only the top one plays.
/// </summary>
public class CardSite : CardSlot
{
    public override void Init(GameControl ctrl, int index)
    {
        base.Init(ctrl, index);
        type = "CardSite";
    }

    public override bool CanDropCard(CardBase card)
    {
        // A run dragged by its bottom card is refused: only a source's top card comes here.
        return card.GetSourceSlot().GetTopCard() == card && Takes(card);
    }

    /// <summary>
    /// The rule alone, for a card wherever it lies.
    /// </summary>
    public bool Takes(CardBase card)
    {
        CardBase top = GetTopCard();
        if (top == null) return card.rank == 1;
        return card.suit == top.suit && card.rank == top.rank + 1;
    }

    protected override List<CardBase> PopTapCards(CardBase card, bool removeCard = false)
    {
        return card == GetTopCard() ? base.PopTapCards(card, removeCard) : new List<CardBase>();
    }
}
