/*
 * Renders one calendar day as a Label whose text color, background color and corner radius are
 * chosen from many style properties according to the flags of a CalendarDay binding context. Each
 * style property's change callback recomputes only the visual it feeds. The label also subscribes
 * to the bound day's PropertyChanged event, so a change to a day flag recomputes the visuals that
 * depend on that flag. The private BindingContextInternal mirror records which day is currently
 * subscribed: setting it moves the handler from the old day to the new one, and OnParentChanged
 * clears it on detach and restores it on reattach. Colors come from a first-match priority list in
 * Filter, and the corner radius comes from the selection-first rules in FilterCornerRadius.
 */
using System.ComponentModel;
using Microsoft.Maui.Controls.Shapes;
using UXDivers.Mirimex.Licensing;

namespace UXDivers.Mirimex;

public class CalendarDayLabel : Label
{
	#region Bindable Properties

	/// <summary>
	/// Holds the default text color, used when no state-specific color applies. It is a separate
	/// bindable property from the inherited Label.TextColor, which receives the computed result, so
	/// writing the result never re-enters this callback or overwrites the default.
	/// </summary>
	public static readonly BindableProperty TextColorProperty =
		BindableProperty.Create(
			"TextColor",
			typeof(Color),
			typeof(CalendarDayLabel),
			default(Color),
			BindingMode.OneWay,
			propertyChanged: (b, o, n) => ((CalendarDayLabel)b).UpdateTextColor());

	/// <summary>
	/// Hides the inherited TextColor, so reading or setting it through this type touches the
	/// default, not the color shown on screen.
	/// </summary>
	public Color TextColor
	{
		get { return (Color)GetValue(TextColorProperty); }
		set { SetValue(TextColorProperty, value); }
	}

	/// <summary>
	/// Holds the default background. It is a separate bindable property from the inherited
	/// BackgroundColor, which receives the computed color.
	/// </summary>
	public static readonly BindableProperty BackgroundColorProperty =
		BindableProperty.Create(
			"BackgroundColor",
			typeof(Color),
			typeof(CalendarDayLabel),
			default(Color),
			BindingMode.OneWay,
			propertyChanged: (b, o, n) => ((CalendarDayLabel)b).UpdateBackgroundColor());

	public Color BackgroundColor
	{
		get { return (Color)GetValue(BackgroundColorProperty); }
		set { SetValue(BackgroundColorProperty, value); }
	}

	/// <summary>
	/// This and the other state colors start as default(Color), which is null for the Color class.
	/// Filter skips null results, so an unset state color lets the next matching state, or the
	/// default, win.
	/// </summary>
	public static readonly BindableProperty CurrentMonthDateTextColorProperty =
		BindableProperty.Create(
			nameof(CurrentMonthDateTextColor),
			typeof(Color),
			typeof(CalendarDayLabel),
			default(Color),
			BindingMode.OneWay,
			propertyChanged: (b, o, n) => ((CalendarDayLabel)b).UpdateTextColor());

	public Color CurrentMonthDateTextColor
	{
		get { return (Color)GetValue(CurrentMonthDateTextColorProperty); }
		set { SetValue(CurrentMonthDateTextColorProperty, value); }
	}

	public static readonly BindableProperty OutOfBoundsTextColorProperty =
		BindableProperty.Create(
			nameof(OutOfBoundsTextColor),
			typeof(Color),
			typeof(CalendarDayLabel),
			default(Color),
			BindingMode.OneWay,
			propertyChanged: (b, o, n) => ((CalendarDayLabel)b).UpdateTextColor());

	public Color OutOfBoundsTextColor
	{
		get { return (Color)GetValue(OutOfBoundsTextColorProperty); }
		set { SetValue(OutOfBoundsTextColorProperty, value); }
	}

	public static readonly BindableProperty DateFromOtherMonthTextColorProperty =
		BindableProperty.Create(
			nameof(DateFromOtherMonthTextColor),
			typeof(Color),
			typeof(CalendarDayLabel),
			default(Color),
			BindingMode.OneWay,
			propertyChanged: (b, o, n) => ((CalendarDayLabel)b).UpdateTextColor());

	public Color DateFromOtherMonthTextColor
	{
		get { return (Color)GetValue(DateFromOtherMonthTextColorProperty); }
		set { SetValue(DateFromOtherMonthTextColorProperty, value); }
	}

