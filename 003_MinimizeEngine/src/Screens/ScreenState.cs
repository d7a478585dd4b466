namespace MinimizeEngine.Screens
{
    /// <summary>
    /// Lifecycle of a screen: it transitions on, stays active, transitions off, then is hidden.
    /// </summary>
    public enum ScreenState
    {
        TransitionOn,
        Active,
        TransitionOff,
        Hidden,
    }
}
