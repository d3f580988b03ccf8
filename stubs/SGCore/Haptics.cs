// Stand-in for the SenseGlove haptic commands (SGCore.Haptics): force-feedback and buzz levels per finger, clamped to 0..100.
using System;

namespace SGCore.Haptics
{
    public class SG_FFBCmd
    {
        public SG_FFBCmd(int[] levels)
        {
            Levels = Array.ConvertAll(levels, l => Math.Clamp(l, 0, 100));
        }

        public static SG_FFBCmd Off => new SG_FFBCmd(new int[5]);

        public int[] Levels { get; }

        public override string ToString() => "force feedback [" + string.Join(", ", Levels) + "]";
    }

    public class SG_BuzzCmd
    {
        public SG_BuzzCmd(int[] magnitudes)
        {
            Levels = Array.ConvertAll(magnitudes, m => Math.Clamp(m, 0, 100));
        }

        public int[] Levels { get; }

        public override string ToString() => "buzz [" + string.Join(", ", Levels) + "]";
    }

    public class SG_TimedBuzzCmd
    {
        private readonly SG_BuzzCmd buzz;
        private readonly float duration;
        private readonly float startTime;

        public SG_TimedBuzzCmd(SG_BuzzCmd baseCmd, float duration, float startTime)
        {
            buzz = baseCmd;
            this.duration = duration;
            this.startTime = startTime;
        }

        public override string ToString() => buzz + " for " + duration + " s from " + startTime + " s";
    }
}
