/*
 * Builds the fixed set of card slots for the table and chooses where dragged or tapped cards may
 * go. Init creates the slots in one set order. The getters and move methods then find the sites,
 * draw, deck and anchors only by their position in allCardSlot, so Init must run before any of
 * them. Release handles a drop after dragging and needs the card to overlap a slot, while
 * SmartMove and SmartMoveSite handle automatic moves and ignore position. Each search hands back
 * the first slot that accepts the card through the ref parameter, and leaves that parameter
 * untouched when nothing fits.
 */
using System.Collections.Generic;
using UnityEngine;

public class MoveRule : Singleton<MoveRule> {

    /// <summary>
    /// Init fills this in a fixed layout: indices 0–3 are sites, 4 is an empty slot, 5 is draw, 6
    /// is deck, and 7–13 are anchors.
    /// </summary>
    public List<CardSlot> allCardSlot;

    /// <summary>
    /// Stays at its default of 0, which matches the first site that Init adds.
    /// </summary>
    int siteIndex;
    int drawIndex = 5;
    int deckIndex = 6;
    int anchorIndex = 7;

    

    /// <summary>
    /// Each slot gets a running id from pid, 0 through 13, equal to its index in the list. Calling
    /// Init again replaces the list with new slots.
    /// </summary>
    public void Init()
    {
        allCardSlot = new List<CardSlot>();
        int pid = 0; 
        for (int k = 0; k < 4; k++)
        {          
            var site = CardSlot.Create(CardSlot.Type.site).GetComponent<CardSite>();
            site.Init(GameControl.gameControl, pid);
            allCardSlot.Add(site);
            pid++;
        }

        var empty = CardSlot.Create(CardSlot.Type.empty).GetComponent<CardSlot>();
        empty.Init(GameControl.gameControl, pid);
        allCardSlot.Add(empty);
        pid++;

        var draw = CardSlot.Create(CardSlot.Type.draw).GetComponent<CardDraw>();
        draw.Init(GameControl.gameControl, pid);
        allCardSlot.Add(draw);
        pid++;

        var deck = CardSlot.Create(CardSlot.Type.deck).GetComponent<CardDeck>();
        deck.Init(GameControl.gameControl, pid);
        allCardSlot.Add(deck);
        pid++;

        for (int k = 0; k < 7; k++)
        {
            var anchor = CardSlot.Create(CardSlot.Type.anchor).GetComponent<CardAnchor>();
            anchor.Init(GameControl.gameControl, pid);
            // Anchor capacities rise from 1 for the first anchor to 7 for the last.
            anchor.capacity = k + 1;
            allCardSlot.Add(anchor);
            pid++;
        }
    }


    public CardDraw GetCardDraw()
    {
        return this.allCardSlot[drawIndex].GetComponent<CardDraw>();
    }

    public CardDeck GetCardDeck()
    {
        return this.allCardSlot[deckIndex].GetComponent<CardDeck>();
    }

    public List<CardSite> GetCardSites()
    {
        var allSites = new List<CardSite>();

        for (int k = 0; k < 4; k++)
        {
            allSites.Add(this.allCardSlot[siteIndex + k].GetComponent<CardSite>());
        }

        return allSites;
    }

    public List<CardAnchor> GetCardAnchor()
    {
        var anchors = new List<CardAnchor>();
        for (int k = 0; k < 7; k++)
        {
            anchors.Add(this.allCardSlot[anchorIndex + k].GetComponent<CardAnchor>());

        }

        return anchors;
    }

    /// <summary>
    /// Only the card at index 0 decides the target, and the rest of the list moves with it. Sites
    /// are tried before anchors, so a card that overlaps both lands on the site.
    /// </summary>
    public bool Release(List<CardBase> cardList, ref CardSlot targetSlot)
    {
        if (cardList.Count == 0)
        {
            return false;
        }

        var sites = GetCardSites();
        CardBase bottomCard = cardList[0];
        var sourceSlot = bottomCard.GetSourceSlot();
        foreach (CardSite site in sites)
        {
            // The source-slot check keeps a card from being dropped back onto the slot it came
            // from.
            if (!sourceSlot.EqualTo(site) && site.IsOverlap(bottomCard) && site.CanDropCard(bottomCard))
            {
                targetSlot = site;
                return true;
            }
        }

        var anchors = GetCardAnchor();
        foreach (var anchor in anchors)
        {
            if (!sourceSlot.EqualTo(anchor) && anchor.IsOverlap(bottomCard) && anchor.CanDropCard(bottomCard))
            {
                targetSlot = anchor;
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Looks only at sites and, unlike Release, needs no overlap, so any site that accepts the card
    /// qualifies, in Init order.
    /// </summary>
    public bool SmartMoveSite(CardBase card, CardSlot sourceSlot, ref CardSlot targetSlot)
    {
        Debug.Log("SmartMoveSite topCard = " + card);
        var sites = GetCardSites();
        foreach (CardSite site in sites)
        {

            if (!sourceSlot.EqualTo(site) && site.CanDropCard(card))
            {
                targetSlot = site;
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// A single card tries the sites first. A list of two or more cards skips the sites and can
    /// only go to an anchor. Order decides ties: the first anchor in Init order that accepts the
    /// card wins.
    /// </summary>
    public bool SmartMove(List<CardBase> cardList, CardSlot sourceSlot, ref CardSlot targetSlot)
    {
        if (cardList.Count == 0)
        {
            return false;
        }

        CardBase topCard = cardList[0];
        Debug.Log("SmartMove topCard = " + topCard);

        if (cardList.Count == 1)
        {
            var sites = GetCardSites();
            foreach (CardSite site in sites)
            {

                if (!sourceSlot.EqualTo(site) && site.CanDropCard(topCard))
                {
                    targetSlot = site;
                    return true;
                }
            }
        }

        var allAnchor = GetCardAnchor();
        foreach (var anchor in allAnchor)
        {

            if (!sourceSlot.EqualTo(anchor) && anchor.CanDropCard(topCard))
            {
                Debug.Log("anchor got it!");

                targetSlot = anchor;

                return true;
            }
        }

        return false;
    }

}
