// Stand-in for Syncfusion.Maui.Toolkit's SfCalendar (package not served here): a month view with a
// header ("MMMM yyyy" and month arrows), a weekday row and six weeks of days. Tapping a day selects
// it (Single) or starts/ends a range (Range), then raises Tapped. The text styles and brushes style
// the header, leading/trailing, today, selected and in-range days.
using System.Globalization;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Graphics;

namespace Syncfusion.Maui.Toolkit.Calendar;

/// <summary>
/// Only Month exists in this stub, and the header title here is a plain label. Syncfusion's
/// calendar also has Year, Decade and Century views, which tapping its header opens.
/// </summary>
public enum CalendarView { Month }
/// <summary>
/// Syncfusion also has Multiple and MultiRange selection modes, which this stub lacks.
/// </summary>
public enum CalendarSelectionMode { Single, Range }
/// <summary>Kept for the caller: either end of a range may be tapped first.</summary>
public enum CalendarRangeSelectionDirection { None }

public class CalendarDateRange(DateTime? startDate, DateTime? endDate)
{
    public DateTime? StartDate { get; } = startDate;
    public DateTime? EndDate { get; } = endDate;
}

/// <summary>
/// This stub carries only the date. Syncfusion's tapped arguments also say which part of the
/// calendar was tapped.
/// </summary>
public class CalendarTappedEventArgs(DateTime date) : EventArgs
{
    public DateTime Date { get; } = date;
}

public class CalendarTextStyle
{
    public Color? TextColor { get; set; }
    public string? FontFamily { get; set; }
    public double FontSize { get; set; }
}

/// <summary>Kept for the caller; only the month view is shown.</summary>
public class CalendarYearView
{
    public CalendarTextStyle? TextStyle { get; set; }
    public CalendarTextStyle? SelectionTextStyle { get; set; }
}

public class CalendarHeaderView
{
    public double Height { get; set; } = 44;
    public string TextFormat { get; set; } = "MMMM yyyy";
    public CalendarTextStyle? TextStyle { get; set; }
}

public class CalendarMonthHeaderView
{
    public string TextFormat { get; set; } = "ddd";
}

public class CalendarMonthView
{
    public CalendarTextStyle? TextStyle { get; set; }
    public CalendarTextStyle? TrailingLeadingDatesTextStyle { get; set; }
    public CalendarTextStyle? TodayTextStyle { get; set; }
    public CalendarTextStyle? SelectionTextStyle { get; set; }
    public CalendarTextStyle? RangeTextStyle { get; set; }
    /// <summary>Kept for the caller; no date is disabled.</summary>
    public CalendarTextStyle? DisabledDatesTextStyle { get; set; }
    public CalendarMonthHeaderView? HeaderView { get; set; }
}

public class SfCalendar : ContentView
{
    private static BindableProperty Create<T>(string name, T defaultValue = default!, BindingMode mode = BindingMode.OneWay) =>
        BindableProperty.Create(name, typeof(T), typeof(SfCalendar), defaultValue, mode, propertyChanged: (b, _, _) => ((SfCalendar)b).Render());

    public static readonly BindableProperty ViewProperty = Create(nameof(View), CalendarView.Month);
    public static readonly BindableProperty SelectionModeProperty = Create(nameof(SelectionMode), CalendarSelectionMode.Single);
    public static readonly BindableProperty RangeSelectionDirectionProperty = Create(nameof(RangeSelectionDirection), CalendarRangeSelectionDirection.None);
    public static readonly BindableProperty SelectedDateProperty = BindableProperty.Create(nameof(SelectedDate), typeof(DateTime?), typeof(SfCalendar), null, BindingMode.TwoWay,
        propertyChanged: (b, _, n) => ((SfCalendar)b).Show(n as DateTime?));
    public static readonly BindableProperty SelectedDateRangeProperty = BindableProperty.Create(nameof(SelectedDateRange), typeof(CalendarDateRange), typeof(SfCalendar), null, BindingMode.TwoWay,
        propertyChanged: (b, _, n) => ((SfCalendar)b).Show((n as CalendarDateRange)?.StartDate));
    public static readonly BindableProperty CornerRadiusProperty = Create<CornerRadius>(nameof(CornerRadius));
    public static readonly BindableProperty TodayHighlightBrushProperty = Create<Brush?>(nameof(TodayHighlightBrush));
    public static readonly BindableProperty SelectionBackgroundProperty = Create<Brush?>(nameof(SelectionBackground), new SolidColorBrush(Colors.SteelBlue));
    public static readonly BindableProperty StartRangeSelectionBackgroundProperty = Create<Brush?>(nameof(StartRangeSelectionBackground));
    public static readonly BindableProperty EndRangeSelectionBackgroundProperty = Create<Brush?>(nameof(EndRangeSelectionBackground));
    public static readonly BindableProperty MonthViewHeaderTemplateProperty = Create<DataTemplate?>(nameof(MonthViewHeaderTemplate));
    public static readonly BindableProperty YearViewProperty = Create<CalendarYearView?>(nameof(YearView));
    public static readonly BindableProperty HeaderViewProperty = Create<CalendarHeaderView?>(nameof(HeaderView));
    public static readonly BindableProperty MonthViewProperty = Create<CalendarMonthView?>(nameof(MonthView));

