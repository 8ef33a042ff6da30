// Stand-in for AlohaKit.Animations (no registry here serves it): animations that run through
// MAUI's own view animations, a storyboard that runs them in turn, and a trigger action.
using Microsoft.Maui.Controls;

namespace AlohaKit.Animations
{
    public abstract class AnimationBase : BindableObject
    {
        public static readonly BindableProperty TargetProperty =
            BindableProperty.Create(nameof(Target), typeof(VisualElement), typeof(AnimationBase));

        /// <summary>Milliseconds, as text.</summary>
        public static readonly BindableProperty DurationProperty =
            BindableProperty.Create(nameof(Duration), typeof(string), typeof(AnimationBase), "1000");

        public VisualElement Target
        {
            get => (VisualElement)GetValue(TargetProperty);
            set => SetValue(TargetProperty, value);
        }

        public string Duration
        {
            get => (string)GetValue(DurationProperty);
            set => SetValue(DurationProperty, value);
        }

        protected uint Milliseconds => uint.Parse(Duration);

        public Task Begin() => BeginAnimation();

        protected abstract Task BeginAnimation();
    }

    public class FadeInAnimation : AnimationBase
    {
        protected override Task BeginAnimation() => Target.FadeTo(1, Milliseconds);
    }

    public class TranslateToAnimation : AnimationBase
    {
        public double TranslateX { get; set; }
        public double TranslateY { get; set; }

        protected override Task BeginAnimation() => Target.TranslateTo(TranslateX, TranslateY, Milliseconds);
    }

    public class StoryBoard : AnimationBase
    {
        public List<AnimationBase> Animations { get; } = new();

        protected override async Task BeginAnimation()
        {
            foreach (var animation in Animations)
                await animation.Begin();
        }
    }

    /// <summary>Starts its animation when the trigger fires.</summary>
    public class BeginAnimation : TriggerAction<VisualElement>
    {
        public AnimationBase Animation { get; set; }

        protected override void Invoke(VisualElement sender) => Animation?.Begin();
    }
}