	public static readonly BindableProperty DateFromOtherMonthBackgroundColorProperty =
		BindableProperty.Create(
			nameof(DateFromOtherMonthBackgroundColor),
			typeof(Color),
			typeof(CalendarDayLabel),
			default(Color),
			BindingMode.OneWay,
			propertyChanged: (b, o, n) => ((CalendarDayLabel)b).UpdateBackgroundColor());

	public Color DateFromOtherMonthBackgroundColor
	{
		get { return (Color)GetValue(DateFromOtherMonthBackgroundColorProperty); }
		set { SetValue(DateFromOtherMonthBackgroundColorProperty, value); }
	}

	public static readonly BindableProperty OutOfBoundsBackgroundColorProperty =
		BindableProperty.Create(
			nameof(OutOfBoundsBackgroundColor),
			typeof(Color),
			typeof(CalendarDayLabel),
			default(Color),
			BindingMode.OneWay,
			propertyChanged: (b, o, n) => ((CalendarDayLabel)b).UpdateBackgroundColor());

	public Color OutOfBoundsBackgroundColor
	{
		get { return (Color)GetValue(OutOfBoundsBackgroundColorProperty); }
		set { SetValue(OutOfBoundsBackgroundColorProperty, value); }
	}

	public static readonly BindableProperty TodayBackgroundColorProperty =
		BindableProperty.Create(
			nameof(TodayBackgroundColor),
			typeof(Color),
			typeof(CalendarDayLabel),
			default(Color),
			BindingMode.OneWay,
			propertyChanged: (b, o, n) => ((CalendarDayLabel)b).UpdateBackgroundColor());

	public Color TodayBackgroundColor
	{
		get { return (Color)GetValue(TodayBackgroundColorProperty); }
		set { SetValue(TodayBackgroundColorProperty, value); }
	}

	public static readonly BindableProperty SelectedDateTextColorProperty =
		BindableProperty.Create(
			nameof(SelectedDateTextColor),
			typeof(Color),
			typeof(CalendarDayLabel),
			default(Color),
			BindingMode.OneWay,
			propertyChanged: (b, o, n) => ((CalendarDayLabel)b).UpdateTextColor());

	public Color SelectedDateTextColor
	{
		get { return (Color)GetValue(SelectedDateTextColorProperty); }
		set { SetValue(SelectedDateTextColorProperty, value); }
	}

	public static readonly BindableProperty TodayTextColorProperty =
		BindableProperty.Create(
			nameof(TodayTextColor),
			typeof(Color),
			typeof(CalendarDayLabel),
			default(Color),
			BindingMode.OneWay,
			propertyChanged: (b, o, n) => ((CalendarDayLabel)b).UpdateTextColor());

	public Color TodayTextColor
	{
		get { return (Color)GetValue(TodayTextColorProperty); }
		set { SetValue(TodayTextColorProperty, value); }
	}

	public static readonly BindableProperty DisabledDateTextColorProperty =
		BindableProperty.Create(
			nameof(DisabledDateTextColor),
			typeof(Color),
			typeof(CalendarDayLabel),
			default(Color),
			BindingMode.OneWay,
			propertyChanged: (b, o, n) => ((CalendarDayLabel)b).UpdateTextColor());

	public Color DisabledDateTextColor
	{
		get { return (Color)GetValue(DisabledDateTextColorProperty); }
		set { SetValue(DisabledDateTextColorProperty, value); }
	}

	public static readonly BindableProperty DisabledDateBackgroundColorProperty =
		BindableProperty.Create(
			nameof(DisabledDateBackgroundColor),
			typeof(Color),
			typeof(CalendarDayLabel),
			default(Color),
			BindingMode.OneWay,
			propertyChanged: (b, o, n) => ((CalendarDayLabel)b).UpdateBackgroundColor());

	public Color DisabledDateBackgroundColor
	{
		get { return (Color)GetValue(DisabledDateBackgroundColorProperty); }
		set { SetValue(DisabledDateBackgroundColorProperty, value); }
	}

