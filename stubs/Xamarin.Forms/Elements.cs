// Stand-in for Xamarin.Forms: the elements the app's XAML and code name, headless (no renderer).
// Properties that only a renderer would read (colours, margins, fonts, layout options) are not declared:
// the XAML loader keeps those attributes aside.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;

namespace Xamarin.Forms
{
    public class Element : BindableObject
    {
        internal readonly Dictionary<string, object> Names = new Dictionary<string, object>();

        public Element Parent { get; internal set; }
        public string StyleId { get; set; }
        public ResourceDictionary Resources { get; set; } = new ResourceDictionary();
        public IList<Effect> Effects { get; } = new List<Effect>();

        internal virtual IEnumerable<Element> LogicalChildren => Enumerable.Empty<Element>();

        internal IEnumerable<Element> Descendants()
        {
            return LogicalChildren.Where(c => c != null).SelectMany(c => new[] { c }.Concat(c.Descendants()));
        }

        internal void Adopt(Element child)
        {
            if (child == null)
                return;
            child.Parent = this;
            if (child.contextInherited)
                child.SetContext(BindingContext);
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            foreach (var child in LogicalChildren.Where(c => c != null && c.contextInherited))
                child.SetContext(BindingContext);
        }
    }

    // A list whose items become children of its owner.
    sealed class ElementList<T> : Collection<T> where T : Element
    {
        readonly Element owner;
        readonly Action<T> added;

        public ElementList(Element owner, Action<T> added = null)
        {
            this.owner = owner;
            this.added = added;
        }

        protected override void InsertItem(int index, T item)
        {
            base.InsertItem(index, item);
            owner.Adopt(item);
            added?.Invoke(item);
        }
    }

    public abstract class Behavior : BindableObject
    {
        internal abstract void AttachTo(BindableObject bindable);
    }

    public abstract class Behavior<T> : Behavior where T : BindableObject
    {
        internal override void AttachTo(BindableObject bindable) => OnAttachedTo((T)bindable);

        protected virtual void OnAttachedTo(T bindable)
        {
        }

        protected virtual void OnDetachingFrom(T bindable)
        {
        }
    }

    sealed class BehaviorList : Collection<Behavior>
    {
        readonly BindableObject owner;

        public BehaviorList(BindableObject owner)
        {
            this.owner = owner;
        }

        /// <summary>
        /// Only adding attaches: removing a behavior here never calls OnDetachingFrom, which
        /// Xamarin.Forms does on removal.
        /// </summary>
        protected override void InsertItem(int index, Behavior item)
        {
            base.InsertItem(index, item);
            item.AttachTo(owner);
        }
    }

    public class VisualElement : Element
    {
        public const double ScreenWidth = 360, DefaultHeight = 86;

        public VisualElement()
        {
            Behaviors = new BehaviorList(this);
        }

        public bool IsVisible { get { return Get(true); } set { Set(value); } }
        public double Width { get { return Get(-1.0); } internal set { Set(value); } }
        public double Height { get { return Get(-1.0); } internal set { Set(value); } }
        public double WidthRequest { get { return Get(-1.0); } set { Set(value); } }
        public double HeightRequest { get { return Get(-1.0); } set { Set(value); } }
        public IList<Behavior> Behaviors { get; }

        public Style Style
        {
            get { return Get<Style>(null); }
            set
            {
                Set(value);
                value?.ApplyTo(this);
            }
        }

        // Opens the picker on a phone; the host sets a picker's value directly.
        public bool Focus() => true;

        // The size a phone would give: the requested one, else the screen's width and a default height.
        internal void Layout()
        {
            Width = WidthRequest > 0 ? WidthRequest : ScreenWidth;
            Height = HeightRequest > 0 ? HeightRequest : DefaultHeight;
        }
    }

    public class View : VisualElement
    {
        public IList<IGestureRecognizer> GestureRecognizers { get; } = new List<IGestureRecognizer>();
    }

    public interface IGestureRecognizer
    {
    }

    /// <summary>
    /// Only Command is modelled: there is no Tapped event or NumberOfTapsRequired as in
    /// Xamarin.Forms.
    /// </summary>
    public sealed class TapGestureRecognizer : IGestureRecognizer
    {
        public ICommand Command { get; set; }
        public object CommandParameter { get; set; }
    }

    public class Effect
    {
    }

    public class RoutingEffect : Effect
    {
        protected RoutingEffect(string effectId)
        {
            ResolveId = effectId;
        }

        public string ResolveId { get; }
    }

    [ContentProperty("Children")]
    public class Layout<T> : View where T : View
    {
        public Layout()
        {
            Children = new ElementList<T>(this);
        }

        public IList<T> Children { get; }

        internal override IEnumerable<Element> LogicalChildren => Children;
    }

    public class StackLayout : Layout<View>
    {
    }

    public sealed class RowDefinition
    {
    }

    public sealed class ColumnDefinition
    {
    }

    public class Grid : Layout<View>
    {
        public List<RowDefinition> RowDefinitions { get; } = new List<RowDefinition>();
        public List<ColumnDefinition> ColumnDefinitions { get; } = new List<ColumnDefinition>();

