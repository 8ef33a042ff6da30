/*
 * Execute runs the base translation after copying the target's current TranslationX into
 * TranslateX, so only TranslateY comes from the configured values.
 */
using AlohaKit.Animations;
using UXDivers.Mirimex.Animations;

namespace MellaLio.Mobile
{
    public class TranslateYAnimation : TranslateToAnimation, IAnimatedAction
    {
        public Task Execute()
        {
            return this.BeginAnimation();
        }

        protected override Task BeginAnimation()
        {
            TranslateX = Target.TranslationX;

            return base.BeginAnimation();
        }
    }
}
