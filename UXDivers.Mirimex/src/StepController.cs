/*
 * Lays steps out across the range 0 to 1 and tracks which one Progress has reached. Inserts,
 * removes and Spacing changes recompute step Size and Location, then UpdateIndex derives
 * RelativeProgress and Index. An Index change restates every step between the old and new index
 * with a movement direction, then raises IndexChanged and StepChanged.
 */
using System.Collections.ObjectModel;

namespace UXDivers.Mirimex;

class StepController : Collection<Step>
{
    double _relativeProgress;
    int _index;
    /// <summary>
    /// Set only while RemoveItem runs, so OnIndexChanged can still report the removed step as the
    /// old one.
    /// </summary>
    Step? _removedItem;
    double _spacing;
    double _progress;
    bool _dontChangeStepState;

    public double RelativeProgress
    {
        get
        {
            return _relativeProgress;
        }
        private set
        {
            if (_relativeProgress == value)
            {
                return;
            }

            var oldValue = _relativeProgress;
            _relativeProgress = value;
            RelativeProgressChanged?.Invoke(this, new ValueChangedEventArgs(oldValue, _relativeProgress));
        }
    }

    /// <summary>
    /// Progress is in step units: its floor is the base index, and dividing it by Count - 1 gives
    /// RelativeProgress.
    /// </summary>
    public double Progress
    {
        get => _progress;
        set
        {
            if (_progress == value)
            {
                return;
            }

            _progress = value;
            UpdateIndex();
        }
    }

    public int Index
    {
        get => _index;
        private set 
        {
            if (_index == value)
            {
                return;
            }

            var oldValue = _index;
            _index = value;
            OnIndexChanged(oldValue, value);
            IndexChanged?.Invoke(this, new ValueChangedEventArgs(oldValue, value));
        }
    }

    public double Spacing
    {
        get => _spacing;
        set 
        { 
            if (_spacing == value)
            {
                return;
            }
            _spacing = value;
            UpdateLocations();
            UpdateIndex();
        }
    }

    public double Size { get; private set; }
    public double StrokeThreshold { get; internal set; }

    /// <summary>
    /// While true, Index stays frozen but RelativeProgress still follows Progress; setting false
    /// recomputes Index at once.
    /// </summary>
    public bool DontChangeStepState
    {
        get => _dontChangeStepState;
        set
        {
            _dontChangeStepState = value;

            if (!value)
            {
                UpdateIndex();
            }
        }
    }

    public event EventHandler<ValueChangedEventArgs>? RelativeProgressChanged;
    public event EventHandler<ValueChangedEventArgs>? IndexChanged;
    public event EventHandler<StepChangedEventArgs>? StepChanged;

    protected override void InsertItem(int index, Step item)
    {
        base.InsertItem(index, item);
        UpdateLocations();
        UpdateIndex();

        // State is set after UpdateIndex so it uses the new Index; a step pushed up from the
        // current slot is reset as well.
        item.SetState(GetStateForIndex(index), ProgressState.Idle);

        if (index == Index && Index + 1 <= Count - 1)
        {
            this[Index + 1].SetState(GetStateForIndex(Index + 1), ProgressState.Idle);
        }
    }

    protected override void RemoveItem(int index)
    {
        _removedItem = this[index];
        base.RemoveItem(index);
        UpdateLocations();
        UpdateIndex();

        // Shifting items can leave the current and previous steps with stale states, so both are
        // reset to idle.
        if (Count > 0)
        {
            this[Index].SetState(GetStateForIndex(Index), ProgressState.Idle);

            if (Index > 0)
            {
                this[Index - 1].SetState(GetStateForIndex(Index - 1), ProgressState.Idle);
            }
        }

        _removedItem = null;
    }

    protected override void SetItem(int index, Step item)
    {
        base.SetItem(index, item);

        item.SetState(GetStateForIndex(index), ProgressState.Idle);
        // Count is unchanged, so Size and the other locations still hold; Index is not recomputed.
        item.Location = (Size + Spacing) * index;
    }

