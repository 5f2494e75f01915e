/*
 * Keeps the stack of moves for undo, scores each move through Stats as it is added, and saves the
 * stack as JSON.
 */
using UnityEngine;
using System.Collections.Generic;
using Newtonsoft.Json;

public class MoveHistory : Singleton<MoveHistory> {

    protected List<Move> moveList = new List<Move> ();

    public MoveHistory() {}

    public string saveDataName {
        get {
            return "MoveHistory";
        }
    }

    public string ToJsonString() {
        return JsonConvert.SerializeObject (moveList);
    }

    public void FromJsonString(string data) {
        moveList.Clear ();
        // Replaces the list with the deserialized one, so callers of Get that hold the old list
        // keep the stale instance.
        moveList = JsonConvert.DeserializeObject<List<Move>>(data);        
    }

	public List<Move> Get () {
		// Returns the live list, not a copy.
		return moveList;
	}

	/// <summary>
	/// Scoring adds up: a flipped card moved from slot 5 to slot 2 gets Move2Site, FlipCard and
	/// DrawCard points.
	/// </summary>
	public void Add (Move move) {
        // if source or destination is suit card slot
        if (move.to == 0 ||
            move.to == 1 ||
            move.to == 2 ||
            move.to == 3) {
            move.score += Singleton<Stats>.Instance.Move2Site();
        }

        if (move.from == 0 ||
            move.from == 1 ||
            move.from == 2 ||
            move.from == 3) {
            move.score += Singleton<Stats>.Instance.MoveOutSite();
        }

        if (move.flip) {
            move.score += Singleton<Stats>.Instance.FlipCard();
        }

        if (move.from == 5) {
            move.score += Singleton<Stats>.Instance.DrawCard();
        }

        Singleton<Stats>.Instance.AddMoves();
		moveList.Add (move);
	}

	public Move Pop () {
		if (moveList.Count == 0) {
			return null;		
		}
        // Undoing also counts as a move in Stats.
        Singleton<Stats>.Instance.AddMoves();
		Move move = moveList [moveList.Count - 1];
		moveList.RemoveAt (moveList.Count - 1);
		return move;
	}

	public int Count () {
		return moveList.Count;
	}

	public void Clear () {
		moveList.Clear ();	
	}

}
