using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;

namespace Dalreren.Sysanex.Common.Maui.Controls.DatePicker
{
    /// <summary>
    /// Represents a view model for date picker controls that manages both draft and applied date selections, and
    /// provides commands for opening and clearing the picker.
    /// </summary>
    /// <remarks>Use this class to coordinate editing of date selections in a UI, allowing users to select
    /// new dates in a draft state and apply or clear them as needed. The model supports callbacks for apply and clear
    /// actions, enabling custom logic to be executed when the user interacts with the picker. All members are suitable
    /// for use in data-binding scenarios.</remarks>
    public sealed partial class BionicDatePickerModel : ObservableObject
    {
        /// <summary>
        /// Represents the working set of date selections for a date picker operation.
        /// </summary>
        /// <remarks>Use this object to modify selections before they are committed to the
        /// Applied property. Changes to Draft do not affect the application state until explicitly
        /// applied.</remarks>
        public DatePickerSelection Draft { get; } = new();

        /// <summary>
        /// Gets the currently applied date selection.
        /// </summary>
        public DatePickerSelection Applied { get; } = new();

        /// <summary>
        /// Both callbacks receive this model, so callers read Applied from it rather than capturing
        /// it themselves.
        /// </summary>
        private readonly Action<BionicDatePickerModel> onApplied;
        private readonly Action<BionicDatePickerModel> onCleared;

        /// <summary>
        /// Initializes a new instance of the <see cref="BionicDatePickerModel"/> class with the specified callback
        /// actions for apply and clear events.
        /// </summary>
        /// <param name="onApplied">An action to be invoked when the apply operation occurs, providing the current <see cref="BionicDatePickerModel"/>
        /// instance as an argument. Cannot be null.</param>
        /// <param name="onCleared">An action to be invoked when the clear operation occurs, providing the current <see cref="BionicDatePickerModel"/>
        /// instance as an argument. Cannot be null.</param>
        public BionicDatePickerModel(
            Action<BionicDatePickerModel> onApplied,
            Action<BionicDatePickerModel> onCleared)
        {
            // Validated once here so that Clear and ApplyFromPicker can invoke the callbacks
            // without null checks.
            ArgumentNullException.ThrowIfNull(onApplied);
            ArgumentNullException.ThrowIfNull(onCleared);

            this.onApplied = onApplied;
            this.onCleared = onCleared;
        }

        /// <summary>
        /// Gets or sets a value indicating whether the picker is currently open.
        /// </summary>
        [ObservableProperty]
        public partial bool IsOpen { get; set; }

        /// <summary>
        /// Executes the operation to open and prepare the interface for editing by initializing the draft state and
        /// setting the interface to an open state.
        /// </summary>
        /// <remarks>Invoke this method to transition the interface from a closed or inactive state into
        /// an editable state, ensuring that the draft is initialized with the most recently applied values. This method
        /// is typically used before allowing user input or displaying the interface for editing in MVVM
        /// scenarios.</remarks>
        [RelayCommand]
        private void Open()
        {
            // Reseeding Draft from Applied on every open drops edits left from a session that was
            // closed without applying.
            Draft.CopyFrom(Applied);
            // A picker bound to this model mirrors the change into its own IsOpen, which opens the
            // sheet and calls OnPickerOpened.
            IsOpen = true;
        }

        /// <summary>
        /// Resets the applied values and invokes the clear action associated with this model.
        /// </summary>
        /// <remarks>Use this method to discard any changes made to the model and restore it to a clean
        /// state. This operation is typically used to initialize or reset the model for reuse.</remarks>
        [RelayCommand]
        private void Clear()
        {
            // Only Applied is reset; Draft and IsOpen stay unchanged. onCleared is called even
            // when Applied was already empty.
            Applied.Reset();
            onCleared(this);
        }

        /// <summary>
        /// Applies the current values from the Draft property to the Applied property and invokes the registered apply
        /// callback.
        /// </summary>
        /// <remarks>This method ensures that changes made in the draft context are committed and that
        /// any external logic subscribed to the apply event is executed. Typically called when finalizing user input or
        /// confirming changes in a user interface.</remarks>
        internal void ApplyFromPicker()
        {
            // Applied is overwritten before the callback runs, so onApplied always sees the
            // committed values.
            Applied.CopyFrom(Draft);
            onApplied(this);
        }
    }
}
