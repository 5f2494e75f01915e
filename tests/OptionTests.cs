/*
 * Options tests open the options panel, change settings and panel choices, then restart from
 * Game.Data to check that each choice was both applied and saved. Cards collects the face-up or
 * face-down cards from all fourteen slots. Locked looks up a card back item in whichever options
 * copy currentOrientation selects. The rating and invitation tests check that a locked back opens
 * only after its dialog is answered the right way.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class OptionTests
{
    /// <summary>
    /// Slots 0 to 13 cover every pile, so the filter sees every dealt card. A true argument keeps
    /// the face-up cards and false keeps the face-down ones.
    /// </summary>
    static IEnumerable<CardBase> Cards(bool up)
    {
        return Enumerable.Range(0, 14).SelectMany(i => Game.Slot(i).cardStack).Where(c => c.flip == up);
    }

    static bool Locked(string back)
    {
        UIControl ui = UIControl.uiControl;
        // The panel is indexed by currentOrientation, so the lookup follows a turn. The back name
        // must match an item's textureName for Locked to be reached.
        return ui.uiOption[ui.currentOrientation].uiCardBack.itemList.Find(i => i.textureName == back).Locked();
    }

    [Fact]
    public void SettingsTakeEffectAndAreSaved()
    {
        Game.Start();
        Game.Do("click uiOptionBtn");
        foreach (string button in new[] { "uiSoundBtn", "uiCardModeBtn", "uiOption/uiHintBtn", "uiTimeMovesBtn", "uiScoringBtn", "uiNotifyBtn" })
        {
            Game.Do("click " + button);
        }
        // Sound was toggled off first, so closing the panel must log no sound.
        Assert.DoesNotContain("[sound]", Game.Do("click uiOption/uiCloseBtn"));
        Assert.False(UIControl.uiControl.bottom.uiHintBtn.gameObject.activeSelf);
        Assert.Equal("", Scenes.TableLabels());
        Assert.DoesNotContain("[notification] set", Game.Do("pause"));

        Game.Start(Game.Data);
        GameSetting s = GameSetting.Instance;
        // Each toggled setting reads back as 0 except cardMode, which reads 3 after one click.
        Assert.Equal(new[] { 0, 3, 0, 0, 0, 0 }, new[] { s.sound, s.cardMode, s.hint, s.timeMoves, s.scoring, s.notify });
        // The saved game keeps its draw mode; the next deal takes the new one.
        Game.Do("tap 6");
        // The resumed game still turns up one card per tap; only the new deal turns up three.
        Assert.Equal(1, Game.Slot(5).Count());
        Game.Do("click uiGameBtn");
        Game.Do("click uiNewGameBtn");
        Game.Do("tap 6");
        Assert.Equal(3, Game.Slot(5).Count());
    }

    [Fact]
    public void PanelChoicesGoOnTheTableAndLastToTheNextStart()
    {
        Game.Start();
        Game.Do("click uiOptionBtn");
        Game.Do("click uiCardBackBtn");
        Game.Do("click uiCardBack/uiScrollView/uiGrid/01");
        Game.Do("click uiCardBack/uiDoneBtn");
        // Face-down cards take the chosen back once Done is pressed; item 01 gives the sprite
        // Card-Back-BG-02.
        Assert.All(Cards(false), c => Assert.Equal("Card-Back-BG-02", c.uiSprite.spriteName));
        Game.Do("click uiCardFrontBtn");
        Game.Do("click uiCardFrontList1");
        // The back key closes the panel as Done does.
        Game.Do("key escape");
        Assert.All(Cards(true), c => Assert.StartsWith("Card-Front-1-", c.uiSprite.spriteName));
        Game.Do("click uiBackdropBtn");
        Game.Do("click uiBackdrop/uiGrid/BG03");
        Assert.Equal("BG03", GameControl.gameControl.uiBackdrop.spriteName);
        Game.Do("click uiLanguageBtn");
        // The turn carries the panel to the landscape options, which relabel on the pick.
        Game.Do("turn landscape");
        Game.Do("click uiLanguage/uiGrid/French");
        // Program.Show lists label texts, so the French sound label shows that the landscape
        // options were relabelled.
        Assert.Contains("uiSoundBtn=Son: Oui", Program.Show());

        Game.Start(Game.Data);
        Assert.Equal("French", Localization.language);
        Assert.Equal("BG03", GameControl.gameControl.uiBackdrop.spriteName);
        Assert.All(Cards(false), c => Assert.Equal("Card-Back-BG-02", c.uiSprite.spriteName));
        Assert.All(Cards(true), c => Assert.StartsWith("Card-Front-1-", c.uiSprite.spriteName));
    }

    [Fact]
    public void RatingUnlocksTheRateLockedBacks()
    {
        Game.Start();
        Game.Do("click uiOptionBtn");
        Game.Do("click uiCardBackBtn");
        Game.Do("click uiCardBack/uiScrollView/uiGrid/02");
        Game.Do("click uiRateBox/uiLaterBtn");
        // Choosing Later leaves the rate-locked back locked.
        Assert.True(Locked("Card-Back-BG-03"));
        Game.Do("click uiCardBack/uiScrollView/uiGrid/02");
        // The star at index 2 brings the three-star tip without calling showRate, yet the back
        // still unlocks.
        Assert.DoesNotContain("showRate", Game.Do("click uiStarBtnList2"));
        Assert.Equal(Utils.GetLocalizationValue(UIConstantString.RATE_3_STAR_TIP), GameControl.gameControl.uiMessageBox.uiText.text);
        Assert.Equal("AM_BoxOpen", GameControl.gameControl.uiMessageBox.animation.lastPlayed);
        Assert.False(Locked("Card-Back-BG-03"));
        Game.Do("click uiMessageBox/uiConfirm");
        Game.Do("click uiCardBack/uiScrollView/uiGrid/02");
        Assert.Equal("Card-Back-BG-03", GameSetting.Instance.cardback);
        // Once the game has been rated, ShowRate no longer opens the rate box.
        GameControl.gameControl.ShowRate();
        Assert.False(GameControl.gameControl.uiRateBox.IsShowing());
    }

    [Fact]
    public void TopRatingOpensTheStoreAndLightsTheOptionTip()
    {
        Game.Start();
        GameControl.gameControl.ShowRate();
        // The star at index 4 is the top rating: it calls showRate, lights the option tip and sets
        // rateNotice to RATE_NOTICE_OFF.
        Assert.Contains("[device] showRate", Game.Do("click uiStarBtnList4"));
        Assert.Equal(Utils.GetLocalizationValue(UIConstantString.RATE_5_STAR_TIP), GameControl.gameControl.uiMessageBox.uiText.text);
        Assert.True(UIControl.uiControl.bottom.uiOptionTipGo.activeSelf);
        Assert.Equal(UIRateBox.RATE_NOTICE_OFF, GameSetting.Instance.rateNotice);
    }

    [Fact]
    public void InvitingUnlocksTheInviteBackOnlyWhenAccepted()
    {
        Game.Start();
        Game.Do("click uiOptionBtn");
        Game.Do("click uiCardBackBtn");
        Game.Do("click uiCardBack/uiScrollView/uiGrid/13");
        Assert.Equal(Utils.GetLocalizationValue(UIConstantString.INVITE_FRIENDS_MESSAGE), GameControl.gameControl.uiMessageBoxNY.uiText.text);
        // Cancelling the invitation sends nothing and keeps Card-Back-BG-26 locked; only
        // confirming sends it and unlocks the back.
        Assert.DoesNotContain("sendInvitation", Game.Do("click uiMessageBoxNY/uiCancel"));
        Assert.True(Locked("Card-Back-BG-26"));
        Game.Do("click uiCardBack/uiScrollView/uiGrid/13");
        Assert.Contains("[device] sendInvitation", Game.Do("click uiMessageBoxNY/uiConfirm"));
        Assert.False(Locked("Card-Back-BG-26"));
        Game.Do("click uiCardBack/uiScrollView/uiGrid/13");
        Assert.Equal("Card-Back-BG-26", GameSetting.Instance.cardback);
    }
}
