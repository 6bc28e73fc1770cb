using System.ComponentModel;
using System.Windows.Input;
using Syncfusion.Maui.Toolkit.BottomSheet;

namespace Dalreren.Sysanex.Common.Maui.Controls.DatePicker
{
    /// <summary>
    /// Provides a base class for date and time picker controls in Sysanex applications, including support for
    /// command binding and model integration.
    /// </summary>
    public abstract class BionicDatePickerBase : SfBottomSheet
    {
        /// <summary>
        /// Identifies the ApplyCommand bindable property.
        /// </summary>
        public static readonly BindableProperty ApplyCommandProperty =
            BindableProperty.Create(
                nameof(ApplyCommand),
                typeof(ICommand),
                typeof(BionicDatePickerBase));

        /// <summary>
        /// Identifies the Model bindable property used to bind the picker’s logic and state.
        /// </summary>
        public static readonly BindableProperty ModelProperty =
            BindableProperty.Create(
                nameof(Model),
                typeof(BionicDatePickerModel),
                typeof(BionicDatePickerBase),
                propertyChanged: OnModelChanged);

        /// <summary>
        /// Gets or sets the command that is executed when the apply action is invoked.
        /// </summary>
        public ICommand? ApplyCommand
        {
            get => (ICommand?)GetValue(ApplyCommandProperty);
            set => SetValue(ApplyCommandProperty, value);
        }

        /// <summary>
        /// Gets or sets the data model instance that is associated with this object.
        /// </summary>
        public BionicDatePickerModel? Model
        {
            get => (BionicDatePickerModel?)GetValue(ModelProperty);
            set => SetValue(ModelProperty, value);
        }

        /// <summary>
        /// Handles property changes on the bindable object and updates the model's PropertyChanged event subscription
        /// accordingly.
        /// </summary>
        /// <param name="bindable">The bindable object whose property value has changed.</param>
        /// <param name="oldValue">The previous value of the property. Expected to be an instance of <see cref="BionicDatePickerModel"/> or
        /// null.</param>
        /// <param name="newValue">The new value of the property. Expected to be an instance of <see cref="BionicDatePickerModel"/> or null.</param>
        private static void OnModelChanged(BindableObject bindable, object? oldValue, object? newValue)
        {
            // The static callback can receive any bindable object, so anything that isn't a picker
            // is ignored.
            if (bindable is not BionicDatePickerBase picker) return;

            // Detaching the replaced model stops it from driving this picker's IsOpen. It also
            // stops that model's event from keeping this picker referenced.
            if (oldValue is BionicDatePickerModel oldModel)
                oldModel.PropertyChanged -= picker.OnModelPropertyChanged;

            if (newValue is BionicDatePickerModel newModel)
                newModel.PropertyChanged += picker.OnModelPropertyChanged;
        }

        /// <summary>
        /// Handles the PropertyChanged event of the model and updates the IsOpen property to match the model's value.
        /// </summary>
        /// <param name="sender">The source of the event, typically the model instance whose property has changed.</param>
        /// <param name="e">The event data containing the name of the property that changed.</param>
        private void OnModelPropertyChanged(object? sender, PropertyChangedEventArgs e)
        {
            // Only IsOpen flows from the model to the sheet. The handler is attached only to the
            // current Model, so Model is non-null whenever this runs.
            if (e.PropertyName == nameof(BionicDatePickerModel.IsOpen))
                IsOpen = Model!.IsOpen;
        }

