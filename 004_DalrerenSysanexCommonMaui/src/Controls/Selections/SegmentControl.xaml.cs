/*
 * Implements a segmented selection control. Setting ItemsSource or DisplayMemberPath rebuilds
 * DisplayItemsSource, a list of strings read by reflection from the named property of each item.
 * When a RadioButton reports being checked, its Value becomes SelectedItem, which binds two-way by
 * default.
 */
using System;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using System.Collections;
using System.Collections.ObjectModel;
using Microsoft.CSharp.RuntimeBinder;

namespace Dalreren.Sysanex.Common.Maui.Controls.Selections;

using System.Reflection;
using Controls;

public partial class SegmentControl : ContentView
{
    /// <summary>
    /// Any change to the items, including to null, rebuilds the display list.
    /// </summary>
    public static readonly BindableProperty ItemsSourceProperty =
        BindableProperty.Create(
            nameof(ItemsSource),
            typeof(IEnumerable),
            typeof(SegmentControl),
            propertyChanged: (bindable, _, _) => ((SegmentControl)bindable).BuildCollection());

    public IEnumerable ItemsSource
    {
        get => (IEnumerable)GetValue(ItemsSourceProperty);
        set => SetValue(ItemsSourceProperty, value);
    }
    
    /// <summary>
    /// TwoWay by default, so a selection made by checking a button flows back to the bound source.
    /// </summary>
    public static readonly BindableProperty SelectedItemProperty =
        BindableProperty.Create(nameof(SelectedItem), typeof(object), typeof(SegmentControl), default(object), BindingMode.TwoWay);

    public object? SelectedItem
    {
        get => GetValue(SelectedItemProperty);
        set => SetValue(SelectedItemProperty, value);
    }

    public static readonly BindableProperty DisplayMemberPathProperty =
        BindableProperty.Create(
            nameof(DisplayMemberPath),
            typeof(string),
            typeof(SegmentControl),
            propertyChanged: DisplayMemberPathChanged);

    private static void DisplayMemberPathChanged(BindableObject bindable, object oldValue, object newValue)
    {
        if (bindable is SegmentControl control)
        {
            control.BuildCollection();
        }
    }

    public string? DisplayMemberPath
    {
        get => (string?)GetValue(DisplayMemberPathProperty);
        set => SetValue(DisplayMemberPathProperty, value);
    }
    
    /// <summary>
    /// Clears and refills the same collection instance, so bindings to DisplayItemsSource see the
    /// change without the property being replaced.
    /// </summary>
    private void BuildCollection()
    {
        DisplayItemsSource.Clear();
        foreach (var value in GetDisplayMemberPathValues())
        {
            DisplayItemsSource.Add(value);
        }
    }

    private readonly ObservableCollection<string> _displayValues = [];

    public SegmentControl()
    {
        InitializeComponent();
    }

    public ObservableCollection<string> DisplayItemsSource => _displayValues;

    /// <summary>
    /// Unchecking events are ignored, so SelectedItem changes only when a button becomes checked.
    /// It takes the button's Value, not the displayed string.
    /// </summary>
    private void OnCheckedChanged(object? sender, CheckedChangedEventArgs e)
    {
        if (e.Value && sender is RadioButton rb)
        {
            SelectedItem = rb.Value;
        }
    }
    
    /// <summary>
    /// Lazy iterator that yields nothing when ItemsSource is null or DisplayMemberPath is empty.
    /// </summary>
    IEnumerable<string> GetDisplayMemberPathValues()
    {
        if (ItemsSource is { } itemsSource)
        {
            if (String.IsNullOrEmpty(DisplayMemberPath)) yield break;

            PropertyInfo? property = null;
            foreach (var item in itemsSource)
            {
                if (item is null)
                    continue;

                // Looked up on the first non-null item's runtime type and reused for later items.
                // While it is not found it stays null, and the lookup is retried on the next item.
                property ??= item.GetType().GetProperty(DisplayMemberPath!);
                // Values that are null or not strings are skipped, so three items with one null
                // Name yield two strings.
                if (property is not null && property.GetValue(item) is string value)
                {
                    yield return value;
                }
            }
        }
    }
}
