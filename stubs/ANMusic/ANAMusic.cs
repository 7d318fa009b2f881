// Stand-in for Android Native Audio (device): each loaded index keeps its playing state, volume, looping and position.
using System.Collections.Generic;

namespace ANMusic
{
    public class MusicState
    {
        public string File;
        public bool IsPlaying;
        public float Volume = 1f, VolumeRight = 1f;
        public bool Looping;
        public int Position;
        public int PlayCount;
    }

    public static class ANAMusic
    {
        static readonly Dictionary<int, MusicState> s_states = new Dictionary<int, MusicState>();
        public static IReadOnlyDictionary<int, MusicState> States => s_states;

        // Every call loads a new copy and answers its own index (from 1).
        public static int load(string audioFile)
        {
            // Only records the file name under the next index. The Android Native Audio plugin
            // loads and plays the file on the device, but nothing here produces sound.
            int id = s_states.Count + 1;
            s_states[id] = new MusicState { File = audioFile };
            return id;
        }

        public static void play(int musicID) { MusicState s = s_states[musicID]; s.IsPlaying = true; s.PlayCount++; }
        public static void pause(int musicID) { s_states[musicID].IsPlaying = false; }
        public static void seekTo(int musicID, int msec) { s_states[musicID].Position = msec; }
        public static void setVolume(int musicID, float volume) => setVolume(musicID, volume, volume);
        public static void setVolume(int musicID, float leftVolume, float rightVolume) { s_states[musicID].Volume = leftVolume; s_states[musicID].VolumeRight = rightVolume; }
        public static void setLooping(int musicID, bool looped) { s_states[musicID].Looping = looped; }

        internal static void ResetState() { s_states.Clear(); }
    }
}
