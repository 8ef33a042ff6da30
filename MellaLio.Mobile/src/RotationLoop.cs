using UXDivers.Mirimex.Animations;

namespace MellaLio.Mobile
{
    public class RotationLoop : LoopBehaviorBase
    {
        private uint _duration = 3000;

        private double _originalRotation;

        private double _rotation;

        private bool _clockWise;

        public double Rotation
        {
            get => _rotation;
            set
            {
                if (_rotation == value) return;
                _rotation = value;
                OnPropertyChanged();
            }
        }

        public bool ClockWise
        {
            get => _clockWise;
            set
            {
                if (_clockWise == value) return;
                _clockWise = value;
                OnPropertyChanged();
            }
        }

        protected override void OnTargetAttached(VisualElement target, bool isSetToRun)
        {
            // The starting angle is saved so that detaching can put the target back where it
            // began.
            _originalRotation = target.Rotation;
        }

        protected override void OnTargetDetached(VisualElement target)
        {
            target.Rotation = _originalRotation;
        }

        protected override async Task Animate(VisualElement target, State state)
        {
#if ANDROID
            var contentResolver = Microsoft.Maui.ApplicationModel.Platform.AppContext.ContentResolver;

            // Each scale reads as 1.0 when the setting is absent, so a missing setting counts as
            // enabled.
            var durationScale = global::Android.Provider.Settings.Global.GetFloat(
                contentResolver,
                global::Android.Provider.Settings.Global.AnimatorDurationScale,
                1.0f);

            var transitionScale = global::Android.Provider.Settings.Global.GetFloat(
                contentResolver,
                global::Android.Provider.Settings.Global.TransitionAnimationScale,
                1.0f);

            var windowScale = global::Android.Provider.Settings.Global.GetFloat(
                contentResolver,
                global::Android.Provider.Settings.Global.WindowAnimationScale,
                1.0f);

            // Rotation is skipped only when all three system animation scales are zero.
            var animationsEnabled = (durationScale != 0 || transitionScale != 0 || windowScale != 0);

            if (!animationsEnabled)
                return;
#endif

            if (!ShouldAnimate(_duration))
                return;

            while (state.IsRunning)
            {
                var tcs = new TaskCompletionSource<bool>();

                // Each pass runs from 0 to Rotation. When ClockWise is false, d maps to 360 - d,
                // so a Rotation of 90 turns from 360 down to 270.
                target.Animate(GetType().FullName + nameof(Rotation),
                    d => target.Rotation = ClockWise ? d : 360 - d,
                       start: 0,
                       end: Rotation,
                       rate: 16, //60 fps
                       length: _duration,
                       easing: Easing.Linear,
                       finished: (d, finished) => tcs.SetResult(finished));

                // The loop waits for this pass to end before it checks IsRunning again.
                await tcs.Task;
            }
        }

        protected override void StopAnimation(VisualElement target)
        {
            // This name must match the one used in Animate, or the running animation is not
            // aborted.
            target.AbortAnimation(GetType().FullName + nameof(Rotation));
        }
    }
}
