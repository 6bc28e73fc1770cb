/*
 * Fades a TimePicker's text colour toward a given colour by running red, green, blue and alpha
 * animations side by side. The returned task yields true once the committed animation's finished
 * callback runs, and false if an ArgumentException arises while building or committing it; the
 * token cancels it. Each channel callback replaces TextColor with a copy that differs only in that
 * one channel.
 */
namespace Microsoft.Maui.Controls;

using CommunityToolkit.Maui.Core.Extensions;

[global::System.CodeDom.Compiler.GeneratedCode("CommunityToolkit.Maui.SourceGenerators.Generators.TextColorToGenerator", "14.0.1.0")]
[global::System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
static class ColorAnimationExtensions_TimePicker
{
	public static Task<bool> TextColorTo(this TimePicker element, Color color, uint rate = 16, uint length = 250, Easing? easing = null, CancellationToken token = default)
	{
		// Cancel animation task if requested
		token.ThrowIfCancellationRequested();

		ArgumentNullException.ThrowIfNull(element);
		ArgumentNullException.ThrowIfNull(color);

		if (element is not ITextStyle)
		{
			throw new ArgumentException($"Element must implement {nameof(ITextStyle)}", nameof(element));
		}

		// The channel factories read TextColor's components when they are called, so a null colour
		// would break them; Transparent is set first.
		if (element.TextColor is null)
		{
			element.TextColor = Colors.Transparent;
		}

		var animationCompletionSource = new TaskCompletionSource<bool>();
		try
		{
			var animation = new Animation();

			// All four share the full 0–1 span; going linearly from (0,0,0,1) to (1,1,1,0), the
			// quarter point is (0.25,0.25,0.25,0.75).
			animation.Add(0, 1, CreateRedAnimation(element, color.Red));
			animation.Add(0, 1, CreateGreenAnimation(element, color.Green));
			animation.Add(0, 1, CreateBlueAnimation(element, color.Blue));
			animation.Add(0, 1, CreateAlphaAnimation(element, color.Alpha));

			animation.Commit(element, nameof(TextColorTo), rate, length, easing, (d, b) => animationCompletionSource.SetResult(true));
		}
		catch (ArgumentException exception)
		{
			global::System.Diagnostics.Trace.WriteLine($"{exception.GetType().Name} thrown in {typeof(ColorAnimationExtensions_TimePicker).FullName}: {exception.Message}");
			// The failure is logged through Trace and surfaced as false instead of being rethrown.
			animationCompletionSource.SetResult(false);
		}

		return animationCompletionSource.Task.WaitAsync(token);
	}

	internal static Animation CreateRedAnimation(TimePicker element, float targetRed)
		=> new((v) => element.TextColor = element.TextColor.WithRed(v), element.TextColor.Red, targetRed);
	internal static Animation CreateGreenAnimation(TimePicker element, float targetGreen)
		=> new((v) => element.TextColor = element.TextColor.WithGreen(v), element.TextColor.Green, targetGreen);
	internal static Animation CreateBlueAnimation(TimePicker element, float targetBlue)
		=> new((v) => element.TextColor = element.TextColor.WithBlue(v), element.TextColor.Blue, targetBlue);
	/// <summary>
	/// Animation callbacks supply a double, which is cast here for WithAlpha.
	/// </summary>
	internal static Animation CreateAlphaAnimation(TimePicker element, float targetAlpha)
		=> new((v) => element.TextColor = element.TextColor.WithAlpha((float)v), element.TextColor.Alpha, targetAlpha);
}