    private DateTime displayMonth = new(DateTime.Today.Year, DateTime.Today.Month, 1);

    public SfCalendar() => Render();

    public event EventHandler<CalendarTappedEventArgs>? Tapped;

    public CalendarView View { get => (CalendarView)GetValue(ViewProperty); set => SetValue(ViewProperty, value); }
    public CalendarSelectionMode SelectionMode { get => (CalendarSelectionMode)GetValue(SelectionModeProperty); set => SetValue(SelectionModeProperty, value); }
    public CalendarRangeSelectionDirection RangeSelectionDirection { get => (CalendarRangeSelectionDirection)GetValue(RangeSelectionDirectionProperty); set => SetValue(RangeSelectionDirectionProperty, value); }
    public DateTime? SelectedDate { get => (DateTime?)GetValue(SelectedDateProperty); set => SetValue(SelectedDateProperty, value); }
    public CalendarDateRange? SelectedDateRange { get => (CalendarDateRange?)GetValue(SelectedDateRangeProperty); set => SetValue(SelectedDateRangeProperty, value); }
    public CornerRadius CornerRadius { get => (CornerRadius)GetValue(CornerRadiusProperty); set => SetValue(CornerRadiusProperty, value); }
    public Brush? TodayHighlightBrush { get => (Brush?)GetValue(TodayHighlightBrushProperty); set => SetValue(TodayHighlightBrushProperty, value); }
    public Brush? SelectionBackground { get => (Brush?)GetValue(SelectionBackgroundProperty); set => SetValue(SelectionBackgroundProperty, value); }
    public Brush? StartRangeSelectionBackground { get => (Brush?)GetValue(StartRangeSelectionBackgroundProperty); set => SetValue(StartRangeSelectionBackgroundProperty, value); }
    public Brush? EndRangeSelectionBackground { get => (Brush?)GetValue(EndRangeSelectionBackgroundProperty); set => SetValue(EndRangeSelectionBackgroundProperty, value); }
    /// <summary>Builds each weekday header; its binding context is a date of that weekday.</summary>
    public DataTemplate? MonthViewHeaderTemplate { get => (DataTemplate?)GetValue(MonthViewHeaderTemplateProperty); set => SetValue(MonthViewHeaderTemplateProperty, value); }
    public CalendarYearView? YearView { get => (CalendarYearView?)GetValue(YearViewProperty); set => SetValue(YearViewProperty, value); }
    public CalendarHeaderView? HeaderView { get => (CalendarHeaderView?)GetValue(HeaderViewProperty); set => SetValue(HeaderViewProperty, value); }
    public CalendarMonthView? MonthView { get => (CalendarMonthView?)GetValue(MonthViewProperty); set => SetValue(MonthViewProperty, value); }

    private void Show(DateTime? date)
    {
        if (date is { } d) displayMonth = new DateTime(d.Year, d.Month, 1);
        Render();
    }

    private void OnDayTapped(DateTime date)
    {
        if (SelectionMode == CalendarSelectionMode.Single)
            SelectedDate = date;
        else if (SelectedDateRange is not { StartDate: { } start, EndDate: null })
            SelectedDateRange = new CalendarDateRange(date, null);
        else
            SelectedDateRange = date < start.Date ? new CalendarDateRange(date, start) : new CalendarDateRange(start, date);
        Show(date);
        Tapped?.Invoke(this, new CalendarTappedEventArgs(date));
    }

