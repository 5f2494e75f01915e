/*
 * Keeps per-card-mode counters of played and won games and the best score, moves and time. The
 * counters live in one dictionary that Awake loads once as JSON from GameSaveData, and every
 * change writes the whole dictionary back. Get creates a zeroed record the first time a mode is
 * used, so every public method also works on a mode never seen before. SetGameStats must check the
 * bests before it increments won, because the moves and time checks treat won == 0 as meaning
 * there is no record yet.
 */
using UnityEngine;
using System.Collections.Generic;
using Newtonsoft.Json;

/// <summary>
/// Records of all games per card mode (GameSetting.cardMode), saved through GameSaveData. Fewer
/// moves and less time are better; the first win sets every best.
/// </summary>
public class TotalStats : Singleton<TotalStats>
{
    public class Stats
    {
        public int played;
        public int won;
        public int bestScore;
        public int bestMoves;
        public int bestTime;
    }

    const string saveName = "TotalStats";
    Dictionary<int, Stats> modes;

    void Awake()
    {
        string json = Singleton<GameSaveData>.Instance.Load(saveName);
        modes = string.IsNullOrEmpty(json) ? new Dictionary<int, Stats>() : JsonConvert.DeserializeObject<Dictionary<int, Stats>>(json);
    }

    Stats Get(int cardMode)
    {
        Stats stats;
        if (!modes.TryGetValue(cardMode, out stats))
        {
            stats = new Stats();
            // The new record is stored, so even a read through GetTotalStats adds an empty mode
            // that the next Save writes out.
            modes[cardMode] = stats;
        }
        return stats;
    }

    void Save()
    {
        Singleton<GameSaveData>.Instance.Save(saveName, JsonConvert.SerializeObject(modes));
    }

    public Stats GetTotalStats()
    {
        return Get(Singleton<GameSetting>.Instance.cardMode);
    }

    public bool IsNewBestMoves(int cardMode, int moves)
    {
        Stats stats = Get(cardMode);
        return stats.won == 0 || moves < stats.bestMoves;
    }

    public bool IsNewBestScore(int cardMode, int score)
    {
        // Score has no won == 0 case: a first win scoring 0 is not a new best, and bestScore
        // simply stays at its initial 0.
        return score > Get(cardMode).bestScore;
    }

    public bool IsNewBestTime(int cardMode, int time)
    {
        Stats stats = Get(cardMode);
        return stats.won == 0 || time < stats.bestTime;
    }

    public void SetGameStats(int cardMode, bool win, int score, int moves, int time)
    {
        Stats stats = Get(cardMode);
        if (win)
        {
            if (IsNewBestMoves(cardMode, moves)) stats.bestMoves = moves;
            if (IsNewBestTime(cardMode, time)) stats.bestTime = time;
            if (IsNewBestScore(cardMode, score)) stats.bestScore = score;
            stats.won++;
        }
        stats.played++;
        Save();
    }

    public void Reset()
    {
        // Only the current card mode's record is replaced; the other modes keep their counts.
        modes[Singleton<GameSetting>.Instance.cardMode] = new Stats();
        Save();
    }
}
