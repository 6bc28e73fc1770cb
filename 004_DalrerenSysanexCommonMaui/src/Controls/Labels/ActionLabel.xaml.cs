/*
 * Renders a template string as a label in which each "{0}" becomes the ActionText, shown in its
 * own styled span that raises ActionInvoked when tapped. Setting either TemplatedText or
 * ActionText rebuilds the whole text through BuildText, which styles, in order, each segment that
 * SplitOnPlaceholder yields.
 */
using System.CodeDom.Compiler;
using System.Runtime.CompilerServices;
using CommunityToolkit.Maui.Markup;
using Dalreren.Sysanex.Common.Maui.Controls.Authentications;

namespace Dalreren.Sysanex.Common.Maui.Controls.Labels;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class ActionLabel : ContentView
{
   public static readonly BindableProperty TemplatedTextProperty = BindableProperty.Create(nameof(TemplatedText), typeof(string), typeof(MarkdownLinkControl), default(string?), BindingMode.TwoWay);

   public static readonly BindableProperty ActionTextProperty = BindableProperty.Create(nameof(ActionText), typeof(string), typeof(MarkdownLinkControl), default(string?), BindingMode.TwoWay);

   /// <summary>
   /// Matched as exact literal text with an ordinal search, not as a composite format item.
   /// </summary>
   private const string Placeholder = "{0}";

   public string TemplatedText
   {
      get => (string)GetValue(property: TemplatedTextProperty);
      set => SetValue(property: TemplatedTextProperty, value);
   }

   public string ActionText
   {
      get => (string)GetValue(property: ActionTextProperty);
      set => SetValue(property: ActionTextProperty, value);
   }

   public ActionLabel()
   {
      InitializeComponent();
   }

   protected override void OnPropertyChanged([CallerMemberName] string? propertyName = null)
   {
      base.OnPropertyChanged(propertyName: propertyName);

      // A change to either bound property triggers a full rebuild; other property changes leave
      // the text untouched.
      if (propertyName == TemplatedTextProperty.PropertyName)
      {
         BuildText();
         return;
      }

      if (propertyName == ActionTextProperty.PropertyName)
      {
         BuildText();
      }
   }

   private void BuildText()
   {
      var formatted = new FormattedString();

      // Only placeholder segments contain "{0}", so Replace changes nothing in plain ones. For
      // example, "Tap {0} now" with ActionText "here" yields the spans "Tap ", a tappable "here"
      // and " now".
      foreach (var segment in SplitOnPlaceholder(template: TemplatedText))
      {
         var span = new Span
                    {
                       Text  = segment.Text.Replace(oldValue: Placeholder, newValue: ActionText),
                       Style = segment.IsPlaceholder ? ActionStyle : MainStyle
                    };

         if (segment.IsPlaceholder)
         {
            // Every placeholder span gets its own tap handler, and all of them raise the same
            // event with empty arguments.
            span.TapGesture(onTapped: () => ActionInvoked?.Invoke(sender: this, e: EventArgs.Empty));
         }

         formatted.Spans.Add(item: span);
      }

      label.FormattedText = formatted;
   }

   #region Actions

   public event EventHandler? ActionInvoked;

   #endregion

   #region Methods

   /// <summary>
   /// Segments are yielded lazily. A null or empty template yields none, so BuildText assigns an
   /// empty FormattedString. "{0}{0}" yields two adjacent placeholder segments with no plain text
   /// between them.
   /// </summary>
   private static IEnumerable<TextSegment> SplitOnPlaceholder(string template)
   {
      if (string.IsNullOrEmpty(value: template))
      {
         yield break;
      }

      var index = 0;

      while (true)
      {
         var placeholderIndex = template.IndexOf(value: Placeholder, startIndex: index, comparisonType: StringComparison.Ordinal);

         // No more placeholders — emit whatever remains as plain text.
         if (placeholderIndex < 0)
         {
            if (index < template.Length)
            {
               var remaining = template[index..];
               yield return new TextSegment(Text: remaining, IsPlaceholder: false);
            }

            break;
         }

         // Plain text before the placeholder.
         if (placeholderIndex > index)
         {
            var plain = template[index..placeholderIndex];
            yield return new TextSegment(Text: plain, IsPlaceholder: false);
         }

         // The placeholder itself.
         yield return new TextSegment(Text: Placeholder, IsPlaceholder: true);
         // Stepping past the whole marker stops the same occurrence from matching again. The loop
         // ends once IndexOf returns -1.
         index = placeholderIndex + Placeholder.Length;
      }
   }

   private record TextSegment(string Text,
                              bool   IsPlaceholder);

   #endregion
}