	public static readonly BindableProperty OtherMonthDateTextColorProperty =
		BindableProperty.Create(
			nameof(OtherMonthDateTextColor),
			typeof(Color),
			typeof(CalendarDayLabel),
			default(Color),
			BindingMode.OneWay,
			propertyChanged: (b, o, n) => ((CalendarDayLabel)b).UpdateTextColor());

	public Color OtherMonthDateTextColor
	{
		get { return (Color)GetValue(OtherMonthDateTextColorProperty); }
		set { SetValue(OtherMonthDateTextColorProperty, value); }
	}

	public static readonly BindableProperty OtherMonthDateBackgroundColorProperty =
		BindableProperty.Create(
			nameof(OtherMonthDateBackgroundColor),
			typeof(Color),
			typeof(CalendarDayLabel),
			default(Color),
			BindingMode.OneWay,
			propertyChanged: (b, o, n) => ((CalendarDayLabel)b).UpdateBackgroundColor());

	public Color OtherMonthDateBackgroundColor
	{
		get { return (Color)GetValue(OtherMonthDateBackgroundColorProperty); }
		set { SetValue(OtherMonthDateBackgroundColorProperty, value); }
	}

	public static readonly BindableProperty CurrentMonthDateBackgroundColorProperty =
		BindableProperty.Create(
			nameof(CurrentMonthDateBackgroundColor),
			typeof(Color),
			typeof(CalendarDayLabel),
			default(Color),
			BindingMode.OneWay,
			propertyChanged: (b, o, n) => ((CalendarDayLabel)b).UpdateBackgroundColor());

	public Color CurrentMonthDateBackgroundColor
	{
		get { return (Color)GetValue(CurrentMonthDateBackgroundColorProperty); }
		set { SetValue(CurrentMonthDateBackgroundColorProperty, value); }
	}

	public static readonly BindableProperty SelectedDateBackgroundColorProperty =
		BindableProperty.Create(
			nameof(SelectedDateBackgroundColor),
			typeof(Color),
			typeof(CalendarDayLabel),
			default(Color),
			BindingMode.OneWay,
			propertyChanged: (b, o, n) => ((CalendarDayLabel)b).UpdateBackgroundColor());

	public Color SelectedDateBackgroundColor
	{
		get { return (Color)GetValue(SelectedDateBackgroundColorProperty); }
		set { SetValue(SelectedDateBackgroundColorProperty, value); }
	}

	public static readonly BindableProperty StartRangeBackgroundColorProperty =
		BindableProperty.Create(
			nameof(StartRangeBackgroundColor),
			typeof(Color),
			typeof(CalendarDayLabel),
			default(Color),
			BindingMode.OneWay,
			propertyChanged: (b, o, n) => ((CalendarDayLabel)b).UpdateBackgroundColor());

	public Color StartRangeBackgroundColor
	{
		get { return (Color)GetValue(StartRangeBackgroundColorProperty); }
		set { SetValue(StartRangeBackgroundColorProperty, value); }
	}

	public static readonly BindableProperty EndRangeBackgroundColorProperty =
		BindableProperty.Create(
			nameof(EndRangeBackgroundColor),
			typeof(Color),
			typeof(CalendarDayLabel),
			default(Color),
			BindingMode.OneWay,
			propertyChanged: (b, o, n) => ((CalendarDayLabel)b).UpdateBackgroundColor());

	public Color EndRangeBackgroundColor
	{
		get { return (Color)GetValue(EndRangeBackgroundColorProperty); }
		set { SetValue(EndRangeBackgroundColorProperty, value); }
	}

	public static readonly BindableProperty MiddleRangeBackgroundColorProperty =
		BindableProperty.Create(
			nameof(MiddleRangeBackgroundColor),
			typeof(Color),
			typeof(CalendarDayLabel),
			default(Color),
			BindingMode.OneWay,
			propertyChanged: (b, o, n) => ((CalendarDayLabel)b).UpdateBackgroundColor());

	public Color MiddleRangeBackgroundColor
	{
		get { return (Color)GetValue(MiddleRangeBackgroundColorProperty); }
		set { SetValue(MiddleRangeBackgroundColorProperty, value); }
	}

	public static readonly BindableProperty MiddleRangeTextColorProperty =
		BindableProperty.Create(
			nameof(MiddleRangeTextColor),
			typeof(Color),
			typeof(CalendarDayLabel),
			default(Color),
			BindingMode.OneWay,
			propertyChanged: (b, o, n) => ((CalendarDayLabel)b).UpdateTextColor());

