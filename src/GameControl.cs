using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;

/// <summary>
/// The table of scene 1: deals, layouts, hint, undo, finishing, saving and the small calls of the
/// dialogs.
/// Scene fields (each object named after its field):
///   uiTable        Transform of the table, under the UIRoot; holds uiSlotParents, uiHint and the
///                  52 cards, which Start makes from "Prefabs/Card" (a GameObject with a UISprite,
///                  its width and height the card's size, and CardBase with uiSprite set to it).
///   uiSlotParents  14 empty Transforms under uiTable, one per MoveRule slot index 0-13; the
///                  layouts below place them and each slot's GameObject is put under its own.
///   uiScore, uiMoves, uiTime  UILabels of the table's figures.
///   uiBackdrop     UISprite of the table's backdrop.
///   uiMessageBox, uiMessageBoxNY, uiGameWin (the same object as UIControl's), uiRateBox: the
///                  dialogs, inactive at start; uiHint (UIHint) under uiTable, inactive.
/// </summary>
public class GameControl : MonoBehaviour
{
    public enum GameType { random, daily };

    class SaveData
    {
        public List<string> slots;
        public List<string> deal;
        public string history;
        public int score;
        public int moves;
        public int time;
        public int cardMode;
        public GameType gameType;
        public DateTime gameDateTime;
    }

    public static GameControl gameControl;

    public Transform uiTable;
    public List<Transform> uiSlotParents;
    public UILabel uiScore;
    public UILabel uiMoves;
    public UILabel uiTime;
    public UISprite uiBackdrop;
    public UIMessageBox uiMessageBox;
    public UIMessageBoxNY uiMessageBoxNY;
    public UIHint uiHint;
    public UIGameWin uiGameWin;
    public UIRateBox uiRateBox;

    public GameType gameType;
    public DateTime gameDateTime;
    public bool isWin;
    public bool autoPlaying;
    public bool gameInit = true;
    // The draw mode of the game on the table: GameSetting.cardMode at its deal.
    public int cardMode = 1;

    const string saveName = "UnfinishedGame";
    List<CardBase> cards = new List<CardBase>();
    // The slots' JSON right after the deal, for a restart.
    List<string> dealData;
    MoveCardCtrl hintCtrl;

    /// <summary>
    /// True while the cards take no input.
    /// </summary>
    public bool locked
    {
        get { return gameInit || autoPlaying || isWin || hintCtrl != null; }
    }

    void Awake()
    {
        gameControl = this;
    }

    IEnumerator Start()
    {
        ClearNotices();
        MoveRule.Instance.Init();
        for (int i = 0; i < 52; i++)
        {
            GameObject go = Instantiate(Resources.Load("Prefabs/Card")) as GameObject;
            go.transform.parent = uiTable;
            go.transform.localScale = Vector3.one;
            CardBase card = go.GetComponent<CardBase>();
            card.suit = (CardBase.Suit)(i / 13);
            card.rank = i % 13 + 1;
            card.Flip(false, false);
            go.name = card.ToString();
            cards.Add(card);
        }
        UIControl.uiControl.Init();
        GameSetting setting = Singleton<GameSetting>.Instance;
        ShowHintButtons();
        if (!string.IsNullOrEmpty(setting.language))
        {
            Localization.language = setting.language;
        }
        ChangeBackdrop();

        if (!Resume())
        {
            SolvableData data = Singleton<SolvableData>.Instance;
            while (data.roundList.Count == 0)
            {
                yield return null;
            }
            gameType = GameType.random;
            gameDateTime = DateTime.Now;
            Deal(data.GetRandomtRound());
        }
        gameInit = false;

        string today = DateTime.Now.ToString("yyyy-M-d");
        if (setting.lastDailyNotice != today)
        {
            setting.lastDailyNotice = today;
            setting.Save();
            UIControl.uiControl.bottom.ShowDailyNoticeDailog();
        }
        ShowDailyBottomTip();
    }

    void Update()
    {
        if (hintCtrl != null)
        {
            hintCtrl.OnUpdate();
        }

        Stats stats = Singleton<Stats>.Instance;
        GameSetting setting = Singleton<GameSetting>.Instance;
        uiScore.text = stats.score.ToString();
        uiMoves.text = stats.moves.ToString();
        uiTime.text = stats.time;
        uiScore.gameObject.SetActive(setting.scoring == 1);
        uiMoves.gameObject.SetActive(setting.timeMoves == 1);
        uiTime.gameObject.SetActive(setting.timeMoves == 1);

        if (Input.GetKeyDown(KeyCode.Escape))
        {
            OnEscapeKeyDown();
        }
    }

