/*
 * Bindable holder for an image source string plus optional size. Changing Source, whether in code
 * or through binding, raises SourceChanged so a renderer can reload the image.
 */
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using System;

namespace PelteMex.Models.Views.Controls;

public class CloudinaryImage : BindableObject
{
    /// <summary>
    /// The propertyChanged callback runs only when the stored value actually changes, so it
    /// forwards each real change to the SourceChanged event.
    /// </summary>
    public static readonly BindableProperty SourceProperty =
        BindableProperty.Create("Source", typeof(string), typeof(CloudinaryImage),
            propertyChanged: (b, o, n) => ((CloudinaryImage)b).OnSourceChanged());

    public string Source
    {
        get => (string)GetValue(SourceProperty);
        set => SetValue(SourceProperty, value);
    }

    public int? Height { get; set; }

    public int? Width { get; set; }

    /// <summary>
    /// Handlers are kept through a weak event manager, so subscribing to SourceChanged does not
    /// keep the subscriber alive.
    /// </summary>
    readonly WeakEventManager weakEventManager = new();

    void OnSourceChanged() =>
        weakEventManager.HandleEvent(this, EventArgs.Empty, nameof(SourceChanged));

    public event EventHandler SourceChanged
    {
        add => weakEventManager.AddEventHandler(value);
        remove => weakEventManager.RemoveEventHandler(value);
    }
}
