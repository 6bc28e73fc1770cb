/*
 * Base for coloured notes: it applies a shared control template, each subclass picks the
 * background colour and the icon, and the NoteContent views are copied into the template's
 * ItemContainer. Child content declared on a note lands in NoteContent. Any change to that list,
 * or a new list, rebuilds the container, and applying the template sets the colour and icon and
 * adds views created earlier.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace Dalreren.Sysanex.Common.Maui.Controls.Notes
{
    [ContentProperty(nameof(NoteContent))]
    public abstract class BionicNote : TemplatedView
    {
        #region Private variables

        /// <summary>
        /// One NoteStyles dictionary is built on first use and shared by all notes to supply the
        /// template.
        /// </summary>
        private static readonly Lazy<NoteStyles> _noteStyles = new(() => new NoteStyles());

        /// <summary>
        /// Template parts stay null until OnApplyTemplate finds them by name.
        /// </summary>
        private Border? _borderContainer;
        private Image? _noteIcon;
        private VerticalStackLayout? _itemContainer;

        #endregion Private variables

        #region NoteContent
        /// <summary>
        /// Bindable property for the note content
        /// </summary>
        public static readonly BindableProperty NoteContentProperty =
            BindableProperty.Create(
                nameof(NoteContent),
                typeof(IList<View>),
                typeof(BionicNote),
                propertyChanged: OnNoteContentPropertyChanged,
                defaultValueCreator: _ => new ObservableCollection<View>());

        /// <summary>
        /// Moves the change subscription from the old list to the new one, then rebuilds, so edits
        /// to a replaced list no longer reach this note.
        /// </summary>
        private static void OnNoteContentPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var note = (BionicNote)bindable;
            if (oldValue is INotifyCollectionChanged oldCollection)
            {
                oldCollection.CollectionChanged -= note.OnNoteContentChanged;
            }
            if (newValue is INotifyCollectionChanged newCollection)
            {
                newCollection.CollectionChanged += note.OnNoteContentChanged;
            }
            note.UpdateContentItems();
        }


        public IList<View> NoteContent
        {
            get => (IList<View>)GetValue(NoteContentProperty);
            set => SetValue(NoteContentProperty, value);
        }
        #endregion NoteContent

        /// <summary>
        /// The default list is created on first read without raising the property-changed callback,
        /// so it is subscribed here; otherwise content added to it would never show.
        /// </summary>
        protected BionicNote()
        {
            ControlTemplate = (ControlTemplate)_noteStyles.Value["BionicNoteTemplate"];
            // Watch for changes to the collection
            if (NoteContent is INotifyCollectionChanged collection)
            {
                collection.CollectionChanged += OnNoteContentChanged;
            }

        }

        private void OnNoteContentChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            UpdateContentItems();
        }

        protected override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            _borderContainer = GetTemplateChild("BorderContainer") as Border;
            _noteIcon = GetTemplateChild("NoteIcon") as Image;
            _itemContainer = GetTemplateChild("ItemContainer") as VerticalStackLayout;

            if (_borderContainer is not null)
            {
                _borderContainer.BackgroundColor = GetNoteBackground();
            }

            if (_noteIcon is not null)
            {
                _noteIcon.Source = GetIconSource();
            }
            // Views added before the template existed were skipped by UpdateContentItems, so they
            // are added now.
            UpdateContentItems();
        }

        protected abstract Color GetNoteBackground();


        protected abstract string GetIconSource();

        /// <summary>
        /// Clears the container and re-adds every view on each change, rather than applying the
        /// single edit.
        /// </summary>
        private void UpdateContentItems()
        {
            if (_itemContainer is null)
            {
                return;
            }
            _itemContainer.Clear();
            foreach (View item in NoteContent)
            {
                _itemContainer.Add(item);
            }
        }


    }
}
