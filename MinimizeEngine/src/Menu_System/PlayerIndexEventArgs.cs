#region Using Statements
using System;
using Microsoft.Xna.Framework;
#endregion

namespace MinimizeEngine.Menu_System
{
    /// <summary>
    /// Custom event argument which includes the index of the player who
    /// triggered the event.
    /// </summary>
    public class PlayerIndexEventArgs : EventArgs
    {
        /// <summary>
        /// Holds the index of the player who raised the event; set once in the constructor and
        /// exposed read-only.
        /// </summary>
        PlayerIndex mPlayerIndex;

        /// <summary>
        /// Gets the index of the player who triggered this event.
        /// </summary>
        public PlayerIndex PlayerIndex
        {
            get { return mPlayerIndex; }
        }


        /// <summary>
        /// Constructor.
        /// </summary>
        public PlayerIndexEventArgs(PlayerIndex playerIndex)
        {
            mPlayerIndex = playerIndex;
        }
    }
}
