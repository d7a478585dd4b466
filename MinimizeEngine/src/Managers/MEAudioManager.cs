/*
 * Plays named songs through the single XNA MediaPlayer and named sound effects through SoundEffect
 * instances, all held in static dictionaries keyed by a name the caller picks. A song or effect
 * must be loaded under its name before it can be played, because playback looks the name up by
 * indexer and an unknown name throws KeyNotFoundException. LoadSoundEffect fills both effect
 * dictionaries at once, and the play, stop and pause methods for effects depend on the instance
 * list it creates.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using MinimizeEngine;

namespace MinimizeEngine.Managers
{
    /// <summary>
    /// Derives from GameComponent, but all of its state is static, so every instance and every
    /// static call shares the same loaded songs and effects.
    /// </summary>
    public class MEAudioManager : GameComponent
    {
        #region Private Members

        /// <summary>
        /// Dictionary.Add is used for loading, so loading a second item under a name already
        /// present throws ArgumentException.
        /// </summary>
        private static Dictionary<string, SoundEffect> mLoadedSoundEffects = new Dictionary<string, SoundEffect>();

        private static Dictionary<string, Song> mLoadedSongs = new Dictionary<string, Song>();

        // The instances that PlaySoundEffect started, by sound name, so stop and pause reach them
        private static Dictionary<string, List<SoundEffectInstance>> mPlayingSoundEffects = new Dictionary<string, List<SoundEffectInstance>>();
        #endregion

        #region Constructors

        public MEAudioManager(Game game)
            : base(game)
        {
        }

        #endregion

        #region Methods

        public override void Initialize()
        {
            base.Initialize();
        }

        public static void LoadSong(string soundName, string pathName)
        {
            if (!string.IsNullOrEmpty(soundName) && !string.IsNullOrEmpty(pathName))
            {
                // A null or empty name or path is silently ignored, so nothing is loaded and a
                // later PlaySong with that name will throw.
                mLoadedSongs.Add(soundName, MinimizeEngine.ContentManager.Load<Song>(pathName));
            }
        }

        /// <summary>
        /// IsPlaying, IsPaused and IsStopped report the shared MediaPlayer state, not the state of
        /// any one named song.
        /// </summary>
        public static bool IsPlaying()
        {
            if (MediaPlayer.State == MediaState.Playing)
            {
                return true;
            }
            return false;
        }

        public static bool IsPaused()
        {
            if (MediaPlayer.State == MediaState.Paused)
            {
                return true;
            }
            return false;
        }

        public static bool IsStopped()
        {
            if (MediaPlayer.State == MediaState.Stopped)
            {
                return true;
            }
            return false;
        }

        public static void PlaySong(string soundName)
        {
            if (!string.IsNullOrEmpty(soundName))
            {
                // A song starts only from the Stopped state; while one is playing or paused the
                // call does nothing, so switching songs needs StopPlaying first.
                if (MediaPlayer.State == MediaState.Stopped)
                {
                    MediaPlayer.Play(mLoadedSongs[soundName]);
                }
            }
        }

        public static void NextSong()
        {
            MediaPlayer.MoveNext();
        }

        public static void PreviousSong()
        {
            MediaPlayer.MovePrevious();
        }

        public static void SetShuffle(bool shuffle)
        {
            MediaPlayer.IsShuffled = shuffle;
        }

        public static void SetRepeated(bool repeat)
        {
            MediaPlayer.IsRepeating = repeat;
        }

        public static void StopPlaying()
        {
            MediaPlayer.Stop();
        }

        public static void PausePlaying()
        {
            MediaPlayer.Pause();
        }

        public static void ResumePlaying()
        {
            MediaPlayer.Resume();
        }

        public static void LoadSoundEffect(string soundName, string pathName)
        {
            if (!string.IsNullOrEmpty(soundName) && !string.IsNullOrEmpty(pathName))
            {
                mLoadedSoundEffects.Add(soundName, MinimizeEngine.ContentManager.Load<SoundEffect>(pathName));
                // This list is created together with the effect so PlaySoundEffect can index it;
                // if the Add above throws on a duplicate name, this line is never reached.
                mPlayingSoundEffects.Add(soundName, new List<SoundEffectInstance>());
            }
        }

        public static void PlaySoundEffect(string soundName)
        {
            if (!string.IsNullOrEmpty(soundName))
            {
                // Each call creates a new instance, so several plays of the same effect can
                // overlap; an unknown name throws KeyNotFoundException. Instances that have
                // finished are released first.
                List<SoundEffectInstance> instances = mPlayingSoundEffects[soundName];
                // FindAll returns a separate list, which is why instances can be removed from the
                // original inside this loop without invalidating the enumerator.
                foreach (SoundEffectInstance finished in instances.FindAll(i => i.State == SoundState.Stopped))
                {
                    finished.Dispose();
                    instances.Remove(finished);
                }
                SoundEffectInstance instance = mLoadedSoundEffects[soundName].CreateInstance();
                instance.Play();
                instances.Add(instance);
            }
        }

        public static void StopSoundEffect(string soundName)
        {
            if (!string.IsNullOrEmpty(soundName))
            {
                // Stops and releases every instance that PlaySoundEffect started for this name.
                foreach (SoundEffectInstance instance in mPlayingSoundEffects[soundName])
                {
                    instance.Stop();
                    instance.Dispose();
                }
                // The list is cleared after the loop rather than inside it, since changing a list
                // during foreach over it throws InvalidOperationException.
                mPlayingSoundEffects[soundName].Clear();
            }
        }

        public static void PauseSoundEffect(string soundName)
        {
            if (!string.IsNullOrEmpty(soundName))
            {
                // Pauses every instance that PlaySoundEffect started for this name.
                foreach (SoundEffectInstance instance in mPlayingSoundEffects[soundName])
                {
                    // Paused instances stay in the list and are not disposed by PlaySoundEffect,
                    // whose cleanup takes only instances in the Stopped state.
                    instance.Pause();
                }
            }
        }

        #endregion

    }
}
