/*
 * Image block for Markdown: a Border with no stroke that clips its Image child to a rounded
 * rectangle. Its bindable Source is forwarded to that image, which is drawn aspect-fit across the
 * available width.
 */
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Graphics;

namespace Dalreren.Sysanex.Common.Maui.Controls.Markdown;

public class MarkdownImage : Border
{
    public static readonly BindableProperty SourceProperty =
        BindableProperty.Create(
            propertyName: nameof(Source),
            returnType: typeof(ImageSource),
            declaringType: typeof(MarkdownImage),
            defaultValue: default(ImageSource),
            propertyChanged: OnSourceChanged);

    public ImageSource? Source
    {
        get => (ImageSource?)GetValue(SourceProperty);
        set => SetValue(SourceProperty, value);
    }

    private readonly Image _image;

    public MarkdownImage()
    {
        StrokeThickness = 0;
        VerticalOptions = LayoutOptions.Start;
        HorizontalOptions = LayoutOptions.Fill;
        // The app-level "CornerRadiusLgShape" resource is used only when it exists and is a
        // RoundRectangle. That resource instance itself is assigned, so every image using it
        // shares one shape object. Otherwise a default RoundRectangle is created.
        if (Application.Current?.Resources.TryGetValue("CornerRadiusLgShape", out object? shapeObj) == true &&
            shapeObj is RoundRectangle roundRectangle)
        {
            StrokeShape = roundRectangle;
        }
        else
        {
            StrokeShape = new RoundRectangle();
        }

        _image = new()
        {
            Aspect = Aspect.AspectFit,
            HorizontalOptions = LayoutOptions.Fill,
        };
        Content = _image;
    }

    private static void OnSourceChanged(BindableObject bindable, object oldValue, object newValue)
    {
        if (bindable is MarkdownImage imageContent)
        {
            imageContent._image.Source = newValue as ImageSource;
        }
    }
}
