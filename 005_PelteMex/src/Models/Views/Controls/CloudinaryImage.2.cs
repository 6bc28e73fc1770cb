/*
 * Bindable holder of an image source string with optional height and width. Setting Source goes
 * through its bindable property, whose change callback raises SourceChanged via a weak event
 * manager.
 */
using System;
using Microsoft.Maui.Controls;

namespace PelteMex.Models.Views.Controls;
public class CloudinaryImage : BindableObject
{
    /// <summary>
    /// Handlers are stored weakly, so subscribing does not keep a subscriber alive through this
    /// object.
    /// </summary>
    private readonly WeakEventManager weakEventManager = new();

    public static readonly BindableProperty SourceProperty =
        BindableProperty.Create(
            propertyName: nameof(Source),
            returnType: typeof(string),
            declaringType: typeof(CloudinaryImage),
            defaultValue: default(string),
            propertyChanged: OnPropertyChanged);

    public event EventHandler SourceChanged
    {
        add { weakEventManager.AddEventHandler(value); }
        remove { weakEventManager.RemoveEventHandler(value); }
    }

    public string Source
    {
        get => (string)GetValue(SourceProperty);
        set => SetValue(SourceProperty, value);
    }

    /// <summary>
    /// Height and Width are plain properties, so changing either raises no SourceChanged event.
    /// </summary>
    public int? Height { get; set; }

    public int? Width { get; set; }

    /// <summary>
    /// BindableProperty.Create needs a static callback, so this casts the bindable back to the
    /// instance and forwards to it.
    /// </summary>
    private static void OnPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        => ((CloudinaryImage)bindable).OnSourceChanged();

    private void OnSourceChanged() => weakEventManager.HandleEvent(this, EventArgs.Empty, nameof(SourceChanged));
}
