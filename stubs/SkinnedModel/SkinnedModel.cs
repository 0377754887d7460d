// Stand-in written for this project for the missing SkinnedModel library (the skinning
// data, animation clip and animation player types the game uses for its animated aliens).
// It is written from the game's own calls and holds only the members the game uses.
// The same file is compiled into the content pipeline extension
// (stubs/SkinnedModelPipeline), which writes SkinningData with SkinningDataWriter;
// SkinningDataReader below reads it back at runtime in the game assembly "Blaster".

using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;

namespace SkinnedModel
{
    /// <summary>One bone's local (parent-relative) transform at one time in a clip.</summary>
    public class Keyframe
    {
        public Keyframe(int bone, TimeSpan time, Matrix transform)
        {
            Bone = bone;
            Time = time;
            Transform = transform;
        }

        public int Bone { get; private set; }
        public TimeSpan Time { get; private set; }
        public Matrix Transform { get; private set; }
    }

    /// <summary>A named animation: keyframes for all bones, sorted by time.</summary>
    public class AnimationClip
    {
        public AnimationClip(TimeSpan duration, List<Keyframe> keyframes)
        {
            Duration = duration;
            Keyframes = keyframes;
        }

        public TimeSpan Duration { get; private set; }
        public List<Keyframe> Keyframes { get; private set; }
    }

    /// <summary>What a skinned model carries in Model.Tag.</summary>
    public class SkinningData
    {
        public SkinningData(Dictionary<string, AnimationClip> animationClips, List<Matrix> bindPose,
                            List<Matrix> inverseBindPose, List<int> skeletonHierarchy)
        {
            AnimationClips = animationClips;
            BindPose = bindPose;
            InverseBindPose = inverseBindPose;
            SkeletonHierarchy = skeletonHierarchy;
        }

        public Dictionary<string, AnimationClip> AnimationClips { get; private set; }
        /// <summary>Bind pose of each bone, relative to its parent bone.</summary>
        public List<Matrix> BindPose { get; private set; }
        /// <summary>Inverse of each bone's absolute bind pose.</summary>
        public List<Matrix> InverseBindPose { get; private set; }
        /// <summary>Parent index of each bone (-1 for the root); parents come before children.</summary>
        public List<int> SkeletonHierarchy { get; private set; }
    }

    /// <summary>Plays one clip and produces the bone matrices for SkinnedEffect.</summary>
    public class AnimationPlayer
    {
        readonly SkinningData skinningData;
        readonly Matrix[] boneTransforms;
        readonly Matrix[] worldTransforms;
        readonly Matrix[] skinTransforms;

        AnimationClip currentClip;
        TimeSpan currentTime;
        int currentKeyframe;

        public AnimationPlayer(SkinningData skinningData)
        {
            this.skinningData = skinningData;
            int count = skinningData.BindPose.Count;
            boneTransforms = new Matrix[count];
            worldTransforms = new Matrix[count];
            skinTransforms = new Matrix[count];
            for (int i = 0; i < count; i++)
                skinTransforms[i] = Matrix.Identity;
        }

        public void StartClip(AnimationClip clip)
        {
            currentClip = clip;
            currentTime = TimeSpan.Zero;
            currentKeyframe = 0;
            skinningData.BindPose.CopyTo(boneTransforms, 0);
        }

        /// <summary>
        /// Moves the clip to a time (an absolute clip position, or a step from the current one
        /// when relativeToCurrentTime is true; either wraps round the clip's length) and
        /// recomputes the skin transforms, with rootTransform applied to the root bone.
        /// </summary>
        public void Update(TimeSpan time, bool relativeToCurrentTime, Matrix rootTransform)
        {
            UpdateBoneTransforms(time, relativeToCurrentTime);

            var parents = skinningData.SkeletonHierarchy;
            for (int i = 0; i < boneTransforms.Length; i++)
            {
                int parent = parents[i];
                worldTransforms[i] = parent < 0
                    ? boneTransforms[i] * rootTransform
                    : boneTransforms[i] * worldTransforms[parent];
                skinTransforms[i] = skinningData.InverseBindPose[i] * worldTransforms[i];
            }
        }

        void UpdateBoneTransforms(TimeSpan time, bool relativeToCurrentTime)
        {
            if (relativeToCurrentTime)
                time += currentTime;

            long duration = currentClip.Duration.Ticks;
            long ticks = time.Ticks;
            if (duration > 0)
            {
                ticks %= duration;
                if (ticks < 0)
                    ticks += duration;
            }
            else
            {
                ticks = 0;
            }
            time = TimeSpan.FromTicks(ticks);

            // Going backwards (including wrapping round): restart from the bind pose.
            if (time < currentTime)
            {
                currentKeyframe = 0;
                skinningData.BindPose.CopyTo(boneTransforms, 0);
            }
            currentTime = time;

            var keyframes = currentClip.Keyframes;
            while (currentKeyframe < keyframes.Count)
            {
                Keyframe keyframe = keyframes[currentKeyframe];
                if (keyframe.Time > currentTime)
                    break;
                boneTransforms[keyframe.Bone] = keyframe.Transform;
                currentKeyframe++;
            }
        }

        /// <summary>Bone matrices for SkinnedEffect.SetBoneTransforms.</summary>
        public Matrix[] GetSkinTransforms()
        {
            return skinTransforms;
        }
    }

    /// <summary>
    /// Reads SkinningData from .xnb files. Its format is the one SkinningDataWriter
    /// (stubs/SkinnedModelPipeline) writes; the writer names this type as
    /// "SkinnedModel.SkinningDataReader, Blaster".
    /// </summary>
    public class SkinningDataReader : ContentTypeReader<SkinningData>
    {
        protected override SkinningData Read(ContentReader input, SkinningData existingInstance)
        {
            var clips = new Dictionary<string, AnimationClip>();
            int clipCount = input.ReadInt32();
            for (int c = 0; c < clipCount; c++)
            {
                string name = input.ReadString();
                var duration = TimeSpan.FromTicks(input.ReadInt64());
                int keyframeCount = input.ReadInt32();
                var keyframes = new List<Keyframe>(keyframeCount);
                for (int k = 0; k < keyframeCount; k++)
                {
                    int bone = input.ReadInt32();
                    var time = TimeSpan.FromTicks(input.ReadInt64());
                    keyframes.Add(new Keyframe(bone, time, input.ReadMatrix()));
                }
                clips[name] = new AnimationClip(duration, keyframes);
            }

            var bindPose = ReadMatrices(input);
            var inverseBindPose = ReadMatrices(input);

            int boneCount = input.ReadInt32();
            var hierarchy = new List<int>(boneCount);
            for (int i = 0; i < boneCount; i++)
                hierarchy.Add(input.ReadInt32());

            return new SkinningData(clips, bindPose, inverseBindPose, hierarchy);
        }

        static List<Matrix> ReadMatrices(ContentReader input)
        {
            int count = input.ReadInt32();
            var list = new List<Matrix>(count);
            for (int i = 0; i < count; i++)
                list.Add(input.ReadMatrix());
            return list;
        }
    }
}