    private int GetIndexFromProgress(double progress)
    {
        var count = Count;

        if (count == 0)
        {
            return 0;
        }

        // With the three-step layout from UpdateLocations and StrokeThreshold 0.05, Progress 0.7
        // floors to 0, but RelativeProgress 0.35 passes item 1's start minus the threshold
        // (0.317), so Index becomes 1.
        int index = (int)Math.Floor(progress);

        if (index >= count - 1)
        {
            return count - 1;
        }

        var nextItem = this[index + 1];
        
        // This reads the RelativeProgress field, so UpdateIndex must set it before calling here.
        if (IsWithinItemAndStroke(RelativeProgress, nextItem))
        {
            index++;
        }

        return index;
    }

    private StepState GetStateForIndex(int index)
    {
        if (Index == index)
        {
            return StepState.Current;
        }
        else if (Index < index)
        {
            return StepState.Inactive;
        }
        else
        {
            return StepState.Active;
        }
    }

    private void UpdateIndex()
    {
        RelativeProgress = GetRelativeProgress();

        if (!DontChangeStepState)
        {
            Index = GetIndexFromProgress(Progress);
        }
    }

    private double GetRelativeProgress()
    {
        var count = Count;
        var value = Progress / (count - 1);

        // With one step, count - 1 is 0, and this check returns 1 for any Progress of 0 or more
        // before the division result is used.
        if ((int)Math.Floor(Progress) >= count - 1)
        {
            return 1d;
        }

        if (value >= 1)
        {
            return 1d;
        }

        if (value <= 0)
        {
            return 0d;
        }

        return value;
    }

    public bool IsWithinItem(double progress, int index, out Step item)
    {
        item = this[index];
        return progress >= item.Location && progress <= item.Location + Size;
    }

    private bool IsWithinItemAndStroke(double progress, Step item)
    {
        // The threshold moves an item's start earlier, but not for the first item or when the gap
        // is no wider than the threshold.
        if (progress < item.Location - (item.Location > 0 && Spacing > StrokeThreshold ? StrokeThreshold : 0))
        {
            return false;
        }

        if (progress > item.Location + Size)
        {
            return false;
        }

        return true;
    }

    private void OnIndexChanged(int oldValue, int newValue)
    {
        // A positive diff means moving backwards; start and end cover the lower to the higher
        // index inclusive.
        int diff = oldValue - newValue;
        int start = int.IsPositive(diff) ? newValue : oldValue;
        int end = start + Math.Abs(diff);

        if (start == -1)
        {
            if (Count == 0)
            {
                return;
            }

            start++;
            diff--;
        }

        while (start < Count && start <= end)
        {
            this[start].SetState(GetStateForIndex(start), int.IsPositive(diff) ? ProgressState.MovingBackwards : ProgressState.MovingForward);
            start++;
        }

        // If a removal left the old index past the end, the removed step stands in as the old
        // step.
        if (_removedItem != null && oldValue >= Count)
        {
            RaiseStepChanged(_removedItem.Item, this[newValue].Item);
        }
        else
        {
            RaiseStepChanged(this[oldValue].Item, this[newValue].Item);
        }
    }

    private void RaiseStepChanged(object oldValue, object newValue)
    {
        StepChanged?.Invoke(this, new StepChangedEventArgs(oldValue, newValue));
    }

    private void UpdateLocations()
    {
        var count = Count;

        if (count > 0)
        {
            // Count - 1 gaps come out of length 1 and the rest is split evenly: 3 steps with
            // Spacing 0.1 give Size 0.267 and locations 0, 0.367, 0.733.
            Size = (1d - Spacing * (count - 1)) / count;

            for (var i = 0; i < count; i++)
            {
                this[i].Location = (Size + Spacing) * i;
            }
        }
        else
        {
            Size = 1;
        }
    }
}
