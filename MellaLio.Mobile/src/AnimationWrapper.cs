/*
 * Groups animations into one action: Execute starts every animation in Animations at once and
 * completes when all of them have finished.
 */
using AlohaKit.Animations;
using System.Collections.ObjectModel;
using UXDivers.Mirimex.Animations;

namespace MellaLio.Mobile;

[ContentProperty("Animations")]
public class AnimationWrapper : IAnimatedAction
{
    public AnimationWrapper()
    {
        Animations = new Collection<AnimationBase>();
    }

    public Collection<AnimationBase> Animations { get; set; }

    public Task Execute()
    {
        return Task.WhenAll(Animations.Select(x => x.Begin()));
    }
}
