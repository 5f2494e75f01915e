/*
 * Turning the screen should move the interface between a portrait and a landscape copy of each
 * dialog, left-handed play should mirror the table, and the back key should close dialogs one at a
 * time. Each test drives the game through Game.Do command strings after Game.Start. Open reads a
 * dialog under either root, so one assertion can check both copies. The second test restarts from
 * Game.Data to check what was saved.
 */
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class LayoutTests
{
    /// <summary>
    /// Layout 0 picks the portrait root and any other value picks the landscape one. Nested panels
    /// such as uiOption/uiBackdrop are named by their full path, and only activeSelf is read.
    /// </summary>
    static bool Open(string dialog, int layout)
    {
        return Engine.Find((layout == 0 ? "UIRoot/portrait/" : "UIRoot/landscape/") + dialog).activeSelf;
    }

    [Fact]
    public void TurnToTheOtherShapeCarriesOpenDialogsAndTheMenuState()
    {
        Game.Start();
        // The particle size and the root scale are read before the turn. If the turn scales the
        // root by some factor, the particle start size must change by the same factor, to three
        // decimal places.
        ParticleSystem particles = GameControl.gameControl.uiTable.gameObject.GetComponentsInChildren<ParticleSystem>()[0];
        float size = particles.startSize, scale = UIControl.uiControl.uiRoot.transform.localScale.x;
        Game.Do("click uiOptionBtn");
        Game.Do("click uiBackdropBtn");
        Game.Do("click uiUpDownBtn");
        Game.Do("turn landscape");
        Assert.Equal(ScreenOrientation.LandscapeLeft, Screen.orientation);
        Assert.True(Open("uiOption", 1) && Open("uiOption/uiBackdrop", 1) && Open("uiBottom", 1));
        // The same three dialogs must be closed in portrait, so the open state moves to the new
        // copy rather than appearing in both.
        Assert.False(Open("uiOption", 0) || Open("uiOption/uiBackdrop", 0) || Open("uiBottom", 0));
        Assert.True(UIControl.uiControl.bottom.IsCollapse());
        Assert.Equal(new Vector3(-470, 250, 0), Game.Slot(0).GetPosition());
        Assert.Equal(new Vector3(-300, 250, 0), Game.Slot(7).GetPosition());
        Assert.Equal(UIControl.uiControl.uiRoot.transform.localScale.x / scale, particles.startSize / size, 3);
        // Clicking the background reopens the bar that was collapsed before the turn, which shows
        // the collapsed state was carried over.
        Game.Do("click uiBackGroundGo");
        Assert.False(UIControl.uiControl.bottom.IsCollapse());
    }

    [Fact]
    public void TurnWithinAShapeOnlyTurnsTheScreenAndAFixedSettingHoldsItsShape()
    {
        Game.Start();
        Game.Do("click uiOptionBtn");
        Game.Do("turn landscape");
        Game.Do("turn landscape-right");
        Assert.Equal(ScreenOrientation.LandscapeRight, Screen.orientation);
        Assert.True(Open("uiOption", 1));
        // The orientation button fixes the shape to portrait while the device is in landscape, and
        // the options move to the portrait copy.
        Game.Do("click uiOrientationBtn");
        Assert.Equal(ScreenOrientation.Portrait, Screen.orientation);
        Assert.True(Open("uiOption", 0));
        // While the shape is fixed, a landscape turn is ignored, but upside-down portrait is still
        // followed because it keeps the portrait shape.
        Game.Do("turn landscape");
        Assert.Equal(ScreenOrientation.Portrait, Screen.orientation);
        Game.Do("turn portrait-upside-down");
        Assert.Equal(ScreenOrientation.PortraitUpsideDown, Screen.orientation);
        Game.Do("click uiOrientationBtn");
        Assert.Equal(1, UIControl.uiControl.currentOrientation);

        Game.Start(Game.Data);
        Assert.Equal(1, UIControl.uiControl.currentOrientation);
        Game.Do("click uiOptionBtn");
        // Auto follows the device, held upright at the start.
        Game.Do("click uiOrientationBtn");
        Assert.Equal(ScreenOrientation.Portrait, Screen.orientation);
        Assert.Equal(0, UIControl.uiControl.currentOrientation);
    }

    [Fact]
    public void LeftHandedPlayMirrorsTheSlotsAndTheBar()
    {
        Game.Start();
        Vector3[] before = Enumerable.Range(0, 14).Select(i => Game.Slot(i).GetPosition()).ToArray();
        Game.Do("click uiOptionBtn");
        Game.Do("click uiLeftHandedBtn");
        for (int i = 0; i < 14; i++)
        {
            Assert.Equal(new Vector3(-before[i].x, before[i].y, 0), Game.Slot(i).GetPosition());
        }
        UIBottom bar = UIControl.uiControl.bottom;
        Assert.Equal(bar.rightContainer[0], bar.uiOptionBtn.transform.localPosition);
        Game.Do("turn landscape");
        // The mirror also holds in landscape: slot 0 moves to the right edge and the deck slot to
        // the left.
        Assert.Equal(new Vector3(470, 250, 0), Game.Slot(0).GetPosition());
        Assert.Equal(new Vector3(-470, 250, 0), Game.Slot(6).GetPosition());
    }

    [Fact]
    public void BackKeyClosesTheTopDialogThenAsksToQuit()
    {
        Game.Start();
        Game.Do("click uiOptionBtn");
        Game.Do("click uiCardBackBtn");
        Game.Do("click uiCardBack/uiScrollView/uiGrid/02");
        // The first escape only closes the rate box raised by the locked back, so the card back
        // panel stays open.
        Game.Do("key escape");
        Assert.False(GameControl.gameControl.uiRateBox.IsShowing());
        Assert.True(Open("uiOption/uiCardBack", 0));
        Game.Do("key escape");
        Assert.True(Open("uiOption", 0) && !Open("uiOption/uiCardBack", 0));
        // A second press while the options slide out closes them no second time.
        Game.Out.GetStringBuilder().Clear();
        // Both presses go straight through Engine in consecutive frames, so the second one arrives
        // during the slide-out. The output is cleared first, so only their log lines are counted.
        for (int i = 0; i < 2; i++)
        {
            Engine.PressKey(KeyCode.Escape);
            Engine.Frame();
        }
        Assert.Single(Regex.Matches(Game.Out.ToString(), "slide_out"));
        Game.Do("wait 1");
        Assert.False(Open("uiOption", 0));
        GameObject ask = GameControl.gameControl.uiMessageBoxNY.gameObject;
        Assert.False(ask.activeSelf);
        // With no dialog left, escape raises the yes/no box with the quit prompt, and cancelling
        // must hide it without requesting quit.
        Game.Do("key escape");
        Assert.Equal(Utils.GetLocalizationValue(UIConstantString.QUIT_GAME), GameControl.gameControl.uiMessageBoxNY.uiText.text);
        Game.Do("click uiMessageBoxNY/uiCancel");
        Assert.False(ask.activeSelf || Engine.quitRequested);
        Game.Do("key escape");
        // Shown again, the box plays its opening once more.
        Assert.Equal("AM_BoxOpen", GameControl.gameControl.uiMessageBoxNY.animation.lastPlayed);
        Assert.Contains("[app] quit", Game.Do("click uiMessageBoxNY/uiConfirm"));
        Assert.True(Engine.quitRequested);
    }
}