	public Color MiddleRangeTextColor
	{
		get { return (Color)GetValue(MiddleRangeTextColorProperty); }
		set { SetValue(MiddleRangeTextColorProperty, value); }
	}

	public static readonly BindableProperty StartRangeTextColorProperty =
		BindableProperty.Create(
			nameof(StartRangeTextColor),
			typeof(Color),
			typeof(CalendarDayLabel),
			default(Color),
			BindingMode.OneWay,
			propertyChanged: (b, o, n) => ((CalendarDayLabel)b).UpdateTextColor());

	public Color StartRangeTextColor
	{
		get { return (Color)GetValue(StartRangeTextColorProperty); }
		set { SetValue(StartRangeTextColorProperty, value); }
	}

	public static readonly BindableProperty EndRangeTextColorProperty =
		BindableProperty.Create(
			nameof(EndRangeTextColor),
			typeof(Color),
			typeof(CalendarDayLabel),
			default(Color),
			BindingMode.OneWay,
			propertyChanged: (b, o, n) => ((CalendarDayLabel)b).UpdateTextColor());

	public Color EndRangeTextColor
	{
		get { return (Color)GetValue(EndRangeTextColorProperty); }
		set { SetValue(EndRangeTextColorProperty, value); }
	}

	/// <summary>
	/// The corner radius properties feed GetCornerRadius. Their result is passed to
	/// Effects.SetCornerRadius rather than to any Label property.
	/// </summary>
	public static readonly BindableProperty StartRangeCornerRadiusProperty =
		BindableProperty.Create(
			nameof(StartRangeCornerRadius),
			typeof(CornerRadius),
			typeof(CalendarDayLabel),
			null,
			BindingMode.OneWay,
			propertyChanged: (b, o, n) => ((CalendarDayLabel)b).UpdateCornerRadius());

	public CornerRadius StartRangeCornerRadius
	{
		get { return (CornerRadius)GetValue(StartRangeCornerRadiusProperty); }
		set { SetValue(StartRangeCornerRadiusProperty, value); }
	}

	public static readonly BindableProperty EndRangeCornerRadiusProperty =
		BindableProperty.Create(
			nameof(EndRangeCornerRadius),
			typeof(CornerRadius),
			typeof(CalendarDayLabel),
			null,
			BindingMode.OneWay,
			propertyChanged: (b, o, n) => ((CalendarDayLabel)b).UpdateCornerRadius());

	public CornerRadius EndRangeCornerRadius
	{
		get { return (CornerRadius)GetValue(EndRangeCornerRadiusProperty); }
		set { SetValue(EndRangeCornerRadiusProperty, value); }
	}

	public static readonly BindableProperty TodayCornerRadiusProperty =
		BindableProperty.Create(
			nameof(TodayCornerRadius),
			typeof(CornerRadius),
			typeof(CalendarDayLabel),
			null,
			BindingMode.OneWay,
			propertyChanged: (b, o, n) => ((CalendarDayLabel)b).UpdateCornerRadius());

	public CornerRadius TodayCornerRadius
	{
		get { return (CornerRadius)GetValue(TodayCornerRadiusProperty); }
		set { SetValue(TodayCornerRadiusProperty, value); }
	}

	public static readonly BindableProperty MiddleRangeCornerRadiusProperty =
		BindableProperty.Create(
			nameof(MiddleRangeCornerRadius),
			typeof(CornerRadius),
			typeof(CalendarDayLabel),
			null,
			BindingMode.OneWay,
			propertyChanged: (b, o, n) => ((CalendarDayLabel)b).UpdateCornerRadius());

	public CornerRadius MiddleRangeCornerRadius
	{
		get { return (CornerRadius)GetValue(MiddleRangeCornerRadiusProperty); }
		set { SetValue(MiddleRangeCornerRadiusProperty, value); }
	}

	public static readonly BindableProperty SingleSelectionCornerRadiusProperty =
		BindableProperty.Create(
			nameof(SingleSelectionCornerRadius),
			typeof(CornerRadius),
			typeof(CalendarDayLabel),
			null,
			BindingMode.OneWay,
			propertyChanged: (b, o, n) => ((CalendarDayLabel)b).UpdateCornerRadius());

