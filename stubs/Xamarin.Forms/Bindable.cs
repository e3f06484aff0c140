// Stand-in for Xamarin.Forms: bindable objects, bindings, converters, commands, resources and styles.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows.Input;

namespace Xamarin.Forms
{
    public enum BindingMode
    {
        Default,
        TwoWay,
        OneWay,
        OneWayToSource,
        OneTime
    }

    public sealed class BindableProperty
    {
        public string PropertyName { get; private set; }
        public Type ReturnType { get; private set; }
        public object DefaultValue { get; private set; }
        public BindingMode DefaultBindingMode { get; private set; }

        /// <summary>
        /// declaringType is ignored here; Xamarin.Forms records it on the property.
        /// </summary>
        public static BindableProperty Create(string propertyName, Type returnType, Type declaringType, object defaultValue = null,
            BindingMode defaultBindingMode = BindingMode.OneWay)
        {
            return new BindableProperty
            {
                PropertyName = propertyName,
                ReturnType = returnType,
                DefaultValue = defaultValue ?? (returnType.IsValueType ? Activator.CreateInstance(returnType) : null),
                DefaultBindingMode = defaultBindingMode
            };
        }
    }

    // Values live by property name, so that plain CLR properties (Get/Set) and BindableProperty
    // fields share one store and both can be bound.
    public class BindableObject : INotifyPropertyChanged
    {
        internal readonly Dictionary<string, object> values = new Dictionary<string, object>();
        readonly Dictionary<string, BindingExpression> bindings = new Dictionary<string, BindingExpression>();
        internal bool contextInherited = true;

        public event PropertyChangedEventHandler PropertyChanged;

        public object BindingContext
        {
            get { return Get<object>(null); }
            set
            {
                contextInherited = false;
                SetContext(value);
            }
        }

        internal void SetContext(object value)
        {
            if (Set(value, "BindingContext"))
            {
                foreach (var binding in bindings.Values.ToList())
                    binding.Apply();
                OnBindingContextChanged();
            }
        }

        protected virtual void OnBindingContextChanged()
        {
        }

        protected T Get<T>(T fallback, [CallerMemberName] string name = null)
        {
            object value;
            return values.TryGetValue(name, out value) ? (T)value : fallback;
        }

        protected bool Set(object value, [CallerMemberName] string name = null)
        {
            object old;
            if (values.TryGetValue(name, out old) && Equals(old, value))
                return false;
            values[name] = value;
            OnPropertyChanged(name);
            BindingExpression binding;
            if (bindings.TryGetValue(name, out binding))
                binding.Push(value);
            return true;
        }

        public object GetValue(BindableProperty property)
        {
            object value;
            return values.TryGetValue(property.PropertyName, out value) ? value : property.DefaultValue;
        }

        public void SetValue(BindableProperty property, object value)
        {
            Set(value, property.PropertyName);
        }

        internal Type PropertyType(string name)
        {
            var info = GetType().GetProperties().FirstOrDefault(p => p.Name == name);
            if (info != null)
                return info.PropertyType;
            return PropertyField(name)?.ReturnType;
        }

        // The static BindableProperty field that declares the property, if there is one.
        internal BindableProperty PropertyField(string name)
        {
            var field = GetType().GetField(name + "Property", BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy);
            return field?.GetValue(null) as BindableProperty;
        }

        // Sets a property by name: the CLR property where there is one, else its BindableProperty.
        internal void SetNamed(string name, object value)
        {
            var info = GetType().GetProperties().FirstOrDefault(p => p.Name == name && p.CanWrite);
            if (info != null)
            {
                info.SetValue(this, value);
                return;
            }
            SetValue(PropertyField(name), value);
        }

        public void SetBinding(BindableProperty property, BindingBase binding)
        {
            // Casts to Binding, so any other BindingBase throws InvalidCastException here, where
            // Xamarin.Forms accepts it.
            SetBinding(property.PropertyName, (Binding)binding);
        }

