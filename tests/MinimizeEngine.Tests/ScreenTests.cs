/*
 * Checks how the screen manager stacks screens and how a menu screen handles keys, using an engine
 * from TestEngine.Start. TestScreen counts HandleInput calls and sets its popup flag and
 * off-transition time. TestMenu records the text of each chosen entry. The tests add screens, run
 * frames and read the counts, states and screen list.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using MinimizeEngine.Managers;
using MinimizeEngine.Menu_System;
using MinimizeEngine.Screens;
using Xunit;

namespace MinimizeEngine.Tests
{
    class TestScreen : MEBaseScreen
    {
        /// <summary>
        /// Counts HandleInput calls, which shows which screen took input in a frame.
        /// </summary>
        public int Inputs;
        public TestScreen(bool popup, double offSeconds)
        {
            IsPopup = popup;
            // Zero makes an exit immediate; the popup's 0.5 seconds keeps it in TransitionOff for
            // a while.
            TransitionOffTime = TimeSpan.FromSeconds(offSeconds);
        }
        public override void HandleInput(MEInputManager inputManager) { Inputs++; }
    }

    class TestMenu : MEMenuScreen
    {
        public List<string> Chosen = new List<string>();
        public TestMenu() : base("Menu", false)
        {
            foreach (string text in new[] { "One", "Two" })
            {
                MEMenuEntry entry = new MEMenuEntry(text);
                // Records the sender's text, so Chosen keeps the order of choices.
                entry.Selected += (s, e) => Chosen.Add(((MEMenuEntry)s).Text);
                MenuEntries.Add(entry);
            }
        }
    }

    public class ScreenTests
    {
        [Fact]
        public void TopScreenTakesInputPopupsLeaveTheScreenBelowShownOthersCoverIt() { Fresh.Run(ScreensBody); }
        static void ScreensBody()
        {
            MEEngineManager game = TestEngine.Start();
            TestScreen bottom = new TestScreen(false, 0), popup = new TestScreen(true, 0.5), top = new TestScreen(false, 0);
            MEScreenManager.AddScreen(bottom, PlayerIndex.One);
            game.RunOneFrame();
            Assert.Equal(ScreenState.Active, bottom.ScreenState);
            Assert.Equal(1, bottom.Inputs);

            MEScreenManager.AddScreen(popup, PlayerIndex.One);
            game.RunOneFrame();
            Assert.Equal(1, popup.Inputs);
            // The popup takes the input, and bottom stays Active because a popup does not cover
            // it.
            Assert.Equal(1, bottom.Inputs);
            Assert.Equal(ScreenState.Active, bottom.ScreenState);

            MEScreenManager.AddScreen(top, PlayerIndex.One);
            game.RunOneFrame();
            Assert.Equal(1, top.Inputs);
            Assert.Equal(ScreenState.Hidden, bottom.ScreenState);
            // A non-popup screen above hides bottom and sends the popup into TransitionOff.
            Assert.Equal(ScreenState.TransitionOff, popup.ScreenState);

            top.ExitScreen();
            // With zero off time, ExitScreen removes the screen at once, before any frame runs.
            Assert.DoesNotContain(top, MEScreenManager.GetScreens());
            game.RunOneFrame();
            Assert.Equal(2, popup.Inputs);

            popup.ExitScreen();
            game.RunOneFrame();
            // The 0.5-second transition keeps the popup listed; the 40 frames below are expected
            // to finish it.
            Assert.Equal(ScreenState.TransitionOff, popup.ScreenState);
            Assert.Contains(popup, MEScreenManager.GetScreens());
            for (int i = 0; i < 40; i++)
                game.RunOneFrame();
            Assert.DoesNotContain(popup, MEScreenManager.GetScreens());
        }

        [Fact]
        public void MenuSelectionWrapsEnterChoosesEscapeCancels() { Fresh.Run(MenuBody); }
        static void MenuBody()
        {
            MEEngineManager game = TestEngine.Start();
            TestMenu menu = new TestMenu();
            MEScreenManager.AddScreen(menu, PlayerIndex.One);
            // Up from the first entry wraps to Two, and later Down from Two wraps back to One,
            // which gives the order Two, One.
            Typist.Press(game, Keys.Up);
            Typist.Press(game, Keys.Enter);
            Typist.Press(game, Keys.Down);
            Typist.Press(game, Keys.Enter);
            Assert.Equal(new[] { "Two", "One" }, menu.Chosen);
            // Escape cancels the menu, which is expected to leave the list within 40 frames.
            Typist.Press(game, Keys.Escape);
            for (int i = 0; i < 40; i++)
                game.RunOneFrame();
            Assert.DoesNotContain(menu, MEScreenManager.GetScreens());
        }
    }
}
