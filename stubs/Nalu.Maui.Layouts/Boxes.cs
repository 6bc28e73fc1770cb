// Stand-in for Nalu.Maui.Layouts' boxes (package not served here): ViewBox shows one view and can
// give it its own binding context; TemplateBox builds its view from a template (or selector) for
// its ContentBindingContext; ToggleTemplate builds WhenTrue or WhenFalse after Value;
// ExpanderViewBox is a ViewBox for expandable content.
using Microsoft.Maui.Controls;

[assembly: XmlnsDefinition("http://schemas.nalu.com/dotnet/2022/maui", "Nalu")]

namespace Nalu;

public class ViewBox : ContentView
{
    public static readonly BindableProperty ContentBindingContextProperty = BindableProperty.Create(nameof(ContentBindingContext), typeof(object), typeof(ViewBox),
        propertyChanged: (b, _, _) => ((ViewBox)b).OnContentBindingContextChanged());

    /// <summary>When set, the content's binding context instead of the inherited one.</summary>
    public object? ContentBindingContext
    {
        get => GetValue(ContentBindingContextProperty);
        set => SetValue(ContentBindingContextProperty, value);
    }

    protected virtual void OnContentBindingContextChanged() => ApplyContentBindingContext();

    protected void ApplyContentBindingContext()
    {
        if (Content is not null && IsSet(ContentBindingContextProperty))
            Content.BindingContext = ContentBindingContext;
    }

    protected override void OnPropertyChanged(string? propertyName = null)
    {
        base.OnPropertyChanged(propertyName);
        if (propertyName == ContentProperty.PropertyName)
            ApplyContentBindingContext();
    }
}

/// <summary>
/// This stub adds no members or behavior to ViewBox, so its content always shows in full, whereas
/// the Nalu class can collapse its content and expand it again.
/// </summary>
public class ExpanderViewBox : ViewBox
{
}

public class TemplateBox : ViewBox
{
    public static readonly BindableProperty ContentTemplateProperty = BindableProperty.Create(nameof(ContentTemplate), typeof(DataTemplate), typeof(TemplateBox),
        propertyChanged: (b, _, _) => ((TemplateBox)b).Build());

    private DataTemplate? builtTemplate;

    public DataTemplate? ContentTemplate
    {
        get => (DataTemplate?)GetValue(ContentTemplateProperty);
        set => SetValue(ContentTemplateProperty, value);
    }

    protected override void OnContentBindingContextChanged() => Build();

    protected override void OnBindingContextChanged()
    {
        base.OnBindingContextChanged();
        if (!IsSet(ContentBindingContextProperty)) Build();
    }

    /// <summary>A selector picks the template for the current ContentBindingContext; the view is rebuilt only when the template changes.</summary>
    private void Build()
    {
        var item = IsSet(ContentBindingContextProperty) ? ContentBindingContext : BindingContext;
        var template = ContentTemplate is DataTemplateSelector selector ? (item is null ? null : selector.SelectTemplate(item, this)) : ContentTemplate;
        if (!ReferenceEquals(template, builtTemplate))
        {
            builtTemplate = template;
            Content = template?.CreateContent() as View;
        }
        ApplyContentBindingContext();
    }
}

public class ToggleTemplate : ContentView
{
    public static readonly BindableProperty ValueProperty = BindableProperty.Create(nameof(Value), typeof(bool), typeof(ToggleTemplate), false,
        propertyChanged: (b, _, _) => ((ToggleTemplate)b).Build());
    public static readonly BindableProperty WhenTrueProperty = BindableProperty.Create(nameof(WhenTrue), typeof(DataTemplate), typeof(ToggleTemplate),
        propertyChanged: (b, _, _) => ((ToggleTemplate)b).Build());
    public static readonly BindableProperty WhenFalseProperty = BindableProperty.Create(nameof(WhenFalse), typeof(DataTemplate), typeof(ToggleTemplate),
        propertyChanged: (b, _, _) => ((ToggleTemplate)b).Build());

    private DataTemplate? builtTemplate;

    public bool Value
    {
        get => (bool)GetValue(ValueProperty);
        set => SetValue(ValueProperty, value);
    }

    public DataTemplate? WhenTrue
    {
        get => (DataTemplate?)GetValue(WhenTrueProperty);
        set => SetValue(WhenTrueProperty, value);
    }

    public DataTemplate? WhenFalse
    {
        get => (DataTemplate?)GetValue(WhenFalseProperty);
        set => SetValue(WhenFalseProperty, value);
    }

    protected override void OnBindingContextChanged()
    {
        base.OnBindingContextChanged();
        Build();
    }

    private void Build()
    {
        var template = Value ? WhenTrue : WhenFalse;
        if (template is DataTemplateSelector selector)
            template = BindingContext is null ? null : selector.SelectTemplate(BindingContext, this);
        if (ReferenceEquals(template, builtTemplate))
            return;
        builtTemplate = template;
        Content = template?.CreateContent() as View;
    }
}
