namespace UXDivers.Mirimex;

internal enum StepState
{
    Active,
    Current,
    Inactive
}

internal enum ProgressState
{
    Idle,
    MovingForward,
    MovingBackwards
}

internal class StepChangedEventArgs : EventArgs
{
    public StepChangedEventArgs(object oldValue, object newValue)
    {
        OldValue = oldValue;
        NewValue = newValue;
    }

    public object OldValue { get; }

    public object NewValue { get; }
}

/// <summary>
/// One step on the progress track: its item, where it starts (0 to 1) and its state. A StepItem is
/// told when the step becomes the current one, and when progress moves past it either way.
/// </summary>
internal class Step
{
    public Step(object item)
    {
        Item = item;
    }

    public object Item { get; }

    public double Location { get; set; }

    public StepState State { get; private set; } = StepState.Inactive;

    public void SetState(StepState state, ProgressState progress)
    {
        var changed = State != state;
        State = state;
        if (!changed || Item is not StepItem stepItem)
            return;

        if (state == StepState.Current)
            stepItem.RaiseArrived();
        else if (progress == ProgressState.MovingForward)
            stepItem.RaiseMovingForward();
        else if (progress == ProgressState.MovingBackwards)
            stepItem.RaiseMovingBackwards();
    }
}
