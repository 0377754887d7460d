// Stand-in written for this project for the missing SkinnedModel content pipeline extension
// (the processor that turns an animated, skinned model into a Model whose Tag holds
// SkinningData, and the writer that stores that SkinningData in the .xnb).
// The SkinningData/AnimationClip/Keyframe types come from ../SkinnedModel/SkinnedModel.cs,
// which is also compiled into the game; the game reads the data with SkinningDataReader.

using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content.Pipeline;
using Microsoft.Xna.Framework.Content.Pipeline.Graphics;
using Microsoft.Xna.Framework.Content.Pipeline.Processors;
using Microsoft.Xna.Framework.Content.Pipeline.Serialization.Compiler;
using SkinnedModel;

namespace SkinnedModelPipeline
{
    /// <summary>
    /// ModelProcessor that uses SkinnedEffect and stores the skeleton's bind pose,
    /// hierarchy and animation clips as SkinningData in Model.Tag.
    /// </summary>
    [ContentProcessor(DisplayName = "SkinnedModelProcessor")]
    public class SkinnedModelProcessor : ModelProcessor
    {
        const int MaxBones = 72; // SkinnedEffect.MaxBones

        public override ModelContent Process(NodeContent input, ContentProcessorContext context)
        {
            BoneContent skeleton = MeshHelper.FindSkeleton(input);
            if (skeleton == null)
                throw new InvalidContentException("Input skeleton not found.", input.Identity);

            // Skinned vertices must be in the skeleton's space: bake the other nodes'
            // transforms into the meshes.
            FlattenTransforms(input, skeleton);

            IList<BoneContent> bones = MeshHelper.FlattenSkeleton(skeleton);
            if (bones.Count > MaxBones)
                throw new InvalidContentException(string.Format(
                    "Skeleton has {0} bones, but SkinnedEffect supports at most {1}.", bones.Count, MaxBones),
                    input.Identity);

            var bindPose = new List<Matrix>();
            var inverseBindPose = new List<Matrix>();
            var skeletonHierarchy = new List<int>();
            foreach (BoneContent bone in bones)
            {
                bindPose.Add(bone.Transform);
                inverseBindPose.Add(Matrix.Invert(bone.AbsoluteTransform));
                skeletonHierarchy.Add(bones.IndexOf(bone.Parent as BoneContent));
            }

            var clips = ProcessAnimations(skeleton.Animations, bones, context);

            DefaultEffect = MaterialProcessorDefaultEffect.SkinnedEffect;
            ModelContent model = base.Process(input, context);
            model.Tag = new SkinningData(clips, bindPose, inverseBindPose, skeletonHierarchy);
            return model;
        }

        static void FlattenTransforms(NodeContent node, BoneContent skeleton)
        {
            foreach (NodeContent child in node.Children)
            {
                if (child == skeleton)
                    continue;
                MeshHelper.TransformScene(child, child.Transform);
                child.Transform = Matrix.Identity;
                FlattenTransforms(child, skeleton);
            }
        }

        static Dictionary<string, AnimationClip> ProcessAnimations(
            AnimationContentDictionary animations, IList<BoneContent> bones, ContentProcessorContext context)
        {
            var boneMap = new Dictionary<string, int>();
            for (int i = 0; i < bones.Count; i++)
                if (bones[i].Name != null)
                    boneMap[bones[i].Name] = i;

            var clips = new Dictionary<string, AnimationClip>();
            foreach (KeyValuePair<string, AnimationContent> animation in animations)
            {
                var keyframes = new List<Keyframe>();
                foreach (KeyValuePair<string, AnimationChannel> channel in animation.Value.Channels)
                {
                    int boneIndex;
                    if (!boneMap.TryGetValue(channel.Key, out boneIndex))
                    {
                        context.Logger.Log(LogLevel.Warning, string.Format(
                            "Animation '{0}' channel '{1}' is not a skeleton bone; ignored.", animation.Key, channel.Key));
                        continue;
                    }
                    foreach (AnimationKeyframe keyframe in channel.Value)
                        keyframes.Add(new Keyframe(boneIndex, keyframe.Time, keyframe.Transform));
                }
                keyframes.Sort((a, b) => a.Time.CompareTo(b.Time));
                clips.Add(animation.Key, new AnimationClip(animation.Value.Duration, keyframes));
            }

            if (clips.Count == 0)
                context.Logger.Log(LogLevel.Warning, "Skinned model has no animation clips.");
            return clips;
        }
    }

    /// <summary>
    /// Writes SkinningData; the game reads it with SkinnedModel.SkinningDataReader in its
    /// assembly, Blaster. Everything is written by hand (no reflective writers), so the
    /// .xnb names no type of this pipeline assembly.
    /// </summary>
    [ContentTypeWriter]
    public class SkinningDataWriter : ContentTypeWriter<SkinningData>
    {
        const string RuntimeAssembly = "Blaster";

        protected override void Write(ContentWriter output, SkinningData value)
        {
            output.Write(value.AnimationClips.Count);
            foreach (KeyValuePair<string, AnimationClip> clip in value.AnimationClips)
            {
                output.Write(clip.Key);
                output.Write(clip.Value.Duration.Ticks);
                output.Write(clip.Value.Keyframes.Count);
                foreach (Keyframe keyframe in clip.Value.Keyframes)
                {
                    output.Write(keyframe.Bone);
                    output.Write(keyframe.Time.Ticks);
                    output.Write(keyframe.Transform);
                }
            }

            WriteMatrices(output, value.BindPose);
            WriteMatrices(output, value.InverseBindPose);

            output.Write(value.SkeletonHierarchy.Count);
            foreach (int parent in value.SkeletonHierarchy)
                output.Write(parent);
        }

        static void WriteMatrices(ContentWriter output, List<Matrix> matrices)
        {
            output.Write(matrices.Count);
            foreach (Matrix matrix in matrices)
                output.Write(matrix);
        }

        public override string GetRuntimeReader(TargetPlatform targetPlatform)
        {
            return "SkinnedModel.SkinningDataReader, " + RuntimeAssembly;
        }

        public override string GetRuntimeType(TargetPlatform targetPlatform)
        {
            return "SkinnedModel.SkinningData, " + RuntimeAssembly;
        }
    }
}
