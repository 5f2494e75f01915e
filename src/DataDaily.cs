/*
 * Stores daily challenge scores as one list of 31 ints per month, saved in GameSaveData under the
 * key year_month, plus allTimeCrown, a count of days solved. Months load lazily into cachedScores.
 * A query for a month with no saved data first creates and saves an all-zero list. A score of 0
 * means the day is unsolved, and day is 1-based, read at index day-1.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

public class DataDaily : Singleton<DataDaily> 
{
    public int showingMonth;
    public int showingYear;

    public int allTimeCrown{get; private set;}

    /// <summary>
    /// Keyed like GetKeyName; the cached lists are the same objects that SetTodayScore changes and
    /// saves.
    /// </summary>
    Dictionary<string, List<int>> cachedScores = new Dictionary<string, List<int>>();

    /// <summary>
    /// Loads allTimeCrown, or saves 0 on first launch so the key exists from then on.
    /// </summary>
    void Awake()
    {
        string allTimeCrownJson = Singleton<GameSaveData>.Instance.Load("allTimeCrown");
        if(String.IsNullOrEmpty(allTimeCrownJson))
        {
            allTimeCrown = 0;
            string jStr = JsonConvert.SerializeObject(allTimeCrown);
            Singleton<GameSaveData>.Instance.Save("allTimeCrown", jStr);
        }else
        {
            allTimeCrown = JsonConvert.DeserializeObject<int>(allTimeCrownJson);
        }

        showingYear = 0;
        showingMonth = 0;
    }

    /// <summary>
    /// Always 31 zero slots, whatever the month's length, saved at once and cached.
    /// </summary>
    void InitMonthData(int year, int month)
    {
        List<int> scores = new List<int>();
        for(int i = 0; i < 31; ++i)
        {
            scores.Add(0);
        }

        string jStr = JsonConvert.SerializeObject(scores);
        string monthDataName = GetKeyName(year, month);
        Singleton<GameSaveData>.Instance.Save(monthDataName, jStr);
        cachedScores[monthDataName] = scores;
    }

    /// <summary>
    /// Day 1 reads index 0, day 31 reads index 30.
    /// </summary>
    public int GetScore(int year, int month, int day)
    {
        string keyName = year + "_" + month;
        if(!CacheMonthData(year,month))
        {
            InitMonthData(year, month);
        }

        List<int> monthScores = cachedScores[keyName];
        //数据index对应月份的天
        return monthScores[day-1];
    }

    string GetKeyName(int year, int month)
    {
        return year + "_" + month;
    }

    /// <summary>
    /// True when the month is cached or could be loaded from save data; false when nothing is
    /// saved, leaving the cache as it was.
    /// </summary>
    bool CacheMonthData(int year, int month)
    {
        string keyname = GetKeyName(year, month);
        if(!cachedScores.ContainsKey(keyname))
        {
            string data = Singleton<GameSaveData>.Instance.Load(keyname);
            if (String.IsNullOrEmpty(data))
            {
                return false ;
            }
            List<int> scores = JsonConvert.DeserializeObject<List<int>>(data);
            cachedScores[keyname] = scores;
        }
        return true;
    }

    //当前score是不是本月所有score 最大
    public bool TopScoreInMonth(int year, int month, int score)
    {
        // True only when score is strictly above every stored day of the month, including a score
        // already saved for today; with a stored best of 500, 501 gives true and 500 gives false.
        if(!CacheMonthData(year, month))
        {
            InitMonthData(year, month);
        }
        string keyname = GetKeyName(year, month);
        List<int> monthScores = cachedScores[keyname];
        bool ret = true;
        foreach(int aScore in monthScores)
        {
            if(aScore >= score)
            {
                ret = false ;
                break;
            }
        }

        return ret;
    }

    /// <summary>
    /// A day counts as solved when its stored score is non-zero.
    /// </summary>
    public bool Solved(int year, int month, int day)
    {
        if(!CacheMonthData(year,month))
        {
            InitMonthData(year, month);
        }
        string keyname = GetKeyName(year, month);
        List<int> monthScores = cachedScores[keyname];
        return monthScores[day-1] != 0 ;
    }

    /// <summary>
    /// The crown count rises only when a day first goes from 0 to a non-zero score; overwriting a
    /// score or writing 0 leaves it as it is. The whole month list is saved on every call.
    /// </summary>
    public void SetTodayScore(int year, int month, int day, int score)
    {
        string keyname = GetKeyName(year, month);
        if (!CacheMonthData(year,month))
        {
            InitMonthData(year, month);
        }
        List<int> monthScores = cachedScores[keyname];
        if(monthScores[day-1] == 0 && score != 0)
        {
            //第一次完成这一天游戏
            IncreaseAndSaveAllTimeCrown();
        }
        monthScores[day-1] = score;
        string jStr = JsonConvert.SerializeObject(monthScores);
        Debug.Log("Save monthDataName = "+keyname+", jStr = "+jStr);
        Singleton<GameSaveData>.Instance.Save(keyname, jStr);
    }

    /// <summary>
    /// Counts the days of the month whose score is above zero.
    /// </summary>
    public int GetCompleteCount(int year, int month)
    {
        int count = 0;
        string keyname = GetKeyName(year, month);
        if (!CacheMonthData(year,month))
        {
            InitMonthData(year, month);
        }
        List<int> monthScores = cachedScores[keyname];
        foreach (int score in monthScores)
        {
            if(score > 0)
            {
                count++;
            }
        }

        return count;
    }

    void IncreaseAndSaveAllTimeCrown()
    {
        allTimeCrown++;
        string jStr = JsonConvert.SerializeObject(allTimeCrown);
        Singleton<GameSaveData>.Instance.Save("allTimeCrown", jStr);
    }
}
