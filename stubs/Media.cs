// Stand-in for XNA 3.1's Microsoft.Xna.Framework.Media and .Audio: state only
// (Playing / Paused / Stopped), no sound is made.
using System;

namespace Microsoft.Xna.Framework.Media
{
    public enum MediaState { Stopped, Playing, Paused }

    public class Song
    {
        internal Song() { }
    }

    public static class MediaPlayer
    {
        public static MediaState State { get; private set; }
        public static bool IsShuffled { get; set; }
        public static bool IsRepeating { get; set; }
        public static void Play(Song song) { State = MediaState.Playing; }
        public static void Pause() { if (State == MediaState.Playing) State = MediaState.Paused; }
        public static void Resume() { if (State == MediaState.Paused) State = MediaState.Playing; }
        public static void Stop() { State = MediaState.Stopped; }
        /// <summary>
        /// Empty in this stub, unlike XNA, where it moves to the next song of the queue.
        /// </summary>
        public static void MoveNext() { }
        public static void MovePrevious() { }
    }
}

namespace Microsoft.Xna.Framework.Audio
{
    public enum SoundState { Playing, Paused, Stopped }

    public class SoundEffect
    {
        public SoundEffectInstance CreateInstance() { return new SoundEffectInstance(); }
    }

    public class SoundEffectInstance : IDisposable
    {
        public SoundEffectInstance() { State = SoundState.Stopped; }
        public SoundState State { get; private set; }
        public void Play() { State = SoundState.Playing; }
        public void Pause() { if (State == SoundState.Playing) State = SoundState.Paused; }
        public void Stop() { State = SoundState.Stopped; }
        public void Dispose() { Stop(); }
    }
}