    void OnEscapeKeyDown()
    {
        if (uiMessageBoxNY.gameObject.activeSelf)
        {
            uiMessageBoxNY.Show(false, null, null);
        }
        else if (uiMessageBox.gameObject.activeSelf)
        {
            uiMessageBox.Show(false, null, null);
        }
        else if (uiRateBox.IsShowing())
        {
            uiRateBox.OnEscapeKeyDown();
        }
        else if (!UIControl.uiControl.OnEscapeKeyDown())
        {
            ShowMessageBoxNY(Utils.GetLocalizationValue(UIConstantString.QUIT_GAME), delegate(bool yes) {
                if (yes)
                {
                    Application.Quit();
                }
            });
        }
    }

    #region deal

    /// <summary>
    /// A deal line has 8 groups: groups 0-6 go to the anchors (slots 7-13), bottom card first, the
    /// last one face up; group 7 is the deck (slot 6), bottom first, so its last card is drawn
    /// first.
    /// </summary>
    void Deal(CardSolvableRound round)
    {
        List<CardSlot> slots = MoveRule.Instance.allCardSlot;
        foreach (CardSlot slot in slots)
        {
            slot.Clear();
        }
        for (int k = 0; k < 8; k++)
        {
            List<CardSolvableItem> group = round.cardList[k];
            List<CardBase> list = new List<CardBase>();
            foreach (CardSolvableItem item in group)
            {
                CardBase card = cards.Find((CardBase c) => { return c.suit == item.suit && c.rank == item.rank; });
                card.Flip(k < 7 && list.Count == group.Count - 1, false);
                list.Add(card);
            }
            slots[k < 7 ? 7 + k : 6].AddCards(list);
        }
        dealData = SlotsToJson();
        NewGame();
    }

    List<string> SlotsToJson()
    {
        List<string> list = new List<string>();
        foreach (CardSlot slot in MoveRule.Instance.allCardSlot)
        {
            list.Add(slot.ToJsonString());
        }
        return list;
    }

    void SetSlots(List<string> data)
    {
        List<CardSlot> slots = MoveRule.Instance.allCardSlot;
        for (int i = 0; i < slots.Count; i++)
        {
            slots[i].Clear();
            slots[i].FromJsonString(data[i], cards);
        }
    }

    void NewGame()
    {
        cardMode = Singleton<GameSetting>.Instance.cardMode;
        isWin = false;
        hintCtrl = null;
        uiHint.Show(false);
        Singleton<MoveHistory>.Instance.Clear();
        Singleton<Stats>.Instance.Reset();
        ShowCards(true);
        foreach (CardSlot slot in MoveRule.Instance.allCardSlot)
        {
            slot.SetRefresh();
        }
    }

    /// <summary>
    /// The game on the table is given up: a started one counts as played and lost.
    /// </summary>
    void LeaveGame()
    {
        Stats stats = Singleton<Stats>.Instance;
        if (!isWin && stats.moves > 0)
        {
            Singleton<TotalStats>.Instance.SetGameStats(Singleton<GameSetting>.Instance.cardMode, false, stats.score, stats.moves, stats.timeElapse);
        }
        EndFirstPlay();
    }

    void EndFirstPlay()
    {
        GameSetting setting = Singleton<GameSetting>.Instance;
        if (setting.firstPlay == 1)
        {
            setting.firstPlay = 0;
            setting.Save();
        }
    }

    public void StartNewGame()
    {
        if (gameInit || autoPlaying) return;
        LeaveGame();
        gameType = GameType.random;
        gameDateTime = DateTime.Now;
        Deal(Singleton<SolvableData>.Instance.GetRandomtRound());
    }

    public void RestartGame()
    {
        if (locked) return;
        LeaveGame();
        SetSlots(dealData);
        NewGame();
    }

    public void StartDailyGame(DateTime date)
    {
        if (gameInit || autoPlaying) return;
        LeaveGame();
        gameType = GameType.daily;
        gameDateTime = date;
        // One deal a day, in turn from the first line of the file.
        Deal(Singleton<SolvableData>.Instance.GetDailyRound((int)(date.Date - new DateTime(2000, 1, 1)).TotalDays));
    }