	public CornerRadius SingleSelectionCornerRadius
	{
		get { return (CornerRadius)GetValue(SingleSelectionCornerRadiusProperty); }
		set { SetValue(SingleSelectionCornerRadiusProperty, value); }
	}

	/// <summary>
	/// Default radius. It is also returned for a selected day that is disabled or matches none of
	/// the single-selection or range flags.
	/// </summary>
	public static readonly BindableProperty CornerRadiusProperty =
		BindableProperty.Create(
			nameof(CornerRadius),
			typeof(CornerRadius),
			typeof(CalendarDayLabel),
			null,
			BindingMode.OneWay,
			propertyChanged: (b, o, n) => ((CalendarDayLabel)b).UpdateCornerRadius());

	public CornerRadius CornerRadius
	{
		get { return (CornerRadius)GetValue(CornerRadiusProperty); }
		set { SetValue(CornerRadiusProperty, value); }
	}

	#endregion Bindable Properties

	/// <summary>
	/// Runs the Calendar feature check through LicenseVerifier on every construction, before any
	/// binding context is applied.
	/// </summary>
	public CalendarDayLabel()
	{
		LicenseVerifier.VerifyFeature(LicenseFeatures.Calendar);
	}

	/// <summary>
	/// Last context seen by this label, kept apart from BindingContext so the PropertyChanged
	/// subscription can be dropped on detach while BindingContext itself stays set.
	/// </summary>
	private object _bindingContextInternal;
	private object BindingContextInternal
	{
		get => _bindingContextInternal;
		set
		{
			var oldValue = _bindingContextInternal;
			_bindingContextInternal = value;
			// Every assignment, including null or the same day again, routes the subscription
			// through the two-argument OnBindingContextChanged.
			OnBindingContextChanged(oldValue, value);
		}
	}

	protected override void OnBindingContextChanged()
	{
		base.OnBindingContextChanged();

		// Assigned before the type check so that a context which is not a CalendarDay still
		// unsubscribes from the previous day. Such a context leaves the current colors and radius
		// unchanged.
		BindingContextInternal = BindingContext;

		if (BindingContextInternal is not CalendarDay viewModel)
		{
			return;
		}

		// All three visuals are refreshed because the new day's flags may differ from the old
		// day's in every respect.
		UpdateBackgroundColor(viewModel);
		UpdateCornerRadius(viewModel);
		UpdateTextColor(viewModel);
	}

	private void OnBindingContextChanged(object oldValue, object newValue)
	{
		if (oldValue is CalendarDay oldCalendarDay)
		{
			oldCalendarDay.PropertyChanged -= OnCalendarDayPropertyChanged;
		}

		if (newValue is CalendarDay newCalendarDay)
		{
			// Removing first ensures the handler is attached at most once to a given day, so a day
			// assigned again does not fire the handler twice per change.
			newCalendarDay.PropertyChanged -= OnCalendarDayPropertyChanged;
			newCalendarDay.PropertyChanged += OnCalendarDayPropertyChanged;
		}
	}

	private void OnCalendarDayPropertyChanged(object sender, PropertyChangedEventArgs e)
	{
		// Reads the tracked day rather than sender. Any day that is no longer tracked has already
		// been unsubscribed by the setter.
		if (BindingContextInternal is not CalendarDay calendarDay)
		{
			return;
		}

		// These flags appear in the color priority lists and also among the radius filters, so all
		// three visuals are refreshed.
		if (e.PropertyName == nameof(CalendarDay.IsDisabled) ||
			e.PropertyName == nameof(CalendarDay.IsRangeStart) ||
			e.PropertyName == nameof(CalendarDay.IsRangeEnd) ||
			e.PropertyName == nameof(CalendarDay.IsRangeMiddle) ||
			e.PropertyName == nameof(CalendarDay.Selected) ||
			e.PropertyName == nameof(CalendarDay.IsToday))
		{
			UpdateBackgroundColor(calendarDay);
			UpdateCornerRadius(calendarDay);
			UpdateTextColor(calendarDay);
		}
		else if (e.PropertyName == nameof(CalendarDay.IsDateFromOtherMonth) ||
			e.PropertyName == nameof(CalendarDay.IsOutOfCalendarBounds) ||
			e.PropertyName == nameof(CalendarDay.IsCurrentMonth))
		{
			// Month and bounds flags take part only in the color lists, so the radius is left
			// alone.
			UpdateBackgroundColor(calendarDay);
			UpdateTextColor(calendarDay);
		}
		else if (e.PropertyName == nameof(CalendarDay.IsSingleSelection))
		{
			// IsSingleSelection appears only among the radius filters.
			UpdateCornerRadius(calendarDay);
		}
	}

