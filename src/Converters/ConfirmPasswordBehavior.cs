/*
 * A Xamarin.Forms behavior for entries. Attaching it subscribes to the entry's TextChanged, and
 * detaching unsubscribes, so each edit recolours the border by comparing the new text with the
 * bound CompareToEntry's text.
 */
using Xamarin.Forms;

namespace Connect.Driver.Converters
{
    // Marks the confirmation entry red while its text differs from CompareToEntry's.
    public class ConfirmPasswordBehavior : Behavior<Entry>
    {
        public static readonly BindableProperty CompareToEntryProperty = BindableProperty.Create("CompareToEntry", typeof(Entry), typeof(ConfirmPasswordBehavior));

        public Entry CompareToEntry
        {
            get { return (Entry)GetValue(CompareToEntryProperty); }
            set { SetValue(CompareToEntryProperty, value); }
        }

        protected override void OnAttachedTo(Entry bindable)
        {
            bindable.TextChanged += HandleTextChanged;
            base.OnAttachedTo(bindable);
        }

        protected override void OnDetachingFrom(Entry bindable)
        {
            bindable.TextChanged -= HandleTextChanged;
            base.OnDetachingFrom(bindable);
        }

        void HandleTextChanged(object sender, TextChangedEventArgs e)
        {
            // The cast requires the behavior to sit on a CustomEntry, since plain Entry has no
            // BorderColor. CompareToEntry must be set before typing starts, because its Text is
            // read on every change. Only this entry's own edits recolour it.
            var entry = (CustomControls.CustomEntry)sender;
            entry.BorderColor = e.NewTextValue == CompareToEntry.Text ? Color.Default : Color.Red;
        }
    }
}
