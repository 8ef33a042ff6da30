using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace UXDivers.Mirimex;

/// <summary>
/// One day of a calendar month and its state flags, which a CalendarDayLabel shows.
/// </summary>
public class CalendarDay : INotifyPropertyChanged
{
    /// <summary>
    /// The flags are independent; nothing here keeps them consistent, so a day may be both
    /// IsRangeStart and IsRangeEnd.
    /// </summary>
    bool _isCurrentMonth, _isDateFromOtherMonth, _isDisabled, _isOutOfCalendarBounds;
    bool _isRangeStart, _isRangeMiddle, _isRangeEnd, _isSingleSelection, _isToday, _selected;

    public event PropertyChangedEventHandler PropertyChanged;

    public bool IsCurrentMonth { get => _isCurrentMonth; set => Set(ref _isCurrentMonth, value); }
    public bool IsDateFromOtherMonth { get => _isDateFromOtherMonth; set => Set(ref _isDateFromOtherMonth, value); }
    public bool IsDisabled { get => _isDisabled; set => Set(ref _isDisabled, value); }
    public bool IsOutOfCalendarBounds { get => _isOutOfCalendarBounds; set => Set(ref _isOutOfCalendarBounds, value); }
    public bool IsRangeStart { get => _isRangeStart; set => Set(ref _isRangeStart, value); }
    public bool IsRangeMiddle { get => _isRangeMiddle; set => Set(ref _isRangeMiddle, value); }
    public bool IsRangeEnd { get => _isRangeEnd; set => Set(ref _isRangeEnd, value); }
    public bool IsSingleSelection { get => _isSingleSelection; set => Set(ref _isSingleSelection, value); }
    public bool IsToday { get => _isToday; set => Set(ref _isToday, value); }
    public bool Selected { get => _selected; set => Set(ref _selected, value); }

    /// <summary>
    /// PropertyChanged fires only on a real change. The name comes from CallerMemberName, so Set
    /// must be called straight from the property's setter.
    /// </summary>
    void Set(ref bool field, bool value, [CallerMemberName] string propertyName = null)
    {
        if (field == value)
            return;
        field = value;
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }
}
