/*
 * Tracks one screen's fade-in and fade-out so MEScreenManager can show, cover and remove screens
 * over several frames. TransitionPosition runs from 1, fully off, to 0, fully on. Each Update
 * moves it toward 0 when the screen is uncovered, or toward 1 when it is covered or exiting, and
 * sets ScreenState from whether that move has finished. ExitScreen either removes the screen from
 * MEScreenManager at once or sets the exiting flag, so later Updates fade it out and then remove
 * it. Subclasses override LoadContent, HandleInput and Draw, and read TransitionPosition,
 * TransitionAlpha and IsActive to animate and gate input.
 */
using Microsoft.Xna.Framework;
using System;

using MinimizeEngine.Managers;

namespace MinimizeEngine.Screens
{
    /// <summary>
    /// Enum describing the screen transition state.
    /// </summary>
    public enum ScreenState
    {
        /// <summary>
        /// Screen is in the process of transitioning on
        /// </summary>
        TransitionOn,

        /// <summary>
        /// Screen is active and interactable
        /// </summary>
        Active,

        /// <summary>
        /// Screen is in the process of transitioning off
        /// </summary>
        TransitionOff,

        /// <summary>
        /// Screen is hidden
        /// </summary>
        Hidden
    }

    /// <summary>
    /// A base for all game menu screens. It defines properties and members common to all game screens
    /// Functionality of the screen should be added to subclasses of this base class
    /// </summary>
    public abstract class MEBaseScreen
    {
        #region Properties and Members
        private bool m_bOtherScreenHasFocus;

        private ScreenState mScreenState = ScreenState.TransitionOn;
        public bool IsPopup
        {
            get { return m_bIsPopup; }
            protected set { m_bIsPopup = value; }
        }

        private bool m_bIsPopup = false;

        public TimeSpan TransitionOnTime
        {
            get { return mTransitionOnTime; }
            protected set { mTransitionOnTime = value; }
        }

        private bool m_bIsExiting = false;

        private TimeSpan mTransitionOnTime = TimeSpan.Zero;
        private TimeSpan mTransitionOffTime = TimeSpan.Zero;

        public TimeSpan TransitionOffTime
        {
            get { return mTransitionOffTime; }
            protected set { mTransitionOffTime = value; }
        }

        /// <summary>
        /// Starts at 1, fully transitioned off, so a new screen fades in from its first Update.
        /// </summary>
        private float m_fTransitionPosition = 1f;


        // Transition position for fading screens in or out
        public float TransitionPosition
        {
            get { return m_fTransitionPosition; }
            protected set { m_fTransitionPosition = value; }
        }

        public byte TransitionAlpha
        {
            // Turns the position into an opacity byte: 0 gives 255 (opaque), 1 gives 0, and 0.5
            // gives 127.5, which truncates to 127.
            get { return (byte)(255f - TransitionPosition * 255f); }
        }

        public ScreenState ScreenState
        {
            get { return mScreenState; }
            protected set { mScreenState = value; }
        }

        public bool IsExiting
        {
            get { return m_bIsExiting; }
            protected internal set { m_bIsExiting = value; }
        }

        public bool IsActive
        {
            // A screen that is still fading in counts as active and may take input. One that is
            // fading off, hidden or behind a focused screen does not.
            get { return !m_bOtherScreenHasFocus && (mScreenState == ScreenState.TransitionOn || mScreenState == ScreenState.Active); }

        }

        private PlayerIndex? mControllingPlayer;

        public PlayerIndex? ControllingPlayer
        {
            get { return mControllingPlayer; }
            internal set { mControllingPlayer = value; }
        }

        #endregion
        #region Initialization & Content

        public virtual void LoadContent()
        {

        }

        public virtual void UnloadContent()
        {

        }

        #endregion

        #region Update and Draw

        public virtual void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            // Stored on every frame so IsActive reflects the latest focus reported by the caller.
            m_bOtherScreenHasFocus = otherScreenHasFocus;

            if (m_bIsExiting)
            {
                //if the screen is going away forever, transition off
                mScreenState = ScreenState.TransitionOff;

                // Exiting fades toward 1, and only when that fade ends is the screen removed and
                // the flag cleared, so removal happens on the frame the fade finishes.
                if (!UpdateTransition(gameTime, mTransitionOffTime, 1))
                {
                    MEScreenManager.RemoveScreen(this);
                    m_bIsExiting = false;
                }
            }
            else if (coveredByOtherScreen)
            {
                // A covered screen fades off too, but it stays in the manager as Hidden instead of
                // being removed.
                if (UpdateTransition(gameTime, mTransitionOffTime, 1))
                {
                    mScreenState = ScreenState.TransitionOff;
                }
                else
                {
                    mScreenState = ScreenState.Hidden;
                }
            }
            else
            {
                // An uncovered screen fades toward 0 using the on time and becomes Active once it
                // is fully shown.
                if (UpdateTransition(gameTime, TransitionOnTime, -1))
                {
                    mScreenState = ScreenState.TransitionOn;
                }
                else
                {
                    mScreenState = ScreenState.Active;
                }
            }
        }

        private bool UpdateTransition(GameTime gameTime, TimeSpan time, int transitionDirection)
        {
            float transitionDelta;

            // A zero duration makes the step 1, so the whole transition completes in a single
            // Update and the division below is never by zero.
            if (time == TimeSpan.Zero)
                transitionDelta = 1f;
            else
                transitionDelta = (float)(gameTime.ElapsedGameTime.TotalMilliseconds / time.TotalMilliseconds);

            // With a 0.5 s time and a 16.67 ms frame the step is about 0.033, so a full fade takes
            // about 30 frames.
            m_fTransitionPosition += transitionDelta * transitionDirection;

            // Once the position reaches or passes the end for this direction, any overshoot is
            // clamped back into 0..1 and false is returned. True means the transition is still
            // running.
            if (((transitionDirection < 0) && (m_fTransitionPosition <= 0)) || (transitionDirection > 0 && m_fTransitionPosition >= 1))
            {
                m_fTransitionPosition = MathHelper.Clamp(m_fTransitionPosition, 0f, 1f);
                return false;
            }

            return true;

        }

        public virtual void HandleInput(MEInputManager inputManager)
        {

        }

        public virtual void Draw(GameTime gameTime)
        {

        }
        #endregion
        #region Public Methods

        /// <summary>
        /// Begins fading out if a transition time is specified, otherwise removes the screen
        /// </summary>
        public void ExitScreen()
        {
            // With no off time there is nothing to animate, so the screen is removed at once.
            // Otherwise Update runs the fade and then removes it.
            if (TransitionOffTime == TimeSpan.Zero)
            {
                MEScreenManager.RemoveScreen(this);
            }
            else
            {
                m_bIsExiting = true;
            }
        }
        #endregion
    }

}
