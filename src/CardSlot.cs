/*
 * Holds an ordered stack of cards for one table position, with index 0 at the bottom and the last
 * element on top, and runs the tap, drag, drop and undo moves between slots. A tap or drag takes a
 * card and every card above it. MoveRule picks the target slot, the target takes the cards before
 * this slot pops them, and a Move goes into MoveHistory. That Move records whether the card left
 * exposed here was turned face up. Layout is deferred: changes call SetRefresh, and the next
 * Update runs Refresh. Init must run first, because it creates the MoveCardCtrl and stores the
 * GameControl that the move methods use.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

public class CardSlot : MonoBehaviour 
{
	/// <summary>
	/// Kinds of slot that Create can build; each value maps to its own prefab under
	/// Resources/Prefabs.
	/// </summary>
	public enum Type
    {
        empty,
        deck,
        draw,
        site,
        anchor
    };

	/// <summary>
	/// Saved form of a slot: its anchor index plus the data of each card in stack order, bottom
	/// first.
	/// </summary>
	public class CardSlotData
    {
        public int anchorIndex;
        public List<CardBase.CardData> cards = new List<CardBase.CardData>();
    }

    /// <summary>
    /// Set by SetRefresh and cleared by the next Update, so several changes in one frame cause only
    /// one Refresh.
    /// </summary>
    protected bool needRefresh;

    /// <summary>
    /// Cards in this slot, bottom first; the last element is the top card.
    /// </summary>
    public List<CardBase> cardStack = new List<CardBase>();
    public List<CardBase> dragingCards = new List<CardBase>();
    /// <summary>
    /// Depth of the bottom card; Refresh gives card i the depth baseDepth + i, so the third card
    /// gets 202 and draws over the two below it.
    /// </summary>
    protected int baseDepth = 200;

    protected bool moving;
	protected MoveCardCtrl moveCtrl;
	
    protected GameControl gameCtrl;

    /// <summary>
    /// Local position of the parent transform, cached by SetParent and returned by GetPosition, so
    /// it stays zero until SetParent runs.
    /// </summary>
    protected Vector3 parentPosition;

    protected string placeCardSound;
	protected string dropCardSound;

    /// <summary>
    /// Vertical gaps that GetEmptyPosition uses below a face-up or face-down card; nothing in this
    /// class assigns them, so they stay 0 unless a subclass sets them.
    /// </summary>
    public float flipCardSpace{get; protected set;}
    public float unflipCardSpace {get; protected set;}

    public string type{get; protected set;}

    /// <summary>
    /// Key of this slot in saves, in Move records and in MoveRule.Instance.allCardSlot; EqualTo
    /// compares slots by this value alone.
    /// </summary>
    public int anchorIndex{get; set;}

    /// <summary>
    /// Instantiates the prefab for the given kind and returns it, or null for a value outside the
    /// listed cases; the caller still has to call Init on its CardSlot.
    /// </summary>
    public static GameObject Create(Type type)
    {
        GameObject obj = null;
        switch (type) {
            case Type.deck:
                obj = Instantiate(Resources.Load("Prefabs/CardDeck")) as GameObject;
                break;
            case Type.draw:
                obj = Instantiate(Resources.Load("Prefabs/CardDraw")) as GameObject;
                break;
            case Type.anchor:
                obj = Instantiate(Resources.Load("Prefabs/CardAnchor")) as GameObject;
                break;
            case Type.site:
                obj = Instantiate(Resources.Load("Prefabs/CardSite")) as GameObject;
                break;
            case Type.empty:
                obj = Instantiate(Resources.Load("Prefabs/CardSlot")) as GameObject;
                break;
        }
        return obj;
    }

    /// <summary>
    /// Sets the label, sounds, game controller and index, and creates the MoveCardCtrl that every
    /// move method calls, so it must run before any card handling.
    /// </summary>
    public virtual void Init(GameControl ctrl, int index)
    {
        type = "CardSlot";

        placeCardSound = "place_card-wav";
		dropCardSound = "place_card-wav";

		gameCtrl = ctrl;
        anchorIndex = index;

        moveCtrl = new MoveCardCtrl(this);
    }

	/// <summary>
	/// Applies a pending refresh before advancing the move controller for this frame.
	/// </summary>
	void Update()
    {
        if(needRefresh){
            Refresh();
            needRefresh = false;
        }

		if(moveCtrl != null){
			moveCtrl.OnUpdate();
		}
	}

    /// <summary>
    /// Turns the anchor index and each card, bottom first, into JSON through CardBase.ToCardData
    /// and Json.NET.
    /// </summary>
    public virtual string ToJsonString()
    {
        CardSlotData data = new CardSlotData();
        data.anchorIndex = anchorIndex;
        foreach(CardBase card in cardStack){
            data.cards.Add(card.ToCardData());
        }
        return JsonConvert.SerializeObject(data);
    }

    /// <summary>
    /// Restores a slot from ToJsonString output by matching each saved card in deck by suit and
    /// rank and reapplying its face state. The matched cards are appended, in saved order, after
    /// any cards already in the stack, and a refresh is scheduled.
    /// </summary>
    public virtual void FromJsonString(string data, List<CardBase> deck)
    {
        CardSlotData slotData = JsonConvert.DeserializeObject<CardSlotData>(data);

        List<CardBase> cardList = new List<CardBase>();
        for(int i = 0; i < slotData.cards.Count; i++){
            CardBase.CardData cardData = slotData.cards[i];
            CardBase card = deck.Find((CardBase item) => { 
                return cardData.suit == (int)item.suit && 
                        cardData.rank == item.rank; 
            });
            card.Flip(cardData.flip, false);
            cardList.Add(card);
        }
        AddCards(cardList);
        SetRefresh();
    }

    /// <summary>
    /// Reparents under parent, resets local scale and position, and caches the parent's local
    /// position that layout and hit tests use.
    /// </summary>
    public virtual void SetParent(Transform parent)
    {
        transform.parent = parent;
		transform.localScale = Vector3.one;
		transform.localPosition = Vector3.zero;

		parentPosition = transform.parent.localPosition;

		SetRefresh();
	}

	public Vector3 GetPosition()
    {
		return parentPosition;
	}

    public void SetRefresh()
    {
        needRefresh = true;
    }

    public bool EqualTo(CardSlot slot)
    {
        return anchorIndex == slot.anchorIndex;
    }

    /// <summary>
    /// Appends in list order, so the first card in the list ends up beneath the later ones, and
    /// tells each card its new slot; no layout happens here, so callers schedule a refresh.
    /// </summary>
    public virtual void AddCards(List<CardBase> cards)
    {
        for (int i = 0; i < cards.Count; i++)
        {
            CardBase card = cards[i];
            card.SetSlot(this);

            cardStack.Add(card);
        }
    }

    /// <summary>
    /// Puts every card at the same slot position, resets each to idle and restacks depths from the
    /// bottom up.
    /// </summary>
    public virtual void Refresh()
    {
        Vector3 pos = GetPosition();
        for (int i = 0; i < cardStack.Count; i++)
        {
            CardBase card = cardStack[i];
            card.SetPosition(pos);
            card.SetIdle();

            card.SetDepth(baseDepth + i);
        }
    }

    /// <summary>
    /// Returns the top card, the last list element, or null when the slot is empty.
    /// </summary>
    public virtual CardBase GetTopCard()
    {
        if (cardStack.Count == 0)return null;
        return cardStack[cardStack.Count-1];
    }
    
    /// <summary>
    /// Returns the bottom card at index 0, or null when the slot is empty.
    /// </summary>
    public virtual CardBase GetLastCard()
    {
        if (cardStack.Count == 0)return null;
        return cardStack[0];
    }

    public int Count()
    {
        return cardStack.Count;
    }

    public void Clear()
    {
        cardStack.Clear();
    }

	/// <summary>
	/// Does nothing in this class; the move and undo paths call it to turn the top card.
	/// </summary>
	public virtual void FlipTopCard(bool flip = true)
    {
    }

    /// <summary>
    /// Feedback for a tap that has no legal target: the error sound plays and the cards shake in
    /// place.
    /// </summary>
    protected virtual void OnDenySmartMove(List<CardBase> cards)
    {
        Singleton<SoundManager>.Instance.PlaySound("card_error-wav");

		StartCoroutine(PlayShakingAni(cards));
    }

	/// <summary>
	/// Starts the shake on every card at once, then ends after one frame.
	/// </summary>
	protected IEnumerator PlayShakingAni(List<CardBase> cards)
    {
        foreach (CardBase card in cards)
        {
            card.ShakeCard();
        }
        yield return null;
	}

    /// <summary>
    /// Receiving side of an undo. When the undone move had turned a card face up here, that card is
    /// turned back before the returning cards are added, so the flip hits the old top and not them.
    /// The cards then animate in, and points are checked again.
    /// </summary>
    public virtual void OnReverseMove(List<CardBase> cards, bool flip)
    {
        if(flip){
            this.FlipTopCard(false);
        }
		moveCtrl.SmartMove(cards, (MoveCardCtrl.State state)=>{ 
			this.SetRefresh(); 
		});
		AddCards(cards);

		gameCtrl.CheckGamePoint();
    }

    /// <summary>
    /// Undoes a move on its target slot: the move.count top cards are popped, put back in order
    /// when the move reversed them, and handed to the source slot found by move.from.
    /// </summary>
    public virtual void ReverseMove(Move move)
    {
        List<CardBase> cards = PopCards(move.count);
        if(move.reverse){
            cards.Reverse();
        }

        CardSlot slot = MoveRule.Instance.allCardSlot[move.from];
        slot.OnReverseMove(cards, move.flip);

        SetRefresh();
    }

    /// <summary>
    /// Target side of a tap move: starts the animation, then adds the cards; the refresh comes when
    /// the controller reports a state.
    /// </summary>
    public virtual void SmartMove(List<CardBase> cards, CardSlot source)
    {
        moveCtrl.SmartMove(cards, (MoveCardCtrl.State state)=>{ 
            SetRefresh(); 
        });
        AddCards(cards);
    }

    /// <summary>
    /// Source side of a tap move. The target takes the cards first, then the same number are popped
    /// here. If the card now on top is face down, it is flipped and the Move records the flip so an
    /// undo can turn it back.
    /// </summary>
    protected virtual void OnPrepareSmartMove(List<CardBase> cards, CardSlot target)
    {
        target.SmartMove(cards, target);
        PopCards(cards.Count);
        CardBase card = GetTopCard();
        bool flip = false;
        if (card != null && !card.flip)
        {
            FlipTopCard();
            flip = true;
        }

        Move move = Move.CreateMove(anchorIndex, target.anchorIndex, cards.Count, flip, 0, false);
        Singleton<MoveHistory>.Instance.Add(move);

        SetRefresh();
    }

	/// <summary>
	/// Stops any shake left from an earlier denied move before the cards are handled again.
	/// </summary>
	protected void ResetCards(List<CardBase> cards)
	{
        foreach (CardBase card in cards)
		{
			card.StopShaking();
		}
	}

    /// <summary>
    /// Tap on a face-up card while no move runs: the tapped card and all cards above it go to
    /// MoveRule. If it finds no target, the slot gives error feedback. Otherwise the cards move,
    /// the place sound plays, and points are checked only when the game is not yet won.
    /// </summary>
    public virtual bool OnTapCard(CardBase card)
    {
        if (!card.flip || moving)return false;

        List<CardBase> list = PopTapCards(card);

		ResetCards(list);
		if (list.Count > 0)
		{
            MoveRule moveRule = Singleton<MoveRule>.Instance;
			CardSlot targetSlot = null;

			if (!moveRule.SmartMove(list, this, ref targetSlot))
			{
				OnDenySmartMove(list);
			}
            else
            {
				OnPrepareSmartMove(list, targetSlot);
                Singleton<SoundManager>.Instance.PlaySound(placeCardSound);

                if(!gameCtrl.CheckGameWin()){
                    gameCtrl.CheckGamePoint();
				}
			}
        }

		return false;
    }
    
    /// <summary>
    /// Starts a drag when the card allows it. The card and all above it go to moveCtrl in
    /// normal_move state but stay in cardStack, because PopTapCards is called without removal.
    /// </summary>
    public virtual void OnDragCard(CardBase card)
    {
        Debug.Log("OnDragCard card = " + card.ToString() + ", card.Dragable () = " + card.Dragable());
		if (!card.Dragable())
		{
			return;
		}

		List<CardBase> dragCards = PopTapCards(card);
		Debug.Log("PopTapCards dragCards = " + dragCards.Count + ", moveCtrl == null ? " + (moveCtrl == null));

		ResetCards(dragCards);
		if (dragCards.Count > 0)
		{			
			moveCtrl.Set(dragCards);
			moveCtrl.SetState(MoveCardCtrl.State.normal_move);
            card.state = CardBase.State.drag;
		}
    }

    /// <summary>
    /// Passes the pointer delta to moveCtrl as an x/y offset with z 0.
    /// </summary>
    public virtual void OnDraging(CardBase card, Vector2 delta)
    {
		moveCtrl.Move(new Vector3(delta.x, delta.y, 0f));
    }

    /// <summary>
    /// Target side of a successful drop: adds the cards and schedules a layout.
    /// </summary>
    public virtual void DropCard(List<CardBase> cardList)
    {
        AddCards(cardList);
        SetRefresh();
    }

    /// <summary>
    /// Ends a drag by idling the dragged cards and asking MoveRule.Instance.Release for a target.
    /// If one is found, the target takes the cards before they are popped here. If not, moveCtrl
    /// animates them back, and the stack is unchanged because the cards were never removed.
    /// </summary>
    public virtual bool OnDropCard(CardBase card)
    {
        Debug.Log("OnDropCard card = " + card.ToString() );
        foreach (CardBase each in moveCtrl.cardList)
        {
            each.SetIdle();
        }
        
		CardSlot target = null;
		if (MoveRule.Instance.Release(moveCtrl.cardList, ref target))
		{
			target.DropCard(moveCtrl.cardList);
			// Pops from the top, which matches the dragged cards because PopTapCards always takes
			// a run that ends at the top of the stack.
			PopCards(moveCtrl.Count());

			Singleton<SoundManager>.Instance.PlaySound(dropCardSound);
            
            // The flip is checked before the move is added to history, so that it is scored.
            Move move = Move.CreateMove(anchorIndex, target.anchorIndex, moveCtrl.cardList.Count, false, 0, false);

            CardBase card1 = GetTopCard();
            if (card1 != null && !card1.flip)
            {
                FlipTopCard(true);
                move.flip = true;
            }
            Singleton<MoveHistory>.Instance.Add(move);
            
			moveCtrl.SetState(MoveCardCtrl.State.none);

			gameCtrl.CheckGamePoint();
            SetRefresh();

            return true;
        }
        else
        {
			moveCtrl.ReverseMove((MoveCardCtrl.State state)=>{ 
                SetRefresh(); 
            });
        }

        return false;
    }

    /// <summary>
    /// Hit test for a dragged card against the top card, or against the slot position when the slot
    /// is empty. It counts as overlap only when both gaps are below 60 in x and 110 in y. A card 50
    /// and 100 away overlaps, but one 60 away in x does not, since the checks are strict.
    /// </summary>
    public virtual bool IsOverlap(CardBase card)
    {
        Vector3 pos = Vector3.zero;
        Vector3 cardPos = card.GetPosition();
        if (cardStack.Count > 0)
        {
            Debug.Log("IsOverlap cardStack > 0 last card = " + cardStack[cardStack.Count - 1].ToString());
            pos = cardStack[cardStack.Count - 1].GetPosition();
        }
        else
        { 
            pos = GetPosition();
        }

        float deltaX = Mathf.Abs(pos.x - cardPos.x);
        float deltaY = Mathf.Abs(pos.y - cardPos.y);
        Debug.Log("IsOverlap parent position = " + pos + ", cardPosition = " + cardPos );
		Debug.Log("IsOverlap deltaX = " + deltaX + ", deltaY = " + deltaY);
        if (deltaX < 60 && deltaY < 110)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Refuses every drop in this class.
    /// </summary>
    public virtual bool CanDropCard(CardBase card)
    {
        return false;
    }

    /// <summary>
    /// Returns num positions for cards appended below the stack. Each card adds the gap of the card
    /// before it, and one more gap follows the top card. With a face-down card under a face-up one,
    /// the first position is the slot y minus unflipCardSpace minus flipCardSpace, and each later
    /// position lies flipCardSpace lower. An empty slot starts at the slot position.
    /// </summary>
    public virtual List<Vector3> GetEmptyPosition(int num)
    {
        List<Vector3> list = new List<Vector3>();

        float yDelta = 0;
		Vector3 pos = GetPosition();
		bool topFlip = false;
        for (int i = 0; i < cardStack.Count; i++)
        {
			pos.y += yDelta;

            CardBase card = cardStack[i];
			topFlip = card.flip;
			yDelta = topFlip ? -flipCardSpace : -unflipCardSpace;
        }

		if (cardStack.Count != 0)
		{
			pos.y += topFlip ?  -flipCardSpace : -unflipCardSpace;
		}

		for (int i = 0; i < num; i++)
		{
			Vector3 newPos = new Vector3();
			newPos.x = pos.x;
			newPos.y = pos.y;
			newPos.z = pos.z;

			list.Add(newPos);

            pos.y -= flipCardSpace;
		}

        return list;
    }

    /// <summary>
    /// Returns the top card or null when empty; with remove false it only peeks.
    /// </summary>
    public virtual CardBase PopTopCard(bool remove = true)
    {
        if (cardStack.Count == 0)return null;

        CardBase card = cardStack[cardStack.Count - 1];
        if (remove)cardStack.RemoveAt(cardStack.Count - 1);
        return card;
    }
    
    /// <summary>
    /// Collects the given card and every card above it, bottom first, or an empty list when the
    /// card is not in this slot. Only with removeCard are they also taken out of cardStack.
    /// </summary>
    protected virtual List<CardBase> PopTapCards(CardBase card, bool removeCard = false)
    {   
        List<CardBase> list = new List<CardBase>();
        
        int index = -1;
        for (int i = 0; i < cardStack.Count; i++)
        {
            CardBase aCard = cardStack[i];
            if(index != -1)
            {
                list.Add(aCard);
            }
            else if(aCard == card)
            {
                list.Add(aCard);
                index = i;
            }
        }
        
        if(removeCard && index != -1)
        {
            cardStack.RemoveRange(index, list.Count);
        }
        
        Debug.Log("=== Print PopTapCards");
        foreach(CardBase each in list){
            Debug.Log("pop card = " + each.ToString());
        }
        Debug.Log("=== End Print PopTapCards");
        
        return list;
    }
    /// <summary>
    /// Removes and returns the top num cards in stack order, bottom first. With fewer than num
    /// cards it returns null and leaves the stack as it is; num 0 gives an empty list.
    /// </summary>
    public List<CardBase> PopCards(int num)
    {
        if (cardStack.Count < num)return null;

        int index = cardStack.Count - num;
        List<CardBase> list = cardStack.GetRange(index, num);
        cardStack.RemoveRange(index, num);

        foreach(CardBase each in list){
            Debug.Log("CardSlot PopCards card = " + each.ToString());
        }

        return list;
    }

    void RefreshOnMoveState(MoveCardCtrl.State state)
    {
		SetRefresh();
	}
}
