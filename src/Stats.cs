using UnityEngine;

/// <summary>
/// Score, moves and time of the game on the table. The time runs while a game is played, not
/// while it is paused or won. The score never goes below 0; each scoring call returns what it
/// really added, which the Move keeps so that undo can take it back.
/// </summary>
public class Stats : Singleton<Stats>
{
    public int score { get; private set; }
    public int moves { get; private set; }
    public int timeElapse { get; private set; }

    public string time
    {
        get { return Utils.FormatTime(timeElapse); }
    }

    float seconds;
    bool paused = true;
    bool win;

    void Update()
    {
        if (paused || win) return;
        seconds += Time.deltaTime;
        timeElapse = (int)seconds;
    }

    /// <summary>
    /// Starts the figures of a new game, or of a resumed one with its saved figures.
    /// </summary>
    public void Reset(int score = 0, int moves = 0, int time = 0)
    {
        this.score = score;
        this.moves = moves;
        timeElapse = time;
        seconds = time;
        paused = false;
        win = false;
    }

    public void Pause()
    {
        paused = true;
    }

    public void Resume()
    {
        paused = false;
    }

    public void SetWin()
    {
        win = true;
    }

    int AddScore(int delta)
    {
        delta = Mathf.Max(delta, -score);
        score += delta;
        return delta;
    }

    public int Move2Site()
    {
        return AddScore(10);
    }

    public int MoveOutSite()
    {
        return AddScore(-15);
    }

    public int FlipCard()
    {
        return AddScore(5);
    }

    public int DrawCard()
    {
        return AddScore(5);
    }

    public void TakeBack(int moveScore)
    {
        score = Mathf.Max(0, score - moveScore);
    }

    public void AddMoves()
    {
        moves++;
    }
}
