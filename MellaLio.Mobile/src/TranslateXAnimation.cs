/*
 * Execute runs the base translation after copying the target's current TranslationY into
 * TranslateY, so only TranslateX comes from the configured values.
 */
using AlohaKit.Animations;
using UXDivers.Mirimex.Animations;

namespace MellaLio.Mobile
{
    public class TranslateXAnimation : TranslateToAnimation, IAnimatedAction
    {
        public Task Execute()
        {
            return this.BeginAnimation();
        }

        protected override Task BeginAnimation()
        {
            TranslateY = Target.TranslationY;

            return base.BeginAnimation();
        }
    }
}