	/// <summary>
	/// Walks the filters in order and returns the result of the first one whose predicate is true
	/// and whose result is not null, so array order is priority. A null context, a null array or no
	/// match returns defaultValue, and a null predicate is treated as not matching.
	/// </summary>
	private static T Filter<T, TContext>(TContext context, T defaultValue, params (Func<TContext, bool> filter, T result)[] filters)
	{
		if (context == null || filters == null)
		{
			return defaultValue;
		}

		foreach (var filterTuple in filters)
		{
			if (filterTuple.filter?.Invoke(context) == true && filterTuple.result != null)
			{
				return filterTuple.result;
			}
		}

		return defaultValue;
	}

	/// <summary>
	/// Applies fixed positional rules instead of a plain first match: filters[0] gates a search
	/// over filters[2] onward, filters[1] is used only when filters[0] fails, and the result of
	/// filters[0] itself is never returned. The array must have at least one entry and non-null
	/// predicates, because entries are indexed and invoked directly.
	/// </summary>
	private static CornerRadius FilterCornerRadius(CalendarDay context, CornerRadius defaultValue, params (Func<CalendarDay, bool> filter, CornerRadius result)[] filters)
	{
		if (context == null || filters == null)
		{
			return defaultValue;
		}

		if (filters[0].filter(context))
		{
			// When nothing matches, FirstOrDefault yields a default tuple whose filter is null,
			// which the next check detects. CornerRadius is a struct, so there is no null-result
			// test like the one in Filter.
			var singleDayFilterTuple = filters.Skip(2).FirstOrDefault(x => x.filter(context));
			if (singleDayFilterTuple.filter != null)
			{
				return singleDayFilterTuple.result;
			}

			// A selected day never falls through to filters[1], so the today radius never applies
			// to a selected day.
			return defaultValue;
		}

		// The length check lets a one-entry array fall through to defaultValue.
		if (filters.Length > 1 && filters[1].filter(context))
		{
			return filters[1].result;
		}

		// An unselected day that is not today gets defaultValue even when its range flags are set.
		return defaultValue;
	}

	/// <summary>
	/// Change callback for the style properties. It reads BindingContext directly, so a style set
	/// before a CalendarDay is bound does nothing until OnBindingContextChanged applies it.
	/// </summary>
	private void UpdateBackgroundColor()
	{
		if (BindingContext is not CalendarDay viewModel)
		{
			return;
		}
		UpdateBackgroundColor(viewModel);
	}

	private void UpdateBackgroundColor(CalendarDay calendarDay)
	{
		// Writes the inherited BackgroundColor, which is a different bindable property from this
		// class's BackgroundColorProperty. The configured default therefore stays intact and no
		// callback loop starts.
		base.BackgroundColor = GetBackgroundColor(this, calendarDay);
	}

	/// <summary>
	/// Priority from highest: disabled, out of bounds, range start, range end, range middle,
	/// selected, today, other month, current month, then the default. Example: a day that is both
	/// selected and today gets SelectedDateBackgroundColor; if that property is unset (null),
	/// Filter passes over it and TodayBackgroundColor is used.
	/// </summary>
	private static Color GetBackgroundColor(CalendarDayLabel target, CalendarDay calendarDay)
	{
		return Filter(calendarDay, target.BackgroundColor,
			(x => x.IsDisabled, target.DisabledDateBackgroundColor),
			(x => x.IsOutOfCalendarBounds, target.OutOfBoundsBackgroundColor),
			(x => x.IsRangeStart, target.StartRangeBackgroundColor),
			(x => x.IsRangeEnd, target.EndRangeBackgroundColor),
			(x => x.IsRangeMiddle, target.MiddleRangeBackgroundColor),
			(x => x.Selected, target.SelectedDateBackgroundColor),
			(x => x.IsToday, target.TodayBackgroundColor),
			(x => x.IsDateFromOtherMonth, target.DateFromOtherMonthBackgroundColor),
			(x => x.IsCurrentMonth, target.CurrentMonthDateBackgroundColor));
	}

