/*
 * Tracks scores from finished games in two lists saved through GameSaveData. scoreDataList holds
 * every result, newest first. day7Status holds one best-score entry per day for seven days in a
 * row, starting on the day it was last reset. Awake loads both lists, and resets the window when
 * today falls outside it or when an earlier day in it has a zero score. SetTodayScore adds a
 * result and raises today's best, while the getters read the lists without saving. Days are
 * matched by the local date text from Today, so both lists must keep that format.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

public class ScoreData
{
    public int score;
    public int moves;
    public int time;
    public string date;

    /// <summary>
    /// Declared without override, so this text appears only when it is called through a ScoreData
    /// reference, as the log loops below do.
    /// </summary>
    public string ToString()
    {
        return "ScoreData date = " + date + ", score = " + score;
    }
}

public class ScoreStats : Singleton<ScoreStats>
{
    public List<ScoreData> scoreDataList = new List<ScoreData>();
    public List<ScoreData> day7Status = new List<ScoreData>();
   
    void Awake()
    {
        InitData();
    }

    string Today()
    {
        return System.DateTime.Now.ToString("yyyy-M-d");
    }

    /// <summary>
    /// Starts a new window at today and also wipes the full history, saving both empty states.
    /// </summary>
    void ResetData()
    {
        day7Status.Clear();
        for (int k=0; k<7; k++)
        {
            var date = DateTime.Now.AddDays(k);
            var dateString = date.ToString("yyyy-M-d");

            var data = new ScoreData();
            data.date = dateString;
            data.score = 0;
            data.time = 0;
            data.moves = 0;

            day7Status.Add(data);
        }

        string json = JsonConvert.SerializeObject(day7Status);
        Debug.Log("ResetData day7Status json = " + json);

        Singleton<GameSaveData>.Instance.Save("day7Status", json);

        scoreDataList.Clear();
        string scoreDataListJson = JsonConvert.SerializeObject(scoreDataList);
        Debug.Log("ResetData scoreDataList json = " + scoreDataListJson);

        Singleton<GameSaveData>.Instance.Save("scoreDataList", scoreDataListJson);
    }

    void InitData()
    {
        string jDay7Status = Singleton<GameSaveData>.Instance.Load("day7Status");
        if (string.IsNullOrEmpty(jDay7Status))
        {
            ResetData();
        }
        else
        {
            day7Status = JsonConvert.DeserializeObject<List<ScoreData>>(jDay7Status);
        }
       
        string today = Today();

        bool found = false;
        bool miss = false;
        // The date test runs before the score test, so today's own entry counts as found even with
        // a zero score, while any earlier zero-score day sets miss instead. Example: with scores
        // 90, 0, 0 for days 1, 2 and 3 and today being day 3, the loop stops at day 2 with miss,
        // which forces a reset.
        for (int k = 0; k < day7Status.Count; k++)
        {
            if (day7Status[k].date == today)
            {
                found = true;
                break;
            }
            if (day7Status[k].score == 0)
            {
                miss = true;
                break;
            }
        }


        Debug.Log("ScoreStats found = " + found + ", miss = " + miss);

        if (miss || !found)
        {
            ResetData();
        }
        else
        {
            // The history is loaded only when the window survives, and every reset leaves it
            // empty.
            string jScoreDataList = Singleton<GameSaveData>.Instance.Load("scoreDataList");
            Debug.Log("jScoreDataList = " + jScoreDataList);

            if (!string.IsNullOrEmpty(jScoreDataList))
            {
                scoreDataList = JsonConvert.DeserializeObject<List<ScoreData>>(jScoreDataList);
            }
        }

        Debug.Log("===== scoreDataList ");
        foreach (ScoreData data in scoreDataList)
        {
            Debug.Log(data.ToString());
        }
        Debug.Log("===== scoreDataList end");

        Debug.Log("===== day7Status ");
        foreach (ScoreData data in day7Status)
        {
            Debug.Log(data.ToString());
        }
        Debug.Log("===== day7Status end");
    }

    public void SetTodayScore(int score, int moves, int time)
    {
        Debug.Log("SetTodayScore score " + score + ", moves = " + moves);

        string today = Today();

        var data = new ScoreData();
        data.date = today;
        data.moves = moves;
        data.score = score;
        data.time = time;
        // Inserting at index 0 keeps the list newest first, which GetTodayTopScore relies on.
        scoreDataList.Insert(0, data);

        string json = JsonConvert.SerializeObject(scoreDataList);
        Singleton<GameSaveData>.Instance.Save("scoreDataList", json);

        // day7Status is rewritten only when today's entry exists and the new score beats it;
        // otherwise only the history is saved.
        for (int k = 0; k < day7Status.Count; k++)
        {
            if (day7Status[k].date == today && score > day7Status[k].score)
            {
                day7Status[k].score = score;
                string json2 = JsonConvert.SerializeObject(day7Status);
                Singleton<GameSaveData>.Instance.Save("day7Status", json2);                
                break;
            }
        }
    }

    public List<ScoreData> GetTodayTopScore()
    {
        List<ScoreData> list = new List<ScoreData>();

        string today = Today();

        // Stops at the first entry that is not from today, so it reads only the leading run of
        // today's results.
        foreach (ScoreData data in scoreDataList)
        {
            if (data.date != today)
            {
                break;
            }
            list.Add(data);
        }

        if (list.Count > 0)
        {
            list.Sort(delegate (ScoreData x, ScoreData y)
            {
                return y.score.CompareTo(x.score);
            });
        }

        return list;
    }

    public List<ScoreData> Get7DaysTopScore()
    {
        List<ScoreData> list = new List<ScoreData>();
        // Sorts a copy, highest first, so day7Status itself keeps its date order.
        if (day7Status.Count > 0)
        {
            list.AddRange(day7Status);

            list.Sort(delegate(ScoreData x, ScoreData y)
            {
                return y.score.CompareTo(x.score);
            });
        }
        return list;
    }

    /// <summary>
    /// Returns the stored entry itself, not a copy, or null when today is not in the window.
    /// </summary>
    public ScoreData GetTodayHighScore()
    {
        string today = Today();
        foreach (ScoreData data in day7Status)
        {
            if (today == data.date)
            {
                return data;
            }
        }

        return null;
    }

    public List<ScoreData> Get7DaysStatus()
    {
        return day7Status;
    }

}
