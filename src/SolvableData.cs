/*
 * Loads lists of pre-made card deals from two streaming-asset text files, one deal per line, and
 * turns a chosen line into nested lists of suits and ranks. Start launches LoadAllSolvables, which
 * fills dailyRoundList from "sd" and roundList from "ey". The getters index those lists, so
 * loading must have finished first. CardSolvableRound splits a line into groups, and
 * CardSolvableItem parses each card.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.IO;

public class CardSolvableRound
{
    public List<List<CardSolvableItem>> cardList = new List<List<CardSolvableItem>>();

    public CardSolvableRound(string line)
    {
        // Groups are split on '|' and the cards inside them on spaces. Blank tokens are dropped,
        // but an empty group is still added, so a line with n bars always gives n + 1 groups. Trim
        // also removes a trailing '\r' left over from splitting lines on '\n'.
        string[] groupStrings = line.Split('|');
        foreach (var group in groupStrings)
        {
            string g = group.Trim();
            List<CardSolvableItem> grounpList = new List<CardSolvableItem>();
            string[] items = g.Split(' ');

            foreach (var item in items)
            {
                if (!string.IsNullOrEmpty(item))
                {
                    grounpList.Add(new CardSolvableItem(item));
                }
            }
            cardList.Add(grounpList);
        }
    }
}

public class CardSolvableItem
{
    public CardBase.Suit suit;
    public int rank;

    /// <summary>
    /// Expects "suit-rank"; for example, "2-11" gives suit 3 after translation and rank 11. A token
    /// without '-' or with non-numeric parts throws.
    /// </summary>
    public CardSolvableItem(string s)
    {
        var items = s.Split('-');

        int tempSuit = int.Parse(items[0]);
        int tempRank = int.Parse(items[1]);

        this.suit = (CardBase.Suit)TranslateIxveTorSuit(tempSuit);
        this.rank = tempRank;
    }

    /// <summary>
    /// Maps 0→2, 1→1, 2→3 and 3→0, and any other value falls through to 0.
    /// </summary>
    int TranslateIxveTorSuit(int s)
    {
        int ts = 0;
        
        switch (s)
        {
            case 0:
                ts = 2;
                break;
            case 1:
                ts = 1;
                break;
            case 2:
                ts = 3;
                break;
            case 3:
                ts = 0;
                break;
        }

        return ts;
    }
}

public class SolvableData : Singleton<SolvableData>
{
    public List<string> roundList = new List<string>();
    public List<string> dailyRoundList = new List<string>();

    void Start()
    {
        StartCoroutine(LoadAllSolvables());

    }

    IEnumerator LoadAllSolvables()
    {
        string sdFilePath = Path.Combine(Application.streamingAssetsPath, "sd");
        string easyFilePath = Path.Combine(Application.streamingAssetsPath, "ey");

        {
            WWW www = new WWW(sdFilePath);
            yield return www;

            while (!www.isDone)
                yield return null;

            // A missing or empty "sd" file leaves dailyRoundList empty, while the "ey" read has no
            // such check.
            if (www.size > 0)
            {
                string[] lines = www.text.Split('\n');

                foreach(string solvable in lines)
                {
                    if (!string.IsNullOrEmpty(solvable))
                    {
                        this.dailyRoundList.Add(solvable);
                    }
                }
            }
            www.Dispose();
        }
 

        WWW www2 = new WWW(easyFilePath);
        yield return www2;

        while (!www2.isDone)
            yield return null;

        string[] ew = www2.text.Split('\n');


        foreach (string solvable in ew)
        {
            if (!string.IsNullOrEmpty(solvable))
            {
                this.roundList.Add(solvable);
            }
        }
        www2.Dispose();

    }

    /// <summary>
    /// Indexes roundList directly, so the list must already hold lines; an empty list makes the
    /// index throw.
    /// </summary>
    public CardSolvableRound GetRandomtRound()
    {
        int randomInt = Utils.GetRandomInt(this.roundList.Count);
        return new CardSolvableRound(roundList[randomInt]);
    }

    /// <summary>
    /// An index past the end wraps around: with 30 lines, index 45 becomes 15. An empty list makes
    /// the modulo throw, and a negative index is not wrapped.
    /// </summary>
    public CardSolvableRound GetDailyRound(int index)
    {
        if (index >= this.dailyRoundList.Count)
        {
            index = index % this.dailyRoundList.Count;
        }
        return new CardSolvableRound(dailyRoundList[index]);
    }
}
