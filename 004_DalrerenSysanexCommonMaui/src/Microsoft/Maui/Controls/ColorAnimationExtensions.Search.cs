/*
 * Animates a SearchBar's text colour toward a target colour by running four channel animations in
 * parallel. It returns a task that completes with true when the animation finishes, with false
 * when building it throws an ArgumentException, or is cancelled through the token. Each channel
 * animation reads its start value from the current TextColor and writes back a copy with only that
 * channel changed.
 */
namespace Microsoft.Maui.Controls;

using CommunityToolkit.Maui.Core.Extensions;

[global::System.CodeDom.Compiler.GeneratedCode("CommunityToolkit.Maui.SourceGenerators.Generators.TextColorToGenerator", "14.0.1.0")]
[global::System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
static class ColorAnimationExtensions_SearchBar
{
	public static Task<bool> TextColorTo(this SearchBar element, Color color, uint rate = 16, uint length = 250, Easing? easing = null, CancellationToken token = default)
	{
		// Cancel animation task if requested
		token.ThrowIfCancellationRequested();

		ArgumentNullException.ThrowIfNull(element);
		ArgumentNullException.ThrowIfNull(color);

		if (element is not ITextStyle)
		{
			throw new ArgumentException($"Element must implement {nameof(ITextStyle)}", nameof(element));
		}

		// The channel animations read TextColor components as soon as they are created, so a null
		// colour is replaced first.
		if (element.TextColor is null)
		{
			element.TextColor = Colors.Transparent;
		}

		var animationCompletionSource = new TaskCompletionSource<bool>();
		try
		{
			var animation = new Animation();

			// Every sub-animation spans 0 to 1, so all channels move together; going from
			// (1,0,0,1) to (0,0,1,1) with linear easing, the halfway point is (0.5,0,0.5,1).
			animation.Add(0, 1, CreateRedAnimation(element, color.Red));
			animation.Add(0, 1, CreateGreenAnimation(element, color.Green));
			animation.Add(0, 1, CreateBlueAnimation(element, color.Blue));
			animation.Add(0, 1, CreateAlphaAnimation(element, color.Alpha));

			// Commit ticks every rate milliseconds over length milliseconds.
			animation.Commit(element, nameof(TextColorTo), rate, length, easing, (d, b) => animationCompletionSource.SetResult(true));
		}
		catch (ArgumentException exception)
		{
			global::System.Diagnostics.Trace.WriteLine($"{exception.GetType().Name} thrown in {typeof(ColorAnimationExtensions_SearchBar).FullName}: {exception.Message}");
			animationCompletionSource.SetResult(false);
		}

		// The token cancels only the returned wait, not the committed animation.
		return animationCompletionSource.Task.WaitAsync(token);
	}

	internal static Animation CreateRedAnimation(SearchBar element, float targetRed)
		=> new((v) => element.TextColor = element.TextColor.WithRed(v), element.TextColor.Red, targetRed);
	internal static Animation CreateGreenAnimation(SearchBar element, float targetGreen)
		=> new((v) => element.TextColor = element.TextColor.WithGreen(v), element.TextColor.Green, targetGreen);
	internal static Animation CreateBlueAnimation(SearchBar element, float targetBlue)
		=> new((v) => element.TextColor = element.TextColor.WithBlue(v), element.TextColor.Blue, targetBlue);
	internal static Animation CreateAlphaAnimation(SearchBar element, float targetAlpha)
		=> new((v) => element.TextColor = element.TextColor.WithAlpha((float)v), element.TextColor.Alpha, targetAlpha);
}