	private void UpdateCornerRadius()
	{
		if (BindingContext is not CalendarDay viewModel)
		{
			return;
		}
		UpdateCornerRadius(viewModel);
	}

	/// <summary>
	/// Recomputes the radius from the day's flags on every call, whether it comes from a style
	/// change or a day flag change.
	/// </summary>
	private void UpdateCornerRadius(CalendarDay calendarDay)
	{
		Effects.SetCornerRadius(this, GetCornerRadius(this, calendarDay));
	}

	/// <summary>
	/// Argument order matters to FilterCornerRadius: Selected must come first, IsToday second, and
	/// the entries from IsDisabled onward form the selected-day search. Example: a selected
	/// range-start day that is neither disabled nor single selection passes over IsDisabled and
	/// IsSingleSelection and gets StartRangeCornerRadius. A selected disabled day gets
	/// CornerRadius, and an unselected day that is today gets TodayCornerRadius.
	/// </summary>
	private static CornerRadius GetCornerRadius(CalendarDayLabel target, CalendarDay calendarDay)
	{
		return FilterCornerRadius(calendarDay, target.CornerRadius,
			(x => x.Selected, target.CornerRadius),
			(x => x.IsToday, target.TodayCornerRadius),
			(x => x.IsDisabled, target.CornerRadius),
			(x => x.IsSingleSelection, target.SingleSelectionCornerRadius),
			(x => x.IsRangeStart, target.StartRangeCornerRadius),
			(x => x.IsRangeEnd, target.EndRangeCornerRadius),
			(x => x.IsRangeMiddle, target.MiddleRangeCornerRadius));
	}

	private void UpdateTextColor()
	{
		if (BindingContext is not CalendarDay viewModel)
		{
			return;
		}
		UpdateTextColor(viewModel);
	}

	private void UpdateTextColor(CalendarDay calendarDay)
	{
		// Same split as the background: the inherited TextColor shows the result while this
		// class's TextColor keeps the default.
		base.TextColor = GetTextColor(this, calendarDay);
	}

	/// <summary>
	/// Uses the same priority order as GetBackgroundColor. When the highest matching state has both
	/// of its colors set, text and background describe the same state.
	/// </summary>
	private static Color GetTextColor(CalendarDayLabel target, CalendarDay calendarDay)
	{
		return Filter(calendarDay, target.TextColor,
			(x => x.IsDisabled, target.DisabledDateTextColor),
			(x => x.IsOutOfCalendarBounds, target.OutOfBoundsTextColor),
			(x => x.IsRangeStart, target.StartRangeTextColor),
			(x => x.IsRangeEnd, target.EndRangeTextColor),
			(x => x.IsRangeMiddle, target.MiddleRangeTextColor),
			(x => x.Selected, target.SelectedDateTextColor),
			(x => x.IsToday, target.TodayTextColor),
			(x => x.IsDateFromOtherMonth, target.DateFromOtherMonthTextColor),
			(x => x.IsCurrentMonth, target.CurrentMonthDateTextColor));
	}

	protected override void OnParentChanged()
	{
		// Unsubscribing on detach removes the reference that the day's PropertyChanged event holds
		// to this label.
		if (Parent is null)
		{
			// When the parent is removed unbind the handlers
			if (BindingContextInternal is CalendarDay calendarDay)
			{
				calendarDay.PropertyChanged -= OnCalendarDayPropertyChanged;
				// Setting null also runs the two-argument handler, which unsubscribes again
				// harmlessly. It leaves the field null, which is the condition the reattach branch
				// below checks.
				BindingContextInternal = null;
			}
		}
		else if (BindingContextInternal is null && BindingContext is CalendarDay attachedDay)
		{
			// Reattached with the same day: follow it again and refresh from its current flags.
			BindingContextInternal = attachedDay;
			UpdateBackgroundColor(attachedDay);
			UpdateCornerRadius(attachedDay);
			UpdateTextColor(attachedDay);
		}

		base.OnParentChanged();
	}
}