    #endregion

    #region play

    public void UndoMove()
    {
        if (locked) return;
        Move move = Singleton<MoveHistory>.Instance.Pop();
        if (move == null) return;
        Singleton<Stats>.Instance.TakeBack(move.score);
        MoveRule.Instance.allCardSlot[move.to].ReverseMove(move);
    }

    public void SetEmptyHistory()
    {
        Singleton<MoveHistory>.Instance.Clear();
    }

    /// <summary>
    /// Shows one useful move: a card to a site; a run that uncovers a card or leaves its column,
    /// or the draw pile's card, onto an anchor; else the deck while a card in it could play.
    /// </summary>
    public void ShowHint()
    {
        if (Singleton<GameSetting>.Instance.hint == 0 || locked) return;
        MoveRule rule = MoveRule.Instance;
        List<CardAnchor> anchors = rule.GetCardAnchor();
        List<CardSlot> sources = new List<CardSlot>(anchors);
        sources.Add(rule.GetCardDraw());

        CardSlot target = null;
        foreach (CardSlot source in sources)
        {
            CardBase top = source.GetTopCard();
            if (top != null && top.flip && rule.SmartMoveSite(top, source, ref target))
            {
                HintMove(source, source.Count() - 1, target);
                return;
            }
        }
        foreach (CardSlot source in sources)
        {
            bool draw = source is CardDraw;
            int i = draw ? source.Count() - 1 : source.cardStack.FindIndex((CardBase c) => { return c.flip; });
            if (i < 0) continue;
            if (rule.SmartMove(source.cardStack.GetRange(i, source.Count() - i), source, ref target) && (i > 0 || draw || target.Count() > 0))
            {
                HintMove(source, i, target);
                return;
            }
        }

        CardDeck deck = rule.GetCardDeck();
        List<CardBase> stock = new List<CardBase>(deck.cardStack);
        stock.AddRange(rule.GetCardDraw().cardStack);
        bool playable = stock.Exists((CardBase card) => {
            return rule.GetCardSites().Exists((CardSite site) => { return site.Takes(card); })
                || anchors.Exists((CardAnchor anchor) => { return anchor.CanDropCard(card); });
        });
        if (playable)
        {
            ShowHintSprite(deck.GetPosition());
            StartCoroutine(HideHint());
        }
    }

    void ShowHintSprite(Vector3 pos)
    {
        uiHint.SetPosition(pos);
        uiHint.SetSize(cards[0].uiSprite.width, cards[0].uiSprite.height);
        uiHint.Show(true);
        uiHint.PlayShiningAni(true);
    }

    IEnumerator HideHint()
    {
        yield return new WaitForSeconds(1.5f);
        uiHint.Show(false);
    }

    /// <summary>
    /// The run from index up slides to the target with the hint, then goes back.
    /// </summary>
    void HintMove(CardSlot source, int index, CardSlot target)
    {
        List<CardBase> run = source.cardStack.GetRange(index, source.Count() - index);
        ShowHintSprite(run[0].GetPosition());
        hintCtrl = new MoveCardCtrl(target);
        hintCtrl.HintMove(run, uiHint.gameObject, delegate(MoveCardCtrl.State state) {
            hintCtrl = null;
            uiHint.Show(false);
            source.SetRefresh();
        });
    }

    /// <summary>
    /// Once every card is face up and the deck and draw pile are empty, the rest plays itself.
    /// </summary>
    public void CheckGamePoint()
    {
        if (gameInit || autoPlaying || CheckGameWin()) return;
        MoveRule rule = MoveRule.Instance;
        if (rule.GetCardDeck().Count() > 0 || rule.GetCardDraw().Count() > 0) return;
        foreach (CardAnchor anchor in rule.GetCardAnchor())
        {
            if (anchor.cardStack.Exists((CardBase c) => { return !c.flip; })) return;
        }
        StartCoroutine(AutoPlay());
    }

