using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The face-down stock. A tap turns GameControl.cardMode cards (1 or 3) onto the draw pile; a tap
/// on the empty deck (its own GameObject) turns the draw pile back over. Both are recorded with
/// reverse set, so that undo puts the cards back in their order.
/// </summary>
public class CardDeck : CardSlot
{
    public override void Init(GameControl ctrl, int index)
    {
        base.Init(ctrl, index);
        type = "CardDeck";
    }

    public override bool OnTapCard(CardBase card)
    {
        DrawCards();
        return false;
    }

    void OnClick()
    {
        if (!gameCtrl.locked) DrawCards();
    }

    void DrawCards()
    {
        CardDraw draw = MoveRule.Instance.GetCardDraw();
        Move move;
        if (Count() > 0)
        {
            // The top card is drawn first, so it ends under the ones drawn after it.
            List<CardBase> cards = PopCards(Mathf.Min(gameCtrl.cardMode, Count()));
            cards.Reverse();
            foreach (CardBase card in cards)
            {
                card.Flip(true, true);
            }
            draw.SmartMove(cards, this);
            move = Move.CreateMove(anchorIndex, draw.anchorIndex, cards.Count, false, 0, true);
            Singleton<MoveHistory>.Instance.Add(move);
        }
        else if (draw.Count() > 0)
        {
            List<CardBase> cards = draw.PopCards(draw.Count());
            cards.Reverse();
            foreach (CardBase card in cards)
            {
                card.Flip(false, false);
            }
            SmartMove(cards, draw);
            move = Move.CreateMove(draw.anchorIndex, anchorIndex, cards.Count, false, 0, true);
            Singleton<MoveHistory>.Instance.Add(move);
            // Turning the pile over plays no card from it, so its draw score is taken back.
            Singleton<Stats>.Instance.TakeBack(move.score);
            move.score = 0;
        }
        else
        {
            return;
        }
        Singleton<SoundManager>.Instance.PlaySound(placeCardSound);
    }

    /// <summary>
    /// Undo of a draw: the cards come back face down.
    /// </summary>
    public override void OnReverseMove(List<CardBase> cards, bool flip)
    {
        foreach (CardBase card in cards)
        {
            card.Flip(false, false);
        }
        base.OnReverseMove(cards, flip);
    }
}