        internal void SetBinding(string name, Binding binding)
        {
            var expression = new BindingExpression(this, name, binding);
            bindings[name] = expression;
            expression.Apply();
        }

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    public abstract class BindingBase
    {
        public BindingMode Mode { get; set; }
        public string StringFormat { get; set; }
    }

    public sealed class Binding : BindingBase
    {
        public Binding()
        {
        }

        public Binding(string path)
        {
            Path = path;
        }

        public string Path { get; set; }
        public IValueConverter Converter { get; set; }
        public object ConverterParameter { get; set; }
        public object Source { get; set; }

        // The value at Path on a source object ("." or none: the source itself).
        internal object Evaluate(object source)
        {
            // Each part is a plain property name: an indexer part such as [0], which Xamarin.Forms
            // resolves, finds no property and gives null.
            foreach (var part in (Path ?? ".").Split('.').Where(p => p.Length > 0))
            {
                if (source == null)
                    return null;
                source = source.GetType().GetProperty(part)?.GetValue(source);
            }
            return source;
        }
    }

    sealed class BindingExpression
    {
        readonly BindableObject target;
        readonly string name;
        readonly Binding binding;
        INotifyPropertyChanged watched;
        bool applying;

        public BindingExpression(BindableObject target, string name, Binding binding)
        {
            this.target = target;
            this.name = name;
            this.binding = binding;
        }

        object Source => binding.Source ?? target.BindingContext;

        string LastPart => (binding.Path ?? "").Split('.').Last();

        public void Apply()
        {
            var source = Source;
            if (watched != null)
                watched.PropertyChanged -= SourceChanged;
            var path = (binding.Path ?? "").Split('.').Where(p => p.Length > 0).ToArray();
            watched = (path.Length > 0 ? new Binding(string.Join(".", path.Take(path.Length - 1))).Evaluate(source) : null) as INotifyPropertyChanged;
            if (watched != null)
                watched.PropertyChanged += SourceChanged;
            if (source == null)
                return;
            var value = binding.Evaluate(source);
            var type = target.PropertyType(name);
            if (binding.Converter != null)
                value = binding.Converter.Convert(value, type, binding.ConverterParameter, CultureInfo.CurrentCulture);
            if (binding.StringFormat != null)
                value = string.Format(binding.StringFormat, value);
            applying = true;
            try
            {
                target.SetNamed(name, XamlConvert.To(type, value));
            }
            finally
            {
                applying = false;
            }
        }

        void SourceChanged(object sender, PropertyChangedEventArgs e)
        {
            if (string.IsNullOrEmpty(e.PropertyName) || e.PropertyName == LastPart)
                Apply();
        }

        // Two-way: the target's new value goes back to the source.
        public void Push(object value)
        {
            var mode = binding.Mode == BindingMode.Default ? DefaultMode() : binding.Mode;
            // A converter stops the write-back here, where Xamarin.Forms calls ConvertBack.
            // OneWayToSource never writes back and still reads from the source, and OneTime keeps
            // following source changes.
            if (applying || mode != BindingMode.TwoWay || Source == null || binding.Converter != null)
                return;
            var path = binding.Path.Split('.');
            var owner = new Binding(string.Join(".", path.Take(path.Length - 1))).Evaluate(Source);
            var info = owner?.GetType().GetProperty(path.Last());
            if (info != null && info.CanWrite)
                info.SetValue(owner, XamlConvert.To(info.PropertyType, value));
        }

        BindingMode DefaultMode()
        {
            var property = target.PropertyField(name);
            if (property != null)
                return property.DefaultBindingMode;
            return target.GetType().GetProperty(name)?.GetCustomAttribute<TwoWayAttribute>() != null ? BindingMode.TwoWay : BindingMode.OneWay;
        }
    }

    // Marks the properties that Xamarin.Forms binds two-way by default.
    [AttributeUsage(AttributeTargets.Property)]
    sealed class TwoWayAttribute : Attribute
    {
    }

    public interface IValueConverter
    {
        object Convert(object value, Type targetType, object parameter, CultureInfo culture);
        object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture);
    }

