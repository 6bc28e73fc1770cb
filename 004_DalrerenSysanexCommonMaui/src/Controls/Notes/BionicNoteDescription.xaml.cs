using System;
using Microsoft.Maui.Controls;
using Dalreren.Sysanex.Common.Maui.Resources.Styles;

namespace Dalreren.Sysanex.Common.Maui.Controls.Notes
{
    /// <summary>
    /// Represents a label that displays description text within a BionicNote, with support for different note sizes
    /// and typography styles.
    /// </summary>
    /// <remarks>The <c>BionicNoteDescription</c> class extends the MAUI <see cref="Label"/> to provide
    /// additional functionality for managing note sizes. It allows developers to specify whether the note should use a
    /// large or small text style via the <see cref="Size"/> property. The <c>BionicNoteDescription</c> is particularly
    /// useful for displaying descriptions or detailed information in note contexts.</remarks>
    public partial class BionicNoteDescription : Label
    {
        #region Typography
        /// <summary>
        /// A separate Typography instance, created on the first size change and shared by all
        /// descriptions, used only to look styles up by key.
        /// </summary>
        private static readonly Lazy<Typography> _typography = new(() => new Typography());

        #endregion Typography

        #region Size property
        /// <summary>
        /// The backing BindableProperty for the Size property.
        /// </summary>
        public static readonly BindableProperty SizeProperty =
            BindableProperty.Create(
                nameof(Size),
                typeof(BionicNoteSize),
                typeof(BionicNoteDescription),
                BionicNoteSize.Small,
                propertyChanged: OnSizeChanged);




        /// <summary>
        /// Gets or sets whether the note should use the large or small text style.
        /// </summary>
        public BionicNoteSize Size
        {
            get => (BionicNoteSize)GetValue(SizeProperty);
            set => SetValue(SizeProperty, value);
        }

        /// <summary>
        /// Updates the <see cref="Style"/> of the <see cref="BionicNoteDescription"/> to match the newly selected size.
        /// </summary>
        /// <param name="bindable">The bindable object (should be the <see cref="BionicNoteDescription"/>).</param>
        /// <param name="oldValue">The previous Size value (<see cref="BionicNoteSize.Large"/> or <see cref="BionicNoteSize.Small"/>).</param>
        /// <param name="newValue">The new Size value (<see cref="BionicNoteSize.Large"/> or <see cref="BionicNoteSize.Small"/>).</param>
        private static void OnSizeChanged(BindableObject bindable, object? oldValue, object? newValue)
        {
            if (bindable is BionicNoteDescription noteTitle)
            {
                // Large maps to Body2Label; every other value, including Small, maps to
                // CaptionLabel. The XAML implicit style is already CaptionLabel, so a description
                // left at the default Small matches even though this callback does not run for the
                // default value.
                string styleString = (BionicNoteSize)newValue == BionicNoteSize.Large ? "Body2Label" : "CaptionLabel";
                // An explicit Style replaces the implicit style from Label.Resources; a missing
                // key makes the indexer throw.
                noteTitle.Style = (Style)_typography.Value[styleString];
            }
        }

        #endregion Size property

        /// <summary>
        /// Initializes a new instance of the <see cref="BionicNoteDescription"/> class.
        /// </summary>
        public BionicNoteDescription()
        {
            InitializeComponent();
        }

    }

}