        /// <summary>
        /// These write straight into the value store and raise no PropertyChanged, unlike the
        /// attached bindable properties that Xamarin.Forms sets.
        /// </summary>
        public static void SetRow(BindableObject view, int value) => view.values["Grid.Row"] = value;
        public static void SetColumn(BindableObject view, int value) => view.values["Grid.Column"] = value;
        public static void SetRowSpan(BindableObject view, int value) => view.values["Grid.RowSpan"] = value;
        public static void SetColumnSpan(BindableObject view, int value) => view.values["Grid.ColumnSpan"] = value;
    }

    [ContentProperty("Content")]
    public class ContentView : View
    {
        public View Content
        {
            get { return Get<View>(null); }
            set
            {
                Set(value);
                Adopt(value);
            }
        }

        internal override IEnumerable<Element> LogicalChildren => new Element[] { Content };
    }

    public class ScrollView : ContentView
    {
    }

    public class Frame : ContentView
    {
    }

    public class BoxView : View
    {
    }

    public class Label : View
    {
        public string Text { get { return Get<string>(null); } set { Set(value); } }
    }

    public class Entry : View
    {
        public event EventHandler<TextChangedEventArgs> TextChanged;

        [TwoWay]
        public string Text
        {
            get { return Get<string>(null); }
            set
            {
                var old = Text;
                if (Set(value))
                    TextChanged?.Invoke(this, new TextChangedEventArgs(old, value));
            }
        }

        public string Placeholder { get { return Get<string>(null); } set { Set(value); } }
        public bool IsPassword { get { return Get(false); } set { Set(value); } }
        public int MaxLength { get { return Get(int.MaxValue); } set { Set(value); } }
    }

    // What Button and ImageButton share: a tap raises Clicked, then runs Command with CommandParameter.
    public abstract class ClickableView : View
    {
        public event EventHandler Clicked;

        public ICommand Command { get { return Get<ICommand>(null); } set { Set(value); } }
        public object CommandParameter { get { return Get<object>(null); } set { Set(value); } }

        public void SendClicked()
        {
            Clicked?.Invoke(this, EventArgs.Empty);
            if (Command != null && Command.CanExecute(CommandParameter))
                Command.Execute(CommandParameter);
        }
    }

    public class Button : ClickableView
    {
        public string Text { get { return Get<string>(null); } set { Set(value); } }
    }

    public class ImageButton : ClickableView
    {
        public ImageSource Source { get { return Get<ImageSource>(null); } set { Set(value); } }
    }

    public class Image : View
    {
        public ImageSource Source { get { return Get<ImageSource>(null); } set { Set(value); } }
    }

    public abstract class ImageSource
    {
        public static ImageSource FromFile(string file) => new FileImageSource { File = file };

        /// <summary>
        /// Every string becomes a file source here; Xamarin.Forms turns an absolute non-file URI
        /// into a UriImageSource.
        /// </summary>
        public static implicit operator ImageSource(string file) => FromFile(file);
    }

    public sealed class FileImageSource : ImageSource
    {
        public string File { get; set; }

        public override string ToString() => File;
    }

    public class Picker : View
    {
        public event EventHandler SelectedIndexChanged;

        public string Title { get { return Get<string>(null); } set { Set(value); } }
        public BindingBase ItemDisplayBinding { get; set; }

        public IList ItemsSource
        {
            get { return Get<IList>(null); }
            set
            {
                if (Set(value))
                    Select(SelectedItem != null ? IndexOf(SelectedItem) : SelectedIndex);
            }
        }

        [TwoWay]
        public int SelectedIndex
        {
            get { return Get(-1); }
            set { Select(value); }
        }

        [TwoWay]
        public object SelectedItem
        {
            get { return Get<object>(null); }
            set { Select(IndexOf(value)); }
        }

        int IndexOf(object item) => ItemsSource == null ? -1 : ItemsSource.IndexOf(item);

        void Select(int index)
        {
            var count = ItemsSource?.Count ?? 0;
            Set(index >= 0 && index < count ? ItemsSource[index] : null, "SelectedItem");
            // Only the upper end is clamped, and nothing is clamped with no items: -5, or 3 on an
            // empty list, is kept as given, where Xamarin.Forms keeps SelectedIndex between -1 and
            // count minus 1.
            index = count == 0 ? index : Math.Min(index, count - 1);
            if (index != SelectedIndex && Set(index, "SelectedIndex"))
                SelectedIndexChanged?.Invoke(this, EventArgs.Empty);
        }

        public string Display(object item)
        {
            var binding = ItemDisplayBinding as Binding;
            return Convert.ToString(binding == null ? item : binding.Evaluate(item));
        }
    }

    public class DatePicker : View
    {
        public event EventHandler<DateChangedEventArgs> DateSelected;

        [TwoWay]
        public DateTime Date
        {
            get { return Get(DateTime.Today); }
            set
            {
                var old = Date;
                var date = value.Date < MinimumDate.Date ? MinimumDate.Date : value.Date > MaximumDate.Date ? MaximumDate.Date : value.Date;
                if (Set(date) && date != old)
                    DateSelected?.Invoke(this, new DateChangedEventArgs(old, date));
            }
        }

