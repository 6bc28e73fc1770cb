/*
 * Turns changes to a setting's numeric Value into write requests on an interaction context, and
 * reconciles Value with write-status and refresh events for the same variable id. A private
 * immutable SettingWriteState record holds the last confirmed value, the latest requested value
 * and a pending flag; each transition replaces the whole record. While a write is pending, new
 * edits are only recorded, and the newest one is sent once the pending write succeeds or fails.
 * Values coming from the context go through SetValueSilently so they do not come back as new
 * requests.
 */
using CommunityToolkit.Mvvm.ComponentModel;

namespace Dalreren.Sysanex.Common.Maui.Controls.PeripheralSettings;

/// <summary>
/// Shared value-backed state for setting controls that can be rendered in different layouts.
/// </summary>
public abstract partial class PeripheralSettingValueControlViewModel
  : PeripheralSettingControlViewModel
{
  /// <summary>
  /// This is true only inside SetValueSilently, so ValueChanged can tell values set in code from
  /// user edits.
  /// </summary>
  private bool isApplyingValue;
  private readonly IPeripheralSettingInteractionContext? context;
  private readonly string? variableId;
  private SettingWriteState writeState;
  /// <summary>
  /// This marks that an edit arrived while a write was pending; it is cleared on every success or
  /// failure.
  /// </summary>
  private bool hasQueuedEdit;

  [ObservableProperty]
  public partial double? Value { get; set; }

  protected PeripheralSettingValueControlViewModel(
    double? value,
    string? variableId = null,
    IPeripheralSettingInteractionContext? context = null)
  {
    // This runs ValueChanged before variableId and context are set, so the initial value never
    // publishes a write.
    Value = value;
    this.variableId = variableId;
    this.context = context;
    writeState = SettingWriteState.Create(value);

    // Without a variable id the events could not be matched to this setting, so the control stays
    // local.
    if (!string.IsNullOrWhiteSpace(variableId) && context is not null)
    {
      context.SettingWriteStatusChanged += OnSettingWriteStatusChanged;
      context.SettingValueRefreshed += OnSettingValueRefreshed;
    }
  }

  /// <summary>
  /// Publishes the new value as a write request unless a write is already pending.
  /// </summary>
  protected virtual void ValueChanged(double? value)
  {
    if (value is not double numericValue
      || string.IsNullOrWhiteSpace(variableId)
      || context is null)
    {
      return;
    }

    if (isApplyingValue)
    {
      return;
    }

    // The request is recorded before the pending check, so a queued edit always keeps the newest
    // value. For example, if the user picks 2 and then 3 while a write is pending, only 3 remains.
    writeState = writeState.WithLatestRequested(numericValue);

    if (writeState.IsWritePending)
    {
      // With a write of 2 pending, picking 3 queues it; when 2 is confirmed, HandleWriteSucceeded
      // publishes 3.
      hasQueuedEdit = true;
      return;
    }

    PublishWriteRequest(numericValue);
  }

  private void OnSettingWriteStatusChanged(
    object? sender,
    SettingWriteStatusChangedEventArgs args)
  {
    if (!string.Equals(variableId, args.VariableId, StringComparison.Ordinal))
    {
      return;
    }

    switch (args.Status)
    {
      case SettingWriteStatus.Started:
        // The flag is also set by PublishWriteRequest; setting it here covers writes started
        // elsewhere for this variable.
        writeState = writeState.MarkPending();
        break;
      case SettingWriteStatus.Succeeded:
        HandleWriteSucceeded(args.Value);
        break;
      case SettingWriteStatus.Failed:
        HandleWriteFailed(args.Value);
        break;
    }
  }

  private void OnSettingValueRefreshed(
    object? sender,
    SettingValueRefreshedEventArgs args)
  {
    if (!string.Equals(variableId, args.VariableId, StringComparison.Ordinal))
    {
      return;
    }

    // A refresh during a pending write only updates the confirmed value, so the user's edit on
    // screen is not overwritten.
    if (writeState.IsWritePending)
    {
      writeState = writeState.WithConfirmedValue(args.Value);
      return;
    }

    SetValueSilently(args.Value);
    writeState = writeState.ApplyServerValue(args.Value);
  }

  private void HandleWriteSucceeded(double confirmedValue)
  {
    writeState = writeState.OnSucceeded(confirmedValue);
    var queued = hasQueuedEdit;
    hasQueuedEdit = false;

    // A queued edit is sent only if it differs from the confirmed value; otherwise the confirmed
    // value is applied silently.
    if (queued && writeState.TryGetLatestRequestedToWrite(out double next))
    {
      PublishWriteRequest(next);
      return;
    }

    SetValueSilently(confirmedValue);
    writeState = writeState.ApplyServerValue(confirmedValue);
  }

  private void HandleWriteFailed(double failedValue)
  {
    writeState = writeState.OnFailed();
    var queued = hasQueuedEdit;
    hasQueuedEdit = false;

    // On failure a queued edit is retried only if it differs from the value that failed. For
    // example, with 1 confirmed and a write of 2 failing and nothing queued, Value silently
    // returns to 1.
    if (queued && writeState.IsLatestRequestedDifferentFrom(failedValue, out double next))
    {
      PublishWriteRequest(next);
      return;
    }

    // LastConfirmedValue may be null, and then Value becomes null.
    SetValueSilently(writeState.LastConfirmedValue);
    writeState = writeState.RollbackToLastConfirmed();
  }

  private void PublishWriteRequest(double value)
  {
    if (string.IsNullOrWhiteSpace(variableId) || context is null)
    {
      return;
    }

    // The write is marked pending before publishing, so edits made before the Started event
    // arrives are queued.
    writeState = writeState.MarkPending();
    context.PublishSettingChanged(new VariableSettingChange(variableId, value, DisplayValue));
  }

  private void SetValueSilently(double? value)
  {
    // The finally block resets the flag even if a property-changed handler throws, so later user
    // edits still publish.
    isApplyingValue = true;

    try
    {
      Value = value;
    }
    finally
    {
      isApplyingValue = false;
    }
  }

  /// <summary>
  /// This hook is generated for the observable Value property and passes each change to the
  /// overridable ValueChanged.
  /// </summary>
  partial void OnValueChanged(double? value) => ValueChanged(value);

  private sealed record SettingWriteState(
    double? LastConfirmedValue,
    double? LatestRequestedValue,
    bool IsWritePending)
  {
    private const double ValueComparisonTolerance = 0.000001d;

    public static SettingWriteState Create(double? value) => new(
      value,
      value,
      IsWritePending: false);

    public SettingWriteState WithLatestRequested(double value) => this with
    {
      LatestRequestedValue = value
    };

    public SettingWriteState MarkPending() => this with { IsWritePending = true };

    public SettingWriteState OnSucceeded(double confirmedValue) => this with
    {
      LastConfirmedValue = confirmedValue,
      IsWritePending = false
    };

    public SettingWriteState OnFailed() => this with { IsWritePending = false };

    public SettingWriteState WithConfirmedValue(double value) => this with
    {
      LastConfirmedValue = value
    };

    public SettingWriteState ApplyServerValue(double value) => this with
    {
      LastConfirmedValue = value,
      LatestRequestedValue = value,
      IsWritePending = false
    };

    public SettingWriteState RollbackToLastConfirmed() => this with
    {
      LatestRequestedValue = LastConfirmedValue,
      IsWritePending = false
    };

    /// <summary>
    /// Gives a value only when no write is pending and the latest request differs from the
    /// confirmed value, or nothing has been confirmed.
    /// </summary>
    public bool TryGetLatestRequestedToWrite(out double value)
    {
      if (!IsWritePending
        && LatestRequestedValue is double latest
        && (LastConfirmedValue is not double confirmed
          || !AreEqual(latest, confirmed)))
      {
        value = latest;
        return true;
      }

      value = 0d;
      return false;
    }

    public bool IsLatestRequestedDifferentFrom(
      double value,
      out double latestRequestedValue)
    {
      if (LatestRequestedValue is double latest && !AreEqual(latest, value))
      {
        latestRequestedValue = latest;
        return true;
      }

      latestRequestedValue = 0d;
      return false;
    }

    /// <summary>
    /// The tolerance of 0.000001 treats values that differ only by rounding as equal.
    /// </summary>
    private static bool AreEqual(double left, double right)
      => Math.Abs(left - right) <= ValueComparisonTolerance;
  }
}
