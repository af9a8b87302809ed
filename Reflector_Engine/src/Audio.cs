using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;

namespace Reflector_Engine
{
    /// <summary>
    /// Sound effects and the volumes that are saved with progress. No song ships, so SongVolume is
    /// only kept.
    /// </summary>
    public static class Audio
    {
        public static float EffectVolume = 1f, SongVolume = 1f;

        private static SoundEffect reflector, barrier;

        public static void LoadContent(ContentManager Content)
        {
            // The sounds are plain .wav files beside the built content.
            reflector = SoundEffect.FromFile(Content.RootDirectory + "/Sounds/Reflector.wav");
            barrier = SoundEffect.FromFile(Content.RootDirectory + "/Sounds/Barrier.wav");
        }

        public static void PlayReflector() { reflector.Play(EffectVolume, 0f, 0f); }
        public static void PlayBarrier() { barrier.Play(EffectVolume, 0f, 0f); }
    }
}