    public sealed class Command : ICommand
    {
        readonly Action<object> execute;
        readonly Func<object, bool> canExecute;

        public Command(Action<object> execute, Func<object, bool> canExecute = null)
        {
            this.execute = execute;
            this.canExecute = canExecute;
        }

        public Command(Action execute) : this(_ => execute())
        {
        }

        /// <summary>
        /// There is no ChangeCanExecute and this event is never raised here, so views never learn
        /// that CanExecute changed.
        /// </summary>
        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter) => canExecute == null || canExecute(parameter);

        public void Execute(object parameter) => execute(parameter);
    }

    public sealed class ResourceDictionary : Dictionary<string, object>
    {
    }

    [ContentProperty("Setters")]
    public sealed class Style
    {
        public Type TargetType { get; set; }
        public List<Setter> Setters { get; } = new List<Setter>();

        // Setters for properties the stand-in keeps aside (colours, fonts, margins) are skipped.
        internal void ApplyTo(BindableObject target)
        {
            foreach (var setter in Setters)
            {
                var type = target.PropertyType(setter.Property);
                if (type != null)
                    target.SetNamed(setter.Property, XamlConvert.To(type, setter.Value));
            }
        }
    }

    public sealed class Setter
    {
        /// <summary>
        /// A property name string here; in Xamarin.Forms, Setter.Property is a BindableProperty.
        /// </summary>
        public string Property { get; set; }
        public object Value { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, Inherited = true)]
    public sealed class ContentPropertyAttribute : Attribute
    {
        public ContentPropertyAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }

    public struct Color
    {
        public Color(double r, double g, double b, double a = 1)
        {
            R = r;
            G = g;
            B = b;
            A = a;
        }

        public double R { get; }
        public double G { get; }
        public double B { get; }
        public double A { get; }

        public static Color Default => new Color(-1, -1, -1, -1);
        public static Color Red => new Color(1, 0, 0);

        public static Color FromHex(string hex)
        {
            // Only the low six hex digits count and alpha stays 1: "#80FF0000" gives opaque red
            // and "#F00" reads as a very dark green, where Xamarin.Forms takes #RGB, #ARGB,
            // #RRGGBB and #AARRGGBB.
            var v = Convert.ToUInt32(hex.TrimStart('#'), 16);
            return new Color(((v >> 16) & 255) / 255.0, ((v >> 8) & 255) / 255.0, (v & 255) / 255.0);
        }
    }

    static class XamlConvert
    {
        // Converts a XAML string or a bound value to the property's type.
        public static object To(Type type, object value)
        {
            if (type == null || value == null || type.IsInstanceOfType(value))
                return value;
            if (type == typeof(string))
                return string.Format(CultureInfo.CurrentCulture, "{0}", value);
            var text = value as string;
            if (text == null)
                return Convert.ChangeType(value, Nullable.GetUnderlyingType(type) ?? type, CultureInfo.InvariantCulture);
            if (type.IsEnum)
                return Enum.Parse(type, text, true);
            if (type == typeof(Color))
                return text.StartsWith("#") ? Color.FromHex(text) : typeof(Color).GetProperty(text).GetValue(null);
            if (type == typeof(DateTime))
                return DateTime.Parse(text, CultureInfo.InvariantCulture);
            if (type == typeof(TimeSpan))
                return TimeSpan.Parse(text, CultureInfo.InvariantCulture);
            if (type == typeof(Type))
                return XamlLoader.FormsType(text);
            var implicitFromString = type.GetMethods(BindingFlags.Public | BindingFlags.Static)
                .FirstOrDefault(m => m.Name == "op_Implicit" && m.GetParameters()[0].ParameterType == typeof(string));
            if (implicitFromString != null)
                return implicitFromString.Invoke(null, new object[] { text });
            return Convert.ChangeType(text, Nullable.GetUnderlyingType(type) ?? type, CultureInfo.InvariantCulture);
        }
    }
}