    IEnumerator AutoPlay()
    {
        autoPlaying = true;
        CardSlot site = null;
        bool moved = true;
        while (moved && !isWin)
        {
            moved = false;
            yield return new WaitForSeconds(0.1f);
            foreach (CardAnchor anchor in MoveRule.Instance.GetCardAnchor())
            {
                CardBase top = anchor.GetTopCard();
                if (top != null && MoveRule.Instance.SmartMoveSite(top, anchor, ref site))
                {
                    anchor.OnTapCard(top);
                    moved = true;
                    break;
                }
            }
        }
        autoPlaying = false;
    }

    public bool CheckGameWin()
    {
        if (isWin) return true;
        int count = 0;
        foreach (CardSite site in MoveRule.Instance.GetCardSites())
        {
            count += site.Count();
        }
        if (count < 52) return false;

        isWin = true;
        Singleton<Stats>.Instance.Pause();
        Singleton<GameSaveData>.Instance.Save(saveName, "");
        StartCoroutine(ShowGameWin());
        return true;
    }

    IEnumerator ShowGameWin()
    {
        // The last card lands first.
        yield return new WaitForSeconds(0.5f);
        uiGameWin.Show(true);
        uiGameWin.SetData();
        EndFirstPlay();
    }

    public void ShowCards(bool show)
    {
        foreach (CardBase card in cards)
        {
            card.gameObject.SetActive(show);
        }
    }

    #endregion

    #region layout

    public void ChangePortraitLayout()
    {
        PlaceSlots(false);
    }

    public void ChangeLandscapeLayout()
    {
        PlaceSlots(true);
    }

    /// <summary>
    /// Portrait: the top row holds the sites, the empty slot, the draw pile and the deck in
    /// columns 0-6, the anchors lie below. Landscape: the anchors in the middle, the sites in a
    /// column on the left, the deck above the draw pile on the right. Left-handed play mirrors x.
    /// </summary>
    void PlaceSlots(bool landscape)
    {
        float mirror = Singleton<GameSetting>.Instance.leftHanded == 1 ? -1f : 1f;
        for (int i = 0; i < uiSlotParents.Count; i++)
        {
            Vector3 pos;
            if (i >= 7)
            {
                pos = new Vector3(-300 + 100 * (i - 7), landscape ? 250 : 320, 0);
            }
            else if (!landscape)
            {
                pos = new Vector3(-300 + 100 * i, 470, 0);
            }
            else
            {
                pos = i < 4 ? new Vector3(-470, 250 - 150 * i, 0) : new Vector3(470, 250 - 170 * (6 - i), 0);
            }
            pos.x *= mirror;
            uiSlotParents[i].localPosition = pos;
        }
        StartCoroutine(UpdateParticleScale());
        SetLayout();
    }

    // The root takes its new scale in its next Update, so the particles follow a frame later.
    IEnumerator UpdateParticleScale()
    {
        yield return null;
        foreach (ScaleParticles particles in UIControl.uiControl.uiRoot.GetComponentsInChildren<ScaleParticles>())
        {
            particles.UpdateScale();
        }
    }

    public void SetLayout()
    {
        List<CardSlot> slots = MoveRule.Instance.allCardSlot;
        for (int i = 0; i < slots.Count; i++)
        {
            slots[i].SetParent(uiSlotParents[i]);
        }
    }

    public void ChangeCardBack()
    {
        foreach (CardBase card in cards)
        {
            card.Flip(card.flip, false);
        }
    }

    public void ChangeCardFront()
    {
        ChangeCardBack();
    }

    public void ChangeBackdrop()
    {
        uiBackdrop.spriteName = Singleton<GameSetting>.Instance.backdrop;
    }

    /// <summary>
    /// Both bottom bars show the hint button while the hint setting is on.
    /// </summary>
    public void ShowHintButtons()
    {
        foreach (UIBottom bottom in UIControl.uiControl.uiBottom)
        {
            bottom.uiHintBtn.gameObject.SetActive(Singleton<GameSetting>.Instance.hint == 1);
        }
    }

    public void ShowDailyBottomTip()
    {
        DateTime now = Singleton<NtpClient>.Instance.now;
        bool show = !Singleton<DataDaily>.Instance.Solved(now.Year, now.Month, now.Day);
        foreach (UIBottom bottom in UIControl.uiControl.uiBottom)
        {
            bottom.ShowDailyTips(show);
        }
    }

    #endregion

    #region dialogs and device

    public void ShowMessageBox(string text)
    {
        uiMessageBox.Show(true, text, null);
    }

