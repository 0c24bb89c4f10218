// Stand-in for XNA 3.1's XACT audio (AudioEngine, SoundBank, WaveBank, Cue). There is no sound
// device: a cue keeps its name, and playing it makes no sound.
using System;

namespace Microsoft.Xna.Framework.Audio
{
    public class AudioEngine
    {
        public AudioEngine(string settingsFile) { }
        public void Update() { }
    }

    public class WaveBank
    {
        public WaveBank(AudioEngine audioEngine, string nonStreamingWaveBankFilename) { }
    }

    public class SoundBank
    {
        public SoundBank(AudioEngine audioEngine, string filename) { }
        public Cue GetCue(string name) { return new Cue(name); }
    }

    public class Cue : IDisposable
    {
        internal Cue(string name) { Name = name; }
        public string Name { get; private set; }
        public void Play() { }
        public void Dispose() { }
    }
}
