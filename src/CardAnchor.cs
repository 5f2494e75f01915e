using UnityEngine;

/// <summary>
/// A column of the table: takes a card one lower than its face-up top card and of the other
/// colour, or a king when empty. Face-down cards lie closer together than face-up ones.
/// </summary>
public class CardAnchor : CardSlot
{
    // How many cards the deal gives this column.
    public int capacity;

    public override void Init(GameControl ctrl, int index)
    {
        base.Init(ctrl, index);
        type = "CardAnchor";
        flipCardSpace = 30f;
        unflipCardSpace = 12f;
    }

    public override bool CanDropCard(CardBase card)
    {
        CardBase top = GetTopCard();
        if (top == null) return card.rank == 13;
        // Suits alternate black and red, so the colours differ when the suit numbers' parity does.
        return top.flip && top.rank == card.rank + 1 && ((int)top.suit + (int)card.suit) % 2 == 1;
    }

    public override void FlipTopCard(bool flip = true)
    {
        CardBase top = GetTopCard();
        if (top != null) top.Flip(flip, true);
    }

    public override void Refresh()
    {
        Vector3 pos = GetPosition();
        for (int i = 0; i < cardStack.Count; i++)
        {
            CardBase card = cardStack[i];
            card.SetPosition(pos);
            card.SetIdle();
            card.SetDepth(baseDepth + i);
            pos.y -= card.flip ? flipCardSpace : unflipCardSpace;
        }
    }
}