        /// <summary>
        /// Handles changes to the specified property and performs additional actions when the IsOpen property changes.
        /// </summary>
        /// <remarks>When the IsOpen property changes, this method either triggers the picker opening
        /// logic if IsOpen is set to true, or ensures the associated model is closed if IsOpen is set to
        /// false. </remarks>
        /// <param name="propertyName">The name of the property that has changed. This value is used to determine which property-specific logic to
        /// execute.</param>
        protected override void OnPropertyChanged(string? propertyName = null)
        {
            // Call base first so the bindable IsOpen change is fully processed before reacting to
            // it.
            base.OnPropertyChanged(propertyName);
            // IsOpen is kept in sync both ways. Closing the sheet sets Model.IsOpen to false, and
            // the model raises a change that writes false back here. Both setters ignore an
            // unchanged value, so the round trip stops after one pass.
            if (propertyName == nameof(IsOpen) && IsOpen)
                OnPickerOpened();
            else if (propertyName == nameof(IsOpen) && IsOpen == false)
            {
                // If IsOpen is set to false, ensure the model reflects that the picker is no longer open.
                if (Model != null)
                    Model.IsOpen = false;
            }
        }

        /// <summary>
        /// Raised when the picker is opened, allowing derived types to initialize UI state and load data.
        /// </summary>
        protected abstract void OnPickerOpened();

        /// <summary>
        /// Invoked when the draft values are applied to the committed values.
        /// Must ONLY copy data to the Model.
        /// </summary>
        protected abstract void ApplySelection();

        /// <summary>
        /// Called when the draft values must be discarded and reset to the last committed state.
        /// </summary>
        protected abstract void ResetState();

        /// <summary>
        /// Handles the click event for the close button and performs actions to reset and close the associated view.
        /// </summary>
        /// <param name="sender">The source of the event, typically the button that was clicked.</param>
        /// <param name="e">The event data associated with the click event.</param>
        protected void OnCloseClicked(object? sender, EventArgs e)
        {
            // Draft edits are discarded and nothing reaches Applied or the onApplied callback.
            ResetState();
            // Setting IsOpen to false also pushes false into Model.IsOpen through
            // OnPropertyChanged.
            IsOpen = false;
            Close();
        }

        /// <summary>
        /// Handles the click event for the apply button, applies the current selection, and closes the associated UI
        /// element.
        /// </summary>
        /// <remarks>This method performs several actions in sequence: it applies the current selection
        /// using the method defined in the derived class, updates the associated model if present, executes the apply
        /// command if defined, resets the UI state, and finally closes the UI element by setting IsOpen to false and
        /// invoking Close(). This ensures that all relevant state and logic are properly updated before the UI
        /// element is closed.</remarks>
        /// <param name="sender">The source of the event, typically the button that was clicked.</param>
        /// <param name="e">The event data associated with the click event.</param>
        protected void OnApplyClicked(object? sender, EventArgs e)
        {
            // Order matters. The derived class first writes its UI values into Model.Draft.
            // ApplyFromPicker then copies Draft to Applied, so onApplied and ApplyCommand both see
            // the new committed values.
            ApplySelection();

            if (Model != null)
                Model.ApplyFromPicker();

            // Runs after the model callback, with a null parameter, and without checking
            // CanExecute.
            ApplyCommand?.Execute(null);
            // Reset only after Applied is updated, so the draft is restored to the state just
            // committed.
            ResetState();
            IsOpen = false;
            Close();
        }

        /// <summary>
        /// Handles changes to the bottom sheet state and closes the sheet if it enters the collapsed state.
        /// </summary>
        /// <remarks>This method ensures that the bottom sheet is properly closed when it transitions to
        /// the collapsed state, updating the IsOpen property accordingly.</remarks>
        /// <param name="sender">The source of the event, typically the control that raised the state change.</param>
        /// <param name="e">The event data containing information about the new state of the bottom sheet.</param>
        protected void BottomSheet_StateChanged(object sender, StateChangedEventArgs e)
        {
            // A collapse closes the sheet without ResetState, ApplySelection or the apply
            // callback. Leftover draft values are overwritten by the model's Open command, which
            // copies Applied into Draft.
            if (e.NewState == BottomSheetState.Collapsed)
            {
                IsOpen = false;
                Close();
            }
        }
    }
}
