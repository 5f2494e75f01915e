/*
 * Animates a group of cards leaving or returning to one slot and tells the caller when they
 * arrive. A start method (MoveCards, SmartMove, HintMove or ReverseMove) loads cardList and
 * movePosition and sets state. The owner must then call OnUpdate every frame, which dispatches on
 * state. Smart and reverse moves let each card tween itself and only poll for arrival, hint moves
 * step positions here, and normal moves apply dragged deltas. On arrival the callback runs and
 * Clear resets everything to none.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class MoveCardCtrl
{
	public enum State {
		none,
		normal_move,
		smart_move,
        reverse_move,
        hint_move,
		}
		
    /// <summary>
    /// Speed in units per second for hint moves; 0 means it is computed from the first card's
    /// distance on the next hint frame.
    /// </summary>
    public float hintSpeed = 0f;
    
	public State state;
	public List<CardBase> cardList = new List<CardBase> ();
	public List<Vector3> movePosition = new List<Vector3> ();
    public CardSlot sourceSlot;
    public Callback<MoveCardCtrl.State> finCallback;
	Vector3 moveDelta;
    public GameObject hintGo;
    public Vector3 hintMovePosition;
	public float speedRate = 1f;
    /// <summary>
    /// Base sort depth: Set gives card i a depth of 1000 + i, so dragged cards draw above the table
    /// in order.
    /// </summary>
    public int depth = 1000;

    public MoveCardCtrl(CardSlot slot)
    {
        sourceSlot = slot;
		moveDelta = Vector3.zero;
		state = State.none;
	}

	public int Count () {
		return cardList == null ? 0 : cardList.Count;
	}

	public void Set ( List<CardBase> cards ) {
		Clear ();
		for (int i = 0; i < cards.Count; i++) {
			cards [i].SetDepth (depth + i);
			cardList.Add (cards [i]);
		}
	}
	
	public void Clear () {
		cardList.Clear ();
		movePosition.Clear ();
        hintSpeed = 0f;
		state = State.none;
        finCallback = null;
	}

	public void SetState (State state) {
		this.state = state;	
	}

	/// <summary>
	/// Deltas accumulate between frames and are applied once by OnNormalMove. They are ignored when
	/// no cards are held.
	/// </summary>
	public void Move (Vector3 move) {
		if (cardList.Count == 0) {
			return;		
		}
		moveDelta += move;
	}
    
	public void MoveCards (List<CardBase> cards, List<Vector3> positions, Callback<MoveCardCtrl.State> callback = null) {
		Clear ();
		finCallback = callback;
		for (int i = 0; i < cards.Count; i++) {
			cardList.Add (cards [i]);
		}
		// The caller's list is kept by reference, so the Clear after arrival empties that list as
		// well.
		movePosition = positions;
		for (int i = 0; i < cards.Count; i++) {
			cards [i].MoveTo (movePosition [i], speedRate);
		}
		SetState (State.smart_move);
	}

    public void HintMove(List<CardBase> cards, GameObject hint, Callback<MoveCardCtrl.State> callback = null)
    {
        Set(cards);
        finCallback = callback;
        hintGo = hint;
        movePosition = sourceSlot.GetEmptyPosition(cardList.Count);
        // The hint object aims at the first empty position, raised by half the height of the
        // stack: positions at y 0 and y -60 give a target y of 30.
        hintMovePosition = new Vector3(movePosition[0].x, movePosition[0].y);
        
        if (movePosition.Count > 0)
        {
            float distance = Math.Abs(movePosition[movePosition.Count - 1].y - movePosition[0].y);
            hintMovePosition.y += distance / 2;
        }

        SetState(State.hint_move);
    }

	public void SmartMove (List<CardBase> cards, Callback<MoveCardCtrl.State> callback = null) {
		Set (cards);
		finCallback = callback;
        movePosition = sourceSlot.GetEmptyPosition(cardList.Count);
		for (int i = 0; i < cards.Count; i++) {
			cards [i].MoveTo (movePosition [i], speedRate);
		}
		SetState (State.smart_move);
	}

    /// <summary>
    /// Reuses the current cardList, so it only works while cards are still held. It pops that many
    /// cards from sourceSlot, gets the empty positions for the same count, starts each card's tween
    /// and adds the cards back to the slot.
    /// </summary>
    public void ReverseMove(Callback<MoveCardCtrl.State> callback = null)
    {
        finCallback = callback;
        sourceSlot.PopCards(cardList.Count);
        movePosition = sourceSlot.GetEmptyPosition(cardList.Count);
        for (int i = 0; i < cardList.Count; i++)
        {
            cardList[i].MoveTo(movePosition[i], speedRate);
        }
        sourceSlot.AddCards(cardList);
        SetState(State.reverse_move);
    }

	public void OnUpdate () {
		switch (state) {
            case State.none:
                break;		
            case State.normal_move:
                OnNormalMove ();
                break;
            case State.smart_move:
                OnSmartMove ();
                break;
            case State.reverse_move:
                OnReverseMove();
                break;
            case State.hint_move:
                OnHintMove();
                break;
		}
	}
	
	void OnNormalMove () {
		if (moveDelta != Vector3.zero) {
			foreach (CardBase card in cardList) {
                card.transform.localPosition += moveDelta;
			} 
			moveDelta = Vector3.zero;
		}
	}

    void OnHintMove()
    {
        Debug.Log("MoveCardCtrl OnUpdate cardList.Count = " + cardList.Count + ", movePosition.Count = " + movePosition.Count);
        if (cardList.Count > 0 && movePosition.Count > 0)
        {
            bool isAllMoveFin = true;
            for (int i = 0; i < movePosition.Count; i++)
            {
                Vector3 pos = movePosition[i];
                CardBase card = cardList[i];
                Vector3 cardPosition = card.GetPosition();
                if (hintSpeed == 0f)
                {
                    float distance = Vector3.Distance(cardPosition, pos);
                    Debug.Log("distance = " + distance.ToString());
                    // Speed is set once from the first card, so the move takes about 1.28 seconds:
                    // a distance of 256 units gives 200 units per second.
                    hintSpeed = 100f * distance / 128;
                }
                float step = hintSpeed * Time.deltaTime;
                card.SetPosition(Vector3.MoveTowards(cardPosition, pos, step));
                // MoveTowards lands exactly on the target once it is within one step, so the exact
                // comparison does end the move.
                if (card.GetPosition() != pos)
                {
                    isAllMoveFin = false;
                }
            }
            if (hintGo != null)
            {
                float step = hintSpeed * Time.deltaTime;
                hintGo.transform.localPosition = Vector3.MoveTowards(hintGo.transform.localPosition, hintMovePosition, step);
            }
            if (isAllMoveFin)
            {
                if (finCallback != null)
                {
                    // Hint completion is reported as smart_move, not hint_move.
                    finCallback(State.smart_move);
                }
                Clear();
            }
        }
    }

	void OnSmartMove () {
		if (cardList.Count > 0 && movePosition.Count > 0) {
			bool isAllMoveFin = true;
			for (int i = 0; i < movePosition.Count; i++) {
				Vector3 pos = movePosition [i];
				CardBase card = cardList[i];
				// This only polls; the cards' own MoveTo tweens do the moving.
				if (card.GetPosition () != pos) {
					isAllMoveFin = false;
				}
			}
			if (isAllMoveFin) {
				if (finCallback != null) {
					finCallback (State.smart_move);
				}
				Clear ();
			}
		}
	}

    void OnReverseMove()
    {
        if (movePosition.Count > 0)
        {
            bool isAllMoveFin = true;
            for (int i = 0; i < movePosition.Count; i++)
            {
                Vector3 pos = movePosition[i];
                CardBase card = cardList[i];
                Vector3 cardPosition = card.GetPosition();
                Debug.Log("OnReverseMove card = " + card.ToString() + ", cardPosition = " + cardPosition.ToString());
                if (cardPosition != pos)
                {
                    isAllMoveFin = false;
                }
            }
            if (isAllMoveFin)
            {
                if (finCallback != null)
                {
                    finCallback(State.reverse_move);
                }
                Clear();
            }
        }
    }
}