        public DateTime MinimumDate { get { return Get(new DateTime(1900, 1, 1)); } set { if (Set(value) && Date < value.Date) Date = value; } }
        public DateTime MaximumDate { get { return Get(new DateTime(2100, 12, 31)); } set { if (Set(value) && Date > value.Date) Date = value; } }
        public string Format { get { return Get("d"); } set { Set(value); } }
    }

    public class TimePicker : View
    {
        [TwoWay]
        public TimeSpan Time { get { return Get(TimeSpan.Zero); } set { Set(value); } }
        public string Format { get { return Get("t"); } set { Set(value); } }
    }

    public class Switch : View
    {
        public event EventHandler<ToggledEventArgs> Toggled;

        [TwoWay]
        public bool IsToggled
        {
            get { return Get(false); }
            set
            {
                if (Set(value))
                    Toggled?.Invoke(this, new ToggledEventArgs(value));
            }
        }
    }

    public sealed class DataTemplate
    {
        internal Func<object> Factory;

        public object CreateContent() => Factory();
    }

    public class Cell : Element
    {
    }

    [ContentProperty("View")]
    public class ViewCell : Cell
    {
        public View View
        {
            get { return Get<View>(null); }
            set
            {
                Set(value);
                Adopt(value);
            }
        }
    }

    public abstract class ItemsView : View
    {
        public IEnumerable ItemsSource { get { return Get<IEnumerable>(null); } set { Set(value); } }
        public DataTemplate ItemTemplate { get; set; }

        // Each item with its view, made from the template as a phone would realize the rows.
        public IList<KeyValuePair<object, View>> Rows()
        {
            var rows = new List<KeyValuePair<object, View>>();
            foreach (var item in ItemsSource ?? new object[0])
            {
                var content = ItemTemplate.CreateContent();
                var view = content is ViewCell ? ((ViewCell)content).View : (View)content;
                view.BindingContext = item;
                view.Parent = this;
                rows.Add(new KeyValuePair<object, View>(item, view));
            }
            return rows;
        }
    }

    public enum ListViewSelectionMode
    {
        None,
        Single
    }

    public class ListView : ItemsView
    {
        public event EventHandler<SelectedItemChangedEventArgs> ItemSelected;
        public event EventHandler<ItemTappedEventArgs> ItemTapped;

        public object Header
        {
            get { return Get<object>(null); }
            set
            {
                Set(value);
                Adopt(value as Element);
            }
        }

        public ListViewSelectionMode SelectionMode { get { return Get(ListViewSelectionMode.Single); } set { Set(value); } }

        public object SelectedItem
        {
            get { return Get<object>(null); }
            set
            {
                if (Set(value))
                    ItemSelected?.Invoke(this, new SelectedItemChangedEventArgs(value, value == null ? -1 : IndexOf(value)));
            }
        }

        int IndexOf(object item) => ItemsSource.Cast<object>().ToList().IndexOf(item);

        internal override IEnumerable<Element> LogicalChildren => new[] { Header as Element };

        // A tap on row `index`: selects it (unless selection is off), then reports the tap.
        public void Tap(int index)
        {
            var item = ItemsSource.Cast<object>().ElementAt(index);
            if (SelectionMode != ListViewSelectionMode.None)
                SelectedItem = item;
            // Group is always null here; Xamarin.Forms passes the row's group when grouping is on,
            // which this stub has no switch for.
            ItemTapped?.Invoke(this, new ItemTappedEventArgs(null, item, index));
        }
    }

    public class CollectionView : ItemsView
    {
        public object ItemsLayout { get; set; }
    }

    public sealed class GridItemsLayout
    {
        public int Span { get; set; } = 1;
    }

    public class TextChangedEventArgs : EventArgs
    {
        public TextChangedEventArgs(string oldTextValue, string newTextValue)
        {
            OldTextValue = oldTextValue;
            NewTextValue = newTextValue;
        }

        public string OldTextValue { get; }
        public string NewTextValue { get; }
    }

    public class DateChangedEventArgs : EventArgs
    {
        public DateChangedEventArgs(DateTime oldDate, DateTime newDate)
        {
            OldDate = oldDate;
            NewDate = newDate;
        }

        public DateTime OldDate { get; }
        public DateTime NewDate { get; }
    }

    public class ToggledEventArgs : EventArgs
    {
        public ToggledEventArgs(bool value)
        {
            Value = value;
        }

        public bool Value { get; }
    }

    public class SelectedItemChangedEventArgs : EventArgs
    {
        public SelectedItemChangedEventArgs(object selectedItem, int selectedItemIndex)
        {
            SelectedItem = selectedItem;
            SelectedItemIndex = selectedItemIndex;
        }

        public object SelectedItem { get; }
        public int SelectedItemIndex { get; }
    }

    public class ItemTappedEventArgs : EventArgs
    {
        public ItemTappedEventArgs(object group, object item, int itemIndex)
        {
            Group = group;
            Item = item;
            ItemIndex = itemIndex;
        }

        public object Group { get; }
        public object Item { get; }
        public int ItemIndex { get; }
    }
}