    private static void Apply(Label label, CalendarTextStyle? style)
    {
        if (style is null) return;
        if (style.TextColor is not null) label.TextColor = style.TextColor;
        if (style.FontFamily is not null) label.FontFamily = style.FontFamily;
        if (style.FontSize > 0) label.FontSize = style.FontSize;
    }

    private void Render()
    {
        var stack = new VerticalStackLayout { Spacing = 4 };

        var header = new Grid { ColumnDefinitions = { new(GridLength.Auto), new(GridLength.Star), new(GridLength.Auto) }, HeightRequest = HeaderView?.Height ?? 44 };
        var title = new Label { Text = displayMonth.ToString(HeaderView?.TextFormat ?? "MMMM yyyy", CultureInfo.CurrentCulture), HorizontalTextAlignment = TextAlignment.Center, VerticalTextAlignment = TextAlignment.Center };
        Apply(title, HeaderView?.TextStyle);
        header.Add(new Button { Text = "‹", Command = new Command(() => Show(displayMonth.AddMonths(-1))) }, 0);
        header.Add(title, 1);
        header.Add(new Button { Text = "›", Command = new Command(() => Show(displayMonth.AddMonths(1))) }, 2);
        stack.Add(header);

        var days = new Grid(); // a weekday row and six weeks
        for (var c = 0; c < 7; c++)
        {
            days.ColumnDefinitions.Add(new ColumnDefinition(GridLength.Star));
            days.RowDefinitions.Add(new RowDefinition(GridLength.Auto));
        }
        // This stub takes the first day of the week from the current culture. Syncfusion reads it
        // from the month view's FirstDayOfWeek setting, which this stub's CalendarMonthView does
        // not have.
        var firstDayOfWeek = CultureInfo.CurrentCulture.DateTimeFormat.FirstDayOfWeek;
        var first = displayMonth.AddDays(-(((int)displayMonth.DayOfWeek - (int)firstDayOfWeek + 7) % 7));
        for (var c = 0; c < 7; c++)
        {
            var weekday = first.AddDays(c);
            var view = MonthViewHeaderTemplate?.CreateContent() as View
                ?? new Label { Text = weekday.ToString(MonthView?.HeaderView?.TextFormat ?? "ddd", CultureInfo.CurrentCulture), HorizontalTextAlignment = TextAlignment.Center };
            view.BindingContext = weekday;
            days.Add(view, c, 0);
        }

        var range = SelectedDateRange;
        for (var i = 0; i < 42; i++)
        {
            var date = first.AddDays(i);
            var label = new Label { Text = date.Day.ToString(CultureInfo.CurrentCulture), HorizontalTextAlignment = TextAlignment.Center, VerticalTextAlignment = TextAlignment.Center, Padding = 6 };
            var cell = new Border { Content = label, StrokeThickness = 0, StrokeShape = new RoundRectangle { CornerRadius = 999 } };
            var isStart = SelectionMode == CalendarSelectionMode.Range && range?.StartDate?.Date == date;
            var isEnd = SelectionMode == CalendarSelectionMode.Range && range?.EndDate?.Date == date;
            var inRange = SelectionMode == CalendarSelectionMode.Range && range is { StartDate: { } s, EndDate: { } e } && date > s.Date && date < e.Date;
            var selected = SelectionMode == CalendarSelectionMode.Single ? SelectedDate?.Date == date : isStart || isEnd;
            Apply(label, MonthView?.TextStyle);
            if (date.Month != displayMonth.Month) Apply(label, MonthView?.TrailingLeadingDatesTextStyle);
            if (date == DateTime.Today)
            {
                Apply(label, MonthView?.TodayTextStyle);
                cell.Stroke = TodayHighlightBrush;
                cell.StrokeThickness = TodayHighlightBrush is null ? 0 : 1;
            }
            if (inRange) Apply(label, MonthView?.RangeTextStyle);
            if (selected)
            {
                Apply(label, MonthView?.SelectionTextStyle);
                cell.Background = (isStart ? StartRangeSelectionBackground : isEnd ? EndRangeSelectionBackground : null) ?? SelectionBackground;
            }
            cell.GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(() => OnDayTapped(date)) });
            days.Add(cell, i % 7, i / 7 + 1);
        }
        stack.Add(days);

        Content = new Border { Content = stack, StrokeThickness = 0, StrokeShape = new RoundRectangle { CornerRadius = CornerRadius } };
    }
}