    public void ShowMessageBoxNY(string text, Callback<bool> callback)
    {
        uiMessageBoxNY.Show(true, text, callback);
    }

    public void ShowRate()
    {
        if (Singleton<GameSetting>.Instance.rateNotice != UIRateBox.RATE_NOTICE_OFF)
        {
            uiRateBox.Show(true);
        }
    }

    public void ShowRate2Unlock()
    {
        ShowRate();
    }

    public void ShowInviteAdBox(Callback<bool> callback)
    {
        ShowMessageBoxNY(Utils.GetLocalizationValue(UIConstantString.INVITE_FRIENDS_MESSAGE), delegate(bool yes) {
            if (yes)
            {
                SendInvitation();
            }
            if (callback != null)
            {
                callback(yes);
            }
        });
    }

    public void ShowInvite2Unlock(bool show)
    {
        if (!show) return;
        ShowInviteAdBox(delegate(bool yes) {
            if (yes)
            {
                UIControl ui = UIControl.uiControl;
                ui.uiOption[ui.currentOrientation].uiCardBack.RefreshCardBack();
            }
        });
    }

    /// <summary>
    /// Sending it unlocks the invite card back. After a win the message is the challenge one.
    /// </summary>
    public void SendInvitation()
    {
        string message = UIConstantString.INVITE_MESSAGE[isWin ? 1 : 0];
        Singleton<ZJAndroid>.Instance.sendInvitation(Utils.GetLocalizationValue(UIConstantString.INVITE_TITLE), Utils.GetLocalizationValue(message));
        Singleton<DataInvite>.Instance.DidInvite();
    }

    public void ShowLeaderBoard()
    {
        Singleton<ZJAndroid>.Instance.showAllLeaderboards();
    }

    public void ShowBanner(bool show)
    {
        if (show)
        {
            Singleton<ZJAndroid>.Instance.showBanner();
        }
        else
        {
            Singleton<ZJAndroid>.Instance.hideBanner();
        }
    }

    #endregion

    #region save and resume

    bool Resume()
    {
        string json = Singleton<GameSaveData>.Instance.Load(saveName);
        if (string.IsNullOrEmpty(json)) return false;
        SaveData save = JsonConvert.DeserializeObject<SaveData>(json);
        gameType = save.gameType;
        gameDateTime = save.gameDateTime;
        dealData = save.deal;
        SetSlots(save.slots);
        NewGame();
        Singleton<MoveHistory>.Instance.FromJsonString(save.history);
        Singleton<Stats>.Instance.Reset(save.score, save.moves, save.time);
        cardMode = save.cardMode;
        return true;
    }

    /// <summary>
    /// Saves an unfinished game (a won one clears the save) and sets the reminders.
    /// </summary>
    void SaveGame()
    {
        if (gameInit) return;
        string json = string.Empty;
        if (!isWin)
        {
            Stats stats = Singleton<Stats>.Instance;
            SaveData save = new SaveData() {
                slots = SlotsToJson(),
                deal = dealData,
                history = Singleton<MoveHistory>.Instance.ToJsonString(),
                score = stats.score,
                moves = stats.moves,
                time = stats.timeElapse,
                cardMode = cardMode,
                gameType = gameType,
                gameDateTime = gameDateTime
            };
            json = JsonConvert.SerializeObject(save);
        }
        Singleton<GameSaveData>.Instance.Save(saveName, json);

        if (Singleton<GameSetting>.Instance.notify == 1)
        {
            if (!isWin)
            {
                LocalNotificationManager.SetUnfinishGameNotice();
            }
            LocalNotificationManager.SetDailyGameNotice();
            LocalNotificationManager.SetBackToGameNotice();
        }
    }

    void ClearNotices()
    {
        LocalNotificationManager.ClearNotification(LocalNotificationManager.DailyNotice);
        LocalNotificationManager.ClearNotification(LocalNotificationManager.UnfinishNotice);
        LocalNotificationManager.ClearNotification(LocalNotificationManager.BackToGameNotice);
    }

    void OnApplicationPause(bool paused)
    {
        if (paused)
        {
            Singleton<Stats>.Instance.Pause();
            SaveGame();
        }
        else
        {
            ClearNotices();
            if (!isWin)
            {
                Singleton<Stats>.Instance.Resume();
            }
        }
    }

    void OnApplicationQuit()
    {
        SaveGame();
    }

    #endregion
}
