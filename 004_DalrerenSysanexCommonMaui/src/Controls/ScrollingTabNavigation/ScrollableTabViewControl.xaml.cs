/*
 * Keeps a Syncfusion tab view's items in step with a bindable observable collection of TabItem
 * objects. The constructor and each replacement of the collection subscribe to its change events
 * and rebuild every tab. Later changes either append new tabs or rebuild them all. TabView.Items
 * is the shared state that every path writes to.
 */
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Dalreren.Sysanex.Common.Maui.Helpers;
using Dalreren.Sysanex.Common.Maui.Views.Controls.FloatingActionButtons;

namespace Dalreren.Sysanex.Common.Maui.Controls.ScrollingTabNavigation;

public partial class ScrollableTabViewControl
{
    /// <summary>
    /// The default value creator gives each control its own empty collection rather than one
    /// instance shared by all controls.
    /// </summary>
    public static readonly BindableProperty TabItemsProperty =
        BindableProperty.Create(
            nameof(TabItems),
            typeof(ObservableCollection<TabItem>),
            typeof(ScrollableTabViewControl),
            null,
            BindingMode.OneWay,
            null,
            OnTabItemsChanged,
            null,
            null,
            _ => new ObservableCollection<TabItem>() // default value
        );
    
    /// <summary>
    /// Two-way binding lets a value set on the control flow back to the bound source.
    /// </summary>
    public static readonly BindableProperty IndexProperty = BindableProperty
        .Create(nameof(Index), typeof(int), typeof(ScrollableTabViewControl), null, BindingMode.TwoWay);
    
    public ObservableCollection<TabItem> TabItems
    {
        get => (ObservableCollection<TabItem>)GetValue(TabItemsProperty);
        set => SetValue(TabItemsProperty, value);
    }
    
    public int Index
    {
        get => (int)GetValue(IndexProperty);
        set => SetValue(IndexProperty, value);
    }

    public ScrollableTabViewControl()
    {
        // Runs first because TabView, which the build writes to, is created here.
        InitializeComponent();
        // Subscribes to the collection present at construction, so items added to it later appear
        // as tabs.
        SubscribeToCollection(TabItems);
        BuildTabItems();
    }

    private static void OnTabItemsChanged(BindableObject bindable, object oldValue, object newValue)
    {
        // A null new value returns early, leaving the old subscription and the current tabs as
        // they are.
        if (newValue is not ObservableCollection<TabItem> collection)
        {
            return;
        }
        
        var control = (ScrollableTabViewControl)bindable;
        control.SubscribeToCollection(collection, oldValue as ObservableCollection<TabItem>);
        control.BuildTabItems();
    }
    
    private void SubscribeToCollection(ObservableCollection<TabItem> newCollection, ObservableCollection<TabItem> oldCollection = null)
    {
        if (oldCollection != null)
        {
            oldCollection.CollectionChanged -= OnCollectionChanged;
        }

        if (newCollection != null)
        {
            // Removing first means the handler runs once per change even when the same collection
            // is subscribed twice.
            newCollection.CollectionChanged -= OnCollectionChanged;   // prevent double subscription
            newCollection.CollectionChanged += OnCollectionChanged;
        }
    }

    private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
        // Additions are appended at the end; other collection changes rebuild all tabs.
        switch (e.Action)
        {
            case NotifyCollectionChangedAction.Add:
                // NewItems may be null, so an empty list stands in and nothing is added.
                foreach (TabItem item in e.NewItems ?? new List<TabItem>())
                {
                    AddTab(item);
                }
                break;
            default:
                BuildTabItems();
                break;
        }
    }
    
    private void BuildTabItems()
    {
        if (TabItems == null)
        {
            return;
        }

        // Clears the tabs already shown and rebuilds from the whole collection, so a repeat call
        // never duplicates a tab.
        TabView.Items.Clear();
        for (var i = 0; i < TabItems.Count; i++)
        {
            AddTab(TabItems[i]);
        }
    }

    private void AddTab(TabItem item)
    {
        // Apply ellipsis if more than 20 characters
        var header = item.Header.Length > 20
            ? item.Header.Substring(0, 20) + "?"
            : item.Header;
        
        TabView.Items.Add(new Syncfusion.Maui.Toolkit.TabView.SfTabItem()
        {
            Header = header, 
            Content = item.Content ?? new ContentView() 
        });
    }
}
