// Stand-in for the custom avatar animation library (outside code, written from its callers):
// clip data with keyframes, and a player that steps through a clip and gives one transform per
// avatar bone.
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;

namespace CustomAvatarAnimation
{
    public class Keyframe
    {
        internal Keyframe(int bone, TimeSpan time, Matrix transform) { Bone = bone; Time = time; Transform = transform; }
        public int Bone { get; private set; }
        public TimeSpan Time { get; private set; }
        public Matrix Transform { get; private set; }
    }

    public class CustomAvatarAnimationData
    {
        public CustomAvatarAnimationData(string name, TimeSpan length, List<Keyframe> keyframes)
        {
            Name = name;
            Length = length;
            Keyframes = keyframes;
        }
        public string Name { get; private set; }
        public TimeSpan Length { get; private set; }
        public List<Keyframe> Keyframes { get; private set; }
    }

    public class CustomAvatarAnimationPlayer
    {
        readonly IList<Keyframe> keyframes;

        public CustomAvatarAnimationPlayer(string name, TimeSpan length, IList<Keyframe> keyframes)
        {
            Length = length;
            this.keyframes = keyframes;
        }

        public TimeSpan Length { get; private set; }
        public TimeSpan CurrentPosition { get; set; }

        /// <summary>
        /// Moves on; past Length it wraps when looping and stops at Length when not. A zero Length
        /// stays at zero.
        /// </summary>
        public void Update(TimeSpan elapsedTime, bool loop)
        {
            TimeSpan position = CurrentPosition + elapsedTime;
            if (Length == TimeSpan.Zero)
                position = TimeSpan.Zero;
            else if (position > Length)
                position = loop ? TimeSpan.FromTicks(position.Ticks % Length.Ticks) : Length;
            CurrentPosition = position;
        }

        /// <summary>
        /// Per bone, the transform of its latest keyframe at or before CurrentPosition; identity
        /// before any.
        /// </summary>
        public IList<Matrix> BoneTransforms
        {
            get
            {
                Matrix[] transforms = Enumerable.Repeat(Matrix.Identity, AvatarRenderer.BoneCount).ToArray();
                TimeSpan[] times = new TimeSpan[AvatarRenderer.BoneCount];
                foreach (Keyframe keyframe in keyframes)
                {
                    if (keyframe.Time <= CurrentPosition && keyframe.Time >= times[keyframe.Bone])
                    {
                        times[keyframe.Bone] = keyframe.Time;
                        transforms[keyframe.Bone] = keyframe.Transform;
                    }
                }
                return transforms;
            }
        }
    }
}
