/*
 * Plain record of one card move, stored by MoveHistory and serialized to JSON with it.
 */
using UnityEngine;

public class Move {

    /// <summary>
    /// Slot indices; MoveHistory treats slots 0 to 3 and slot 5 specially when scoring.
    /// </summary>
    public int from;

    public int to;

    public int count;

    public bool flip;

    public int score;

    public bool reverse;

    public Move() {}

    public static Move CreateMove (int from, int to, int count, bool flip, int score, bool reverse = false) {
        return new Move () {
            from = from,
            to = to,
            count = count,
            flip = flip,
            score = score,
            reverse = reverse
        };
    }

    public override string ToString () {
        return "Move from = " + from + ", to = " + to + ", flip = " + flip;
    }
}
