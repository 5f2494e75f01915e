// The scenes and prefabs of the game, as Unity would load them from its assets: scene 0 (the
// login), scene 1 (the table and its dialogs) and the prefabs of Resources/Prefabs. Each object is
// named after the field that holds it; list items after the field and their index (uiPageList0).
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public static class Scenes
{
    // Roots of prefab instances (named after their prefab), for printing.
    static readonly HashSet<GameObject> items = new HashSet<GameObject>();

    public static void Register()
    {
        // Scene 0 holds only the login scene and the messenger helper.
        Engine.RegisterScene(0, () => { Add<LoginScene>(null, "LoginScene"); Add<MessengerHelper>(null, "MessengerHelper"); });
        Engine.RegisterScene(1, Scene1);
        // Each prefab builder returns its root object. A card is a Card object with a CardBase and
        // a fixed-size UISprite.
        Engine.RegisterPrefab("Prefabs/Card", () => {
            CardBase card = Add<CardBase>(null, "Card");
            card.uiSprite = card.gameObject.AddComponent<UISprite>();
            card.uiSprite.width = 90;
            card.uiSprite.height = 130;
            return card.gameObject;
        });
        Engine.RegisterPrefab("Prefabs/CardSlot", () => Add<CardSlot>(null, "CardSlot").gameObject);
        Engine.RegisterPrefab("Prefabs/CardSite", () => Add<CardSite>(null, "CardSite").gameObject);
        Engine.RegisterPrefab("Prefabs/CardAnchor", () => Add<CardAnchor>(null, "CardAnchor").gameObject);
        Engine.RegisterPrefab("Prefabs/CardDeck", () => Add<CardDeck>(null, "CardDeck").gameObject);
        Engine.RegisterPrefab("Prefabs/CardDraw", () => Add<CardDraw>(null, "CardDraw").gameObject);
        // Item prefabs are built through Item so that their roots key their parts when printed.
        // Their icons are Marks, inactive by default, so they print only when the game shows them.
        Engine.RegisterPrefab("Prefabs/Date", () => {
            UIDate d = Item<UIDate>("Date");
            d.uiNumber = Add<UILabel>(d.gameObject, "uiNumber");
            d.uiIconCrown = Mark(d.gameObject, "uiIconCrown", "crown");
            d.uiIconPlatinumCrown = Mark(d.gameObject, "uiIconPlatinumCrown", "platinum crown");
            d.uiTodayIcon = Mark(d.gameObject, "uiTodayIcon", "picked");
            d.uiBefore = Go(d.gameObject, "uiBefore", false);
            d.uiNewTipGo = Mark(d.gameObject, "uiNewTipGo", "new");
            d.ani = d.gameObject.AddComponent<Animation>();
            return d.gameObject;
        });
        Engine.RegisterPrefab("Prefabs/UI_Daily3Item", () => {
            UIDaily3Item d = Item<UIDaily3Item>("UI_Daily3Item");
            d.ani = d.gameObject.AddComponent<Animation>();
            d.uiDayLabel = Add<UILabel>(d.gameObject, "uiDayLabel");
            // uiUndoneGo starts active and uiDoneGo starts inactive.
            d.uiUndoneGo = Mark(d.gameObject, "uiUndoneGo", "undone", true);
            d.uiDoneGo = Mark(d.gameObject, "uiDoneGo", "done");
            return d.gameObject;
        });
        Engine.RegisterPrefab("Prefabs/UI_CardBackItem", () => {
            UICardBackItem c = Item<UICardBackItem>("UI_CardBackItem");
            c.uiTexture = Add<UISprite>(c.gameObject, "uiTexture");
            c.uiLockIconGo = Go(c.gameObject, "uiLockIconGo", false);
            c.uiLockIcon = Add<UISprite>(c.uiLockIconGo, "uiLockIcon");
            c.uiNewIconGo = Mark(c.gameObject, "uiNewIconGo", "new");
            return c.gameObject;
        });
        // Both language prefabs share one build. The foreach variable is fresh on each iteration,
        // so each lambda uses its own prefab name.
        foreach (string name in new[] { "UI_LanguageItem", "UI_LanguageItem_Horizontal" })
            Engine.RegisterPrefab("Prefabs/" + name, () => {
                UILanguageItem l = Item<UILanguageItem>(name);
                l.uiCountry = Add<UILabel>(l.gameObject, "uiCountry");
                l.uiSelectedGo = Mark(l.gameObject, "uiSelectedGo", "selected");
                return l.gameObject;
            });
    }

    // Runs scene 0 until scene 1 is up and a game is dealt; false when that does not happen.
    public static bool Start(float maxSeconds = 20f)
    {
        // Only scene 0 is loaded here. The loop then runs frames and watches for scene 1's
        // GameControl.
        Engine.LoadScene(0);
        // At 30 frames per second, the default of 20 s allows 600 frames.
        for (int n = 0; n < maxSeconds * 30; n++)
        {
            Engine.Frame();
            // The condition holds once a GameControl exists and its gameInit is false; that is
            // taken as the deal being done.
            if (GameControl.gameControl != null && !GameControl.gameControl.gameInit)
            {
                // One more simulated second passes before true is returned and the first screen
                // prints.
                Engine.Run(1f);
                return true;
            }
        }
        return false;
    }

    static void Scene1()
    {
        // GameControl, UIControl and deviceEvent are roots. The visible table and dialogs hang
        // under UIRoot, whose name Path leaves out.
        GameControl gc = Add<GameControl>(null, "GameControl");
        UIControl ui = Add<UIControl>(null, "UIControl");
        ui.deviceEvent = Add<DeviceEvent>(null, "deviceEvent");
        ui.uiRoot = Add<UIRoot>(null, "UIRoot");
        GameObject root = ui.uiRoot.gameObject;

        gc.uiBackdrop = Add<UISprite>(root, "uiBackdrop");
        gc.uiTable = Go(root, "uiTable").transform;
        gc.uiSlotParents = new List<Transform>();
        // Fourteen slot parents, uiSlotParents0 to uiSlotParents13, one for each slot number 0–13
        // listed in the player's help.
        for (int i = 0; i < 14; i++) gc.uiSlotParents.Add(Go(gc.uiTable.gameObject, "uiSlotParents" + i).transform);
        // The hint starts inactive. Program.Settle watches it become active in order to report
        // hints.
        gc.uiHint = Add<UIHint>(gc.uiTable.gameObject, "uiHint", false);
        gc.uiHint.uiHintSprite = gc.uiHint.gameObject.AddComponent<UISprite>();
        gc.uiHint.uiTweenAlpha = Tween<TweenAlpha>(gc.uiHint.gameObject);
        gc.uiHint.uiTweenAlpha.from = 0.3f;
        Add<ScaleParticles>(gc.uiTable.gameObject, "uiWinParticles").gameObject.AddComponent<ParticleSystem>();
        gc.uiScore = Add<UILabel>(root, "uiScore");
        gc.uiMoves = Add<UILabel>(root, "uiMoves");
        gc.uiTime = Add<UILabel>(root, "uiTime");

        // Each list gets the portrait part at index 0 and the landscape part at index 1, in the
        // order of the loop below.
        ui.uiBottom = new List<UIBottom>();
        ui.uiGameTipBox = new List<UIGameTipBox>();
        ui.uiOption = new List<UIOption>();
        ui.uiStatistics = new List<UIStatistics>();
        ui.uiDaily = new List<UIDaily>();
        ui.ui7Day = new List<UIDaily3>();
        ui.uiSelfAd = new List<UISelfAd>();
        UIAtlas atlas = Add<UIAtlas>(root, "uiCardBackAtlas");
        // Thirty sprite names, Card-Back-BG-01 to Card-Back-BG-30. This one atlas is given to the
        // card-back dialog of both layouts.
        for (int i = 1; i <= 30; i++) atlas.spriteList.Add(string.Format("Card-Back-BG-{0:D2}", i));
        foreach (string shape in new[] { "portrait", "landscape" })
        {
            // Both layouts are built under their own parent. Only the portrait bottom bar starts
            // active, and every dialog starts inactive.
            UIBottom b = Bottom(Go(root, shape), shape == "portrait", atlas);
            ui.uiBottom.Add(b);
            ui.uiGameTipBox.Add(b.uiGameTipBox);
            ui.uiOption.Add(b.uiOption);
            ui.uiStatistics.Add(b.uiStatistics);
            ui.uiDaily.Add(b.uiDaily);
            ui.ui7Day.Add(b.ui7Day);
            ui.uiSelfAd.Add(b.uiSelfAd);
        }

        // One win dialog serves both layouts, and UIControl and GameControl hold the same object.
        UIGameWin w = ui.uiGameWin = gc.uiGameWin = Dialog<UIGameWin>(root, "uiGameWin");
        w.ani = w.gameObject.AddComponent<Animation>();
        w.uiScore = Add<UILabel>(w.gameObject, "uiScore");
        w.uiTime = Add<UILabel>(w.gameObject, "uiTime");
        w.uiMoves = Add<UILabel>(w.gameObject, "uiMoves");
        w.uiTodayBest = Add<UILabel>(w.gameObject, "uiTodayBest");
        w.uiRecord = Add<UILabel>(w.gameObject, "uiRecord");
        w.uiConformBtn = Button(w.gameObject, "uiConformBtn");
        w.uiInviteBtn = Button(w.gameObject, "uiInviteBtn");
        w.uiNewGameBtn = Button(w.gameObject, "uiNewGameBtn");
        w.uiCloseBtn = Button(w.gameObject, "uiCloseBtn");
        // The crown animation object starts active with a "crown" label, while the invite tip
        // starts hidden.
        w.uiGetCrownAniGo = Mark(w.gameObject, "uiGetCrownAniGo", "crown", true);
        w.cronAni = w.uiGetCrownAniGo.AddComponent<Animation>();
        w.uiTipInviteGo = Mark(w.gameObject, "uiTipInviteGo", "invite tip");
        // These lists hold three unlabeled objects each, named with the list name plus 0, 1 or 2.
        w.uiCrownList = List(w.gameObject, "uiCrownList", 3, null);
        w.uiRecordBar = List(w.gameObject, "uiRecordBar", 3, null);
        w.uiRecordStar = List(w.gameObject, "uiRecordStar", 3, null);
        string[] records = { "best moves", "best score", "best time" };
        // Record bars and record stars share indexes: 0 is moves, 1 is score and 2 is time,
        // matching the animations assigned below.
        for (int i = 0; i < 3; i++) w.uiRecordBar[i].AddComponent<UILabel>().text = records[i];
        w.bestMoveAni = w.uiRecordStar[0].AddComponent<Animation>();
        w.bestScoreAni = w.uiRecordStar[1].AddComponent<Animation>();
        w.bestTimeAni = w.uiRecordStar[2].AddComponent<Animation>();

        UIMessageBox m = gc.uiMessageBox = Dialog<UIMessageBox>(root, "uiMessageBox");
        // Both message boxes get the same open and close clip names, AM_BoxOpen and AM_BoxClose.
        m.animation = m.gameObject.AddComponent<Animation>();
        (m.aniOpenName, m.aniCloseName) = ("AM_BoxOpen", "AM_BoxClose");
        m.uiText = Add<UILabel>(m.gameObject, "uiText");
        m.uiCancel = Button(m.gameObject, "uiCancel");
        m.uiConfirm = Button(m.gameObject, "uiConfirm");
        UIMessageBoxNY ny = gc.uiMessageBoxNY = Dialog<UIMessageBoxNY>(root, "uiMessageBoxNY");
        ny.animation = ny.gameObject.AddComponent<Animation>();
        (ny.aniOpenName, ny.aniCloseName) = ("AM_BoxOpen", "AM_BoxClose");
        ny.uiText = Add<UILabel>(ny.gameObject, "uiText");
        ny.uiCancel = Button(ny.gameObject, "uiCancel");
        ny.uiConfirm = Button(ny.gameObject, "uiConfirm");
        UIRateBox rate = gc.uiRateBox = Dialog<UIRateBox>(root, "uiRateBox");
        rate.uiStarBtnList = new List<UIButton>();
        // Star buttons are named uiStarBtnList0 to uiStarBtnList4 and listed in that order.
        for (int i = 0; i < 5; i++) rate.uiStarBtnList.Add(Button(rate.gameObject, "uiStarBtnList" + i));
        rate.uiLaterBtn = Button(rate.gameObject, "uiLaterBtn");
    }

    // A bottom bar with its buttons, tweens and tips, and beside it (under the same parent) the
    // tip box and the dialogs it opens.
    static UIBottom Bottom(GameObject p, bool active, UIAtlas atlas)
    {
        // Active only for the portrait parent, so the landscape bar starts hidden.
        UIBottom b = Add<UIBottom>(p, "uiBottom", active);
        GameObject g = b.gameObject;
        b.menuShowing = true;
        b.uiOptionBtn = Button(g, "uiOptionBtn");
        b.uiRankBtn = Button(g, "uiRankBtn");
        b.uiGameBtn = Button(g, "uiGameBtn");
        b.uiHintBtn = Button(g, "uiHintBtn");
        b.uiUndoBtn = Button(g, "uiUndoBtn");
        // A Mark that starts active and has its own name as its text, so it prints like a button:
        // [uiUpDownBtn].
        b.uiUpDownBtn = Mark(g, "uiUpDownBtn", "uiUpDownBtn", true);
        // Tween creates these disabled with a 0.3 s duration. Only their end values are set here:
        // 180° about z for the button, and 160 units down for the two position tweens.
        b.uiUpDownAni = Tween<TweenRotation>(b.uiUpDownBtn);
        b.uiUpDownAni.to = new Vector3(0, 0, 180);
        b.uiBackGroundGo = Go(g, "uiBackGroundGo");
        b.uiTween = Tween<TweenPosition>(Go(g, "uiTween"));
        b.uiTween.to = new Vector3(0, -160, 0);
        b.uiTweenUpdownBtn = Tween<TweenPosition>(Go(g, "uiTweenUpdownBtn"));
        b.uiTweenUpdownBtn.to = new Vector3(0, -160, 0);
        b.uiOptionTipGo = Mark(g, "uiOptionTipGo", "option tip");
        b.uiDailyTipGo = Mark(g, "uiDailyTipGo", "daily tip");
        b.uiTweenFlashing = Tween<TweenAlpha>(Mark(g, "uiTweenFlashing", "flashing"));
        // uiDevAdGo starts hidden with its sprite under it. The uiAdIconNewGame object also starts
        // hidden and prints its own name when shown.
        b.uiDevAdGo = Go(g, "uiDevAdGo", false);
        b.uiDevAdSprite = Add<UISprite>(b.uiDevAdGo, "uiDevAdSprite");
        b.uiAdIconNewGame = Add<UIAdIconNewGame>(g, "uiAdIconNewGame", false);
        b.uiAdIconNewGame.gameObject.AddComponent<UILabel>().text = "uiAdIconNewGame";
        b.uiAdIconNewGame.uiTexture = Add<UITexture>(b.uiAdIconNewGame.gameObject, "uiTexture");
        // Mirrored x positions, listed outermost first: −300/300, −180/180 and −60/60.
        b.leftContainer = new List<Vector3> { new Vector3(-300, 0, 0), new Vector3(-180, 0, 0), new Vector3(-60, 0, 0) };
        b.rightContainer = new List<Vector3> { new Vector3(300, 0, 0), new Vector3(180, 0, 0), new Vector3(60, 0, 0) };

        // The dialogs below are siblings of the bar under the same layout parent. Each layout
        // therefore has its own set, and they print by path, for example portrait/uiGameTipBox.
        UIGameTipBox t = b.uiGameTipBox = Dialog<UIGameTipBox>(p, "uiGameTipBox");
        t.animation = t.gameObject.AddComponent<Animation>();
        t.uiNewGameBtn = Button(t.gameObject, "uiNewGameBtn");
        t.uiRestartBtn = Button(t.gameObject, "uiRestartBtn");
        t.uiStatsBtn = Button(t.gameObject, "uiStatsBtn");
        t.uiScoreBtn = Button(t.gameObject, "uiScoreBtn");
        t.uiCancelBtn = Button(t.gameObject, "uiCancelBtn");
        t.uiDaily7Btn = Button(t.gameObject, "uiDaily7Btn");
        t.uiBackground = Go(t.gameObject, "uiBackground");

        UIOption o = b.uiOption = Dialog<UIOption>(p, "uiOption");
        o.uiCardBackBtn = Button(o.gameObject, "uiCardBackBtn");
        o.uiCardFrontBtn = Button(o.gameObject, "uiCardFrontBtn");
        o.uiBackdropBtn = Button(o.gameObject, "uiBackdropBtn");
        o.uiLanguageBtn = Button(o.gameObject, "uiLanguageBtn");
        o.uiSoundBtn = Button(o.gameObject, "uiSoundBtn");
        o.uiCardModeBtn = Button(o.gameObject, "uiCardModeBtn");
        o.uiHintBtn = Button(o.gameObject, "uiHintBtn");
        o.uiTimeMovesBtn = Button(o.gameObject, "uiTimeMovesBtn");
        o.uiScoringBtn = Button(o.gameObject, "uiScoringBtn");
        o.uiLeftHandedBtn = Button(o.gameObject, "uiLeftHandedBtn");
        o.uiOrientationBtn = Button(o.gameObject, "uiOrientationBtn");
        o.uiNotifyBtn = Button(o.gameObject, "uiNotifyBtn");
        o.uiCloseBtn = Button(o.gameObject, "uiCloseBtn");
        // The option sub-dialogs are children of uiOption. Describe skips them while printing
        // uiOption, and OpenDialogs gives each one its own line when it is open.
        UICardBack cb = o.uiCardBack = Dialog<UICardBack>(o.gameObject, "uiCardBack");
        cb.uiScrollView = Add<UIScrollView>(cb.gameObject, "uiScrollView");
        cb.uiGrid = Add<UITable>(cb.uiScrollView.gameObject, "uiGrid");
        (cb.uiGrid.maxPerLine, cb.uiGrid.cellWidth, cb.uiGrid.cellHeight) = (5, 120, 160);
        cb.uiSelectParent = Go(cb.uiScrollView.gameObject, "uiSelectParent");
        cb.uiSelect = Go(cb.uiSelectParent, "uiSelect");
        // The atlas built in Scene1 supplies the card-back sprite names.
        cb.uiCardBackAtlas = atlas;
        cb.uiDoneBtn = Button(cb.gameObject, "uiDoneBtn");
        UICardFront cf = o.uiCardFront = Dialog<UICardFront>(o.gameObject, "uiCardFront");
        cf.uiCardFrontList = List(cf.gameObject, "uiCardFrontList", 2, null);
        // The second card-front choice sits 200 units to the right of the first.
        cf.uiCardFrontList[1].transform.localPosition = new Vector3(200, 0, 0);
        cf.uiSelect = Go(cf.gameObject, "uiSelect");
        cf.uiDoneBtn = Button(cf.gameObject, "uiDoneBtn");
        UIBackdrop bd = o.uiBackdrop = Dialog<UIBackdrop>(o.gameObject, "uiBackdrop");
        bd.uiGrid = Add<UIGrid>(bd.gameObject, "uiGrid");
        bd.uiSelect = Go(bd.gameObject, "uiSelect");
        bd.uiDoneBtn = Button(bd.gameObject, "uiDoneBtn");
        UILanguage lg = o.uiLanguage = Dialog<UILanguage>(o.gameObject, "uiLanguage");
        lg.uiGrid = Add<UIGrid>(lg.gameObject, "uiGrid");
        lg.uiDoneBtn = Button(lg.gameObject, "uiDoneBtn");

        UIStatistics s = b.uiStatistics = Dialog<UIStatistics>(p, "uiStatistics");
        s.uiPlayed = Add<UILabel>(s.gameObject, "uiPlayed");
        s.uiWon = Add<UILabel>(s.gameObject, "uiWon");
        s.uiWinRate = Add<UILabel>(s.gameObject, "uiWinRate");
        s.uiBestScore = Add<UILabel>(s.gameObject, "uiBestScore");
        s.uiBestMoves = Add<UILabel>(s.gameObject, "uiBestMoves");
        s.uiBestTime = Add<UILabel>(s.gameObject, "uiBestTime");
        s.uiResetBtn = Button(s.gameObject, "uiResetBtn");
        s.uiCloseBtn = Button(s.gameObject, "uiCloseBtn");

        UIDaily d = b.uiDaily = Dialog<UIDaily>(p, "uiDaily");
        d.uiDateGrid = Go(d.gameObject, "uiDateGrid").transform;
        d.uiMonthLabel = Add<UILabel>(d.gameObject, "uiMonthLabel");
        d.uiDayState = Add<UILabel>(d.gameObject, "uiDayState");
        d.uiPrevBtn = Button(d.gameObject, "uiPrevBtn");
        d.uiNextBtn = Button(d.gameObject, "uiNextBtn");
        d.uiInfoBtn = Button(d.gameObject, "uiInfoBtn");
        d.uiPlayBtn = Button(d.gameObject, "uiPlayBtn");
        d.uiCloseBtn = Button(d.gameObject, "uiCloseBtn");
        UIDailyInfo info = d.uiDailyInfo = Dialog<UIDailyInfo>(d.gameObject, "uiDailyInfo");
        // Pages are named from 0 but labeled from 1, so uiPageList0 says "page 1". Only the first
        // page starts active.
        info.uiPageList = List(info.gameObject, "uiPageList", 3, "page ");
        for (int i = 1; i < 3; i++) info.uiPageList[i].SetActive(false);
        info.uiPagePrevBtn = Button(info.gameObject, "uiPagePrevBtn");
        info.uiPageNextBtn = Button(info.gameObject, "uiPageNextBtn");
        info.uiConfirmBtn = Button(info.gameObject, "uiConfirmBtn");
        d.uiGetCrown = Dialog<UIGetCrown>(d.gameObject, "uiGetCrown");
        d.uiGetCrown.ani = d.uiGetCrown.gameObject.AddComponent<Animation>();
        // The crown dialog prints its label text, "medal".
        d.uiGetCrown.gameObject.AddComponent<UILabel>().text = "medal";

        UIDailyNotice dn = b.uiDailyNotice = Dialog<UIDailyNotice>(p, "uiDailyNotice");
        dn.uiLaterBtn = Button(dn.gameObject, "uiLaterBtn");
        dn.uiPlayBtn = Button(dn.gameObject, "uiPlayBtn");
        dn.uiCloseBtn = Button(dn.gameObject, "uiCloseBtn");
        UIDaily3 d3 = b.ui7Day = Dialog<UIDaily3>(p, "ui7Day");
        d3.uiGrid = Add<UIGrid>(d3.gameObject, "uiGrid");
        d3.uiCloseBtn = Button(d3.gameObject, "uiCloseBtn");
        UISelfAd sa = b.uiSelfAd = Dialog<UISelfAd>(p, "uiSelfAd");
        sa.uiTexture = Add<UITexture>(sa.gameObject, "uiTexture");
        // The self-ad texture is labeled with its own name, so it prints as [uiTexture].
        sa.uiTexture.gameObject.AddComponent<UILabel>().text = "uiTexture";
        sa.uiCloseBtn = Button(sa.gameObject, "uiCloseBtn");
        return b;
    }

    // Helpers. Objects made during a scene's or prefab's build wake at its end.
    static GameObject Go(GameObject parent, string name, bool active = true)
    {
        // A null parent makes a root object. The object is parented before its active state is
        // set.
        GameObject go = new GameObject(name);
        if (parent != null) go.transform.parent = parent.transform;
        go.SetActive(active);
        return go;
    }

    static T Add<T>(GameObject parent, string name, bool active = true) where T : Component
    {
        return Go(parent, name, active).AddComponent<T>();
    }

    // A dialog: inactive, with a close animation when it is a UIDialog.
    static T Dialog<T>(GameObject parent, string name) where T : MonoBehaviour
    {
        // Every dialog starts inactive. Only UIDialog types also get an Animation in their ani
        // field.
        T t = Add<T>(parent, name, false);
        if (t is UIDialog d) d.ani = t.gameObject.AddComponent<Animation>();
        return t;
    }

    static T Item<T>(string name) where T : Component
    {
        // Item roots have no parent and are recorded in items so that Describe can key their
        // parts.
        T t = Add<T>(null, name);
        items.Add(t.gameObject);
        return t;
    }

    // A button shows its name on a label of its own object.
    static UIButton Button(GameObject parent, string name)
    {
        UIButton b = Add<UIButton>(parent, name);
        // The label text equals the object name, so Describe prints it in brackets, for example
        // [uiCloseBtn].
        b.gameObject.AddComponent<UILabel>().text = name;
        return b;
    }

    // An icon or badge: a label says what it marks while it shows.
    static GameObject Mark(GameObject parent, string name, string text, bool active = false)
    {
        // Hidden unless active is passed. While shown, it prints as name=text, for example
        // uiOptionTipGo=option tip.
        GameObject go = Go(parent, name, active);
        go.AddComponent<UILabel>().text = text;
        return go;
    }

    static T Tween<T>(GameObject go) where T : UITweener
    {
        // The tween is disabled and its duration fixed at 0.3 s.
        T t = go.AddComponent<T>();
        t.enabled = false;
        t.duration = 0.3f;
        return t;
    }

    /// <summary>
    /// Children are named name + 0 to name + (count − 1). With a label, each child's text is the
    /// label plus its 1-based number.
    /// </summary>
    static List<GameObject> List(GameObject parent, string name, int count, string label)
    {
        var list = new List<GameObject>();
        for (int i = 0; i < count; i++)
        {
            list.Add(Go(parent, name + i));
            if (label != null) list[i].AddComponent<UILabel>().text = label + (i + 1);
        }
        return list;
    }

    // Printing. The table's figures that show.
    public static string TableLabels()
    {
        GameControl gc = GameControl.gameControl;
        // Returns an empty string before scene 1 exists.
        if (gc == null) return "";
        var sb = new StringBuilder();
        // Only active labels print. Each is named without its first two characters and lowercased,
        // so uiScore gives "score" followed by its text; entries are separated by two spaces.
        foreach (UILabel l in new[] { gc.uiScore, gc.uiMoves, gc.uiTime })
            if (l.gameObject.activeInHierarchy) sb.Append(l.name.Substring(2).ToLowerInvariant()).Append(' ').Append(l.text).Append("  ");
        return sb.ToString().TrimEnd();
    }

    static bool IsDialog(GameObject go)
    {
        // An object counts as a dialog if it carries any of these components. The hint counts too,
        // so an active hint gets its own line.
        return go.GetComponent<UIBase>() != null || go.GetComponent<UIGameWin>() != null || go.GetComponent<UIMessageBox>() != null
            || go.GetComponent<UIMessageBoxNY>() != null || go.GetComponent<UIGetCrown>() != null || go.GetComponent<UIHint>() != null;
    }

    // One line per open dialog (and the bottom bar): its path, then what its visible objects say.
    public static List<string> OpenDialogs()
    {
        var lines = new List<string>();
        foreach (GameObject go in Engine.Objects)
        {
            // Nested dialogs are reached on their own in Engine.Objects order. activeInHierarchy
            // keeps a nested dialog out while its parent dialog is closed.
            if (!go.activeInHierarchy || !IsDialog(go)) continue;
            // The ?. makes the test false for objects without a UIBottom, so only a collapsed bar
            // is marked "(collapsed)".
            var sb = new StringBuilder(Path(go) + (go.GetComponent<UIBottom>()?.IsCollapse() == true ? " (collapsed):" : ":"));
            Describe(go, go, sb);
            lines.Add(sb.ToString());
        }
        return lines;
    }

    static void Describe(GameObject dialog, GameObject go, StringBuilder sb)
    {
        // Inactive children and nested dialogs are skipped along with their whole subtree. The
        // dialog itself is always entered, and it contributes no text of its own.
        if (go != dialog && (!go.activeSelf || IsDialog(go))) return;
        UILabel label = go.GetComponent<UILabel>();
        UISprite sprite = go.GetComponent<UISprite>();
        // The key is the nearest object, going up from this one, that is an item root or has a
        // UIEventListener. If the climb reaches the dialog, the object is its own key.
        GameObject key = go;
        while (key != dialog && !items.Contains(key) && key.GetComponent<UIEventListener>() == null) key = key.transform.parent.gameObject;
        if (key == dialog) key = go;
        bool clicked = go.GetComponent<UIEventListener>() != null;
        // A label's text comes first. A sprite name prints only when the object is keyed by an
        // ancestor or is clickable, so plain sprites print nothing. A clickable leaf with neither
        // a label nor a sprite name prints its own name.
        string text = label != null ? label.text : sprite != null && !string.IsNullOrEmpty(sprite.spriteName) && (key != go || clicked) ? sprite.spriteName
            : clicked && go.transform.childCount == 0 ? go.name : null;
        // When the key's name equals the text, it prints as [text]; otherwise it prints as
        // key=text.
        if (go != dialog && text != null) sb.Append(' ').Append(key.name == text ? "[" + text + "]" : key.name + "=" + text);
        foreach (Transform child in go.transform) Describe(dialog, child.gameObject, sb);
    }

    public static string Path(GameObject go)
    {
        string path = go.name;
        // The loop stops below the top root, whose name is left out, so UIRoot/portrait/uiBottom
        // becomes portrait/uiBottom. A root object prints as just its own name.
        for (Transform t = go.transform.parent; t != null && t.parent != null; t = t.parent) path = t.name + "/" + path;
        return path;
    }
}
