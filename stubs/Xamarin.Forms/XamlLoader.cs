// Stand-in for Xamarin.Forms: the XAML loader. The .xaml files are embedded resources; InitializeComponent
// (made by the generator in stubs/Xamarin.Forms.Generator) loads the one whose x:Class is the caller's class.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;

namespace Xamarin.Forms.Xaml
{
    public enum XamlCompilationOptions
    {
        Skip = 1,
        Compile = 2
    }

    // Accepted and without effect: this loader always reads the XAML at run time.
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Assembly | AttributeTargets.Module)]
    public sealed class XamlCompilationAttribute : Attribute
    {
        public XamlCompilationAttribute(XamlCompilationOptions options)
        {
        }
    }

    public static class Extensions
    {
        public static T LoadFromXaml<T>(this T view, Type callingType)
        {
            new XamlLoader(view).Load(XamlLoader.Find(callingType));
            return view;
        }
    }
}

namespace Xamarin.Forms
{
    public static class NameScopeExtensions
    {
        public static T FindByName<T>(this Element element, string name)
        {
            object value;
            return element.Names.TryGetValue(name, out value) ? (T)value : default(T);
        }
    }

    sealed class XamlLoader
    {
        const string FormsNs = "http://xamarin.com/schemas/2014/forms";
        static readonly XNamespace X = "http://schemas.microsoft.com/winfx/2009/xaml";
        readonly object root;

        public XamlLoader(object root)
        {
            this.root = root;
        }

        public static XElement Find(Type type)
        {
            foreach (var name in type.Assembly.GetManifestResourceNames().Where(n => n.EndsWith(".xaml")))
            {
                using (var stream = type.Assembly.GetManifestResourceStream(name))
                {
                    var xaml = XDocument.Load(stream).Root;
                    if ((string)xaml.Attribute(X + "Class") == type.FullName)
                        return xaml;
                }
            }
            throw new FileNotFoundException("No embedded XAML has x:Class " + type.FullName);
        }

        public static Type FormsType(string name) => typeof(Element).Assembly.GetType("Xamarin.Forms." + name);

        Type TypeOf(XName name)
        {
            if (name.NamespaceName == FormsNs)
                return FormsType(name.LocalName);
            var clrNamespace = name.NamespaceName.Split(';')[0].Replace("clr-namespace:", "");
            // The assembly= part of a clr-namespace is dropped: the type is looked up in the
            // root's assembly, then in every loaded assembly. Xamarin.Forms loads it from the
            // named assembly instead.
            return root.GetType().Assembly.GetType(clrNamespace + "." + name.LocalName)
                ?? AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(clrNamespace + "." + name.LocalName)).First(t => t != null);
        }

        public void Load(XElement xaml) => Fill(root, xaml);

        bool Ignored(XName name)
        {
            return name.Namespace != XNamespace.None && name.NamespaceName != FormsNs && name.Namespace != X && !name.NamespaceName.StartsWith("clr-namespace:");
        }

        object Create(XElement xaml)
        {
            if (xaml.Name.LocalName == "DataTemplate")
            {
                var content = xaml.Elements().First(e => !Ignored(e.Name));
                return new DataTemplate { Factory = () => Create(content) };
            }
            var arguments = xaml.Element(X + "Arguments");
            var args = arguments == null ? new object[0] : arguments.Elements().Select(Create).ToArray();
            var value = Activator.CreateInstance(TypeOf(xaml.Name), args);
            Fill(value, xaml);
            return value;
        }

        void Fill(object target, XElement xaml)
        {
            var key = (string)xaml.Attribute(X + "Name");
            if (key != null && root is Element)
            {
                ((Element)root).Names[key] = target;
                if (target is Element)
                    ((Element)target).StyleId = key;
            }
            foreach (var attribute in xaml.Attributes().Where(a => !a.IsNamespaceDeclaration && !Ignored(a.Name) && a.Name.Namespace != X))
                SetMember(target, attribute.Name.LocalName, attribute.Value);
            foreach (var child in xaml.Elements().Where(e => !Ignored(e.Name) && e.Name.Namespace != X))
            {
                if (child.Name.LocalName.Contains("."))
                {
                    var parts = child.Name.LocalName.Split('.');
                    var values = child.Elements().Where(e => !Ignored(e.Name)).Select(Create).ToList();
                    if (TypeOf(child.Name.Namespace + parts[0]).IsInstanceOfType(target))
                        SetProperty(target, parts[1], values);
                    else
                        TypeOf(child.Name.Namespace + parts[0]).GetMethod("Set" + parts[1]).Invoke(null, new[] { target, values[0] });
                }
                else if (target is ResourceDictionary)
                    ((ResourceDictionary)target).Add((string)child.Attribute(X + "Key"), Create(child));
                else
                    SetProperty(target, target.GetType().GetCustomAttribute<ContentPropertyAttribute>().Name, new List<object> { Create(child) });
            }
        }

        // A property element or content: set the property, or add the values to the collection it holds.
        static void SetProperty(object target, string name, List<object> values)
        {
            var info = target.GetType().GetProperties().First(p => p.Name == name);
            if (values.Count == 1 && info.CanWrite && info.PropertyType.IsInstanceOfType(values[0]))
                info.SetValue(target, values[0]);
            else
                foreach (var value in values)
                    ((IList)info.GetValue(target)).Add(value);
        }

        void SetMember(object target, string name, string text)
        {
            var type = target.GetType();
            if (name.Contains("."))
            {
                var parts = name.Split('.');
                // The owner type of an attached property set in an attribute is looked up only
                // among Xamarin.Forms types, so an attached property from an xmlns-prefixed type
                // is not found here, though Xamarin.Forms resolves it.
                var method = FormsType(parts[0]).GetMethod("Set" + parts[1]);
                method.Invoke(null, new[] { target, XamlConvert.To(method.GetParameters()[1].ParameterType, text) });
                return;
            }
            var handlerEvent = type.GetEvent(name);
            if (handlerEvent != null)
            {
                var handler = root.GetType().GetMethod(text, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                handlerEvent.AddEventHandler(target, Delegate.CreateDelegate(handlerEvent.EventHandlerType, root, handler));
                return;
            }
            var bindable = target as BindableObject;
            var propertyType = bindable != null ? bindable.PropertyType(name) : type.GetProperties().FirstOrDefault(p => p.Name == name)?.PropertyType;
            // An unknown property is skipped silently, whereas Xamarin.Forms fails with a
            // XamlParseException.
            if (propertyType == null)
                return; // kept aside: a property only a renderer would read
            var value = text.StartsWith("{") ? Extension(text) : XamlConvert.To(propertyType, text);
            if (value is Binding && !typeof(BindingBase).IsAssignableFrom(propertyType))
                bindable.SetBinding(name, (Binding)value);
            else if (bindable != null)
                bindable.SetNamed(name, XamlConvert.To(propertyType, value));
            else
                type.GetProperties().First(p => p.Name == name).SetValue(target, XamlConvert.To(propertyType, value));
        }

        // {Binding ...}, {StaticResource key}, {x:Reference name}
        object Extension(string text)
        {
            text = text.Trim().Substring(1, text.Trim().Length - 2).Trim();
            var space = text.IndexOf(' ');
            var kind = space < 0 ? text : text.Substring(0, space);
            var parts = space < 0 ? new List<string>() : Split(text.Substring(space + 1));
            switch (kind)
            {
                case "StaticResource":
                    object resource;
                    var element = root as Element;
                    if (element != null && element.Resources.TryGetValue(parts[0], out resource))
                        return resource;
                    // Only the root's own Resources and the application's are searched. Resources
                    // declared on nested elements or on parents between them are not found, though
                    // Xamarin.Forms walks up the element tree for StaticResource.
                    return Application.Current.Resources[parts[0]];
                case "x:Reference":
                    return ((Element)root).Names[parts[0]];
                case "Binding":
                    var binding = new Binding();
                    foreach (var part in parts)
                    {
                        var equals = part.IndexOf('=');
                        if (equals < 0)
                        {
                            binding.Path = part;
                            continue;
                        }
                        var value = part.Substring(equals + 1).Trim();
                        var member = typeof(Binding).GetProperty(part.Substring(0, equals).Trim());
                        member.SetValue(binding, value.StartsWith("{") ? Extension(value) : XamlConvert.To(member.PropertyType, value.Trim('\'')));
                    }
                    return binding;
            }
            // Any other markup extension, such as DynamicResource, x:Static or OnPlatform, throws
            // NotSupportedException here, though Xamarin.Forms supports them.
            throw new NotSupportedException("Markup extension " + kind);
        }

        // Splits on commas outside braces and quotes.
        static List<string> Split(string text)
        {
            var parts = new List<string>();
            int depth = 0, start = 0;
            var quoted = false;
            for (int i = 0; i < text.Length; i++)
            {
                var c = text[i];
                if (c == '\'')
                    quoted = !quoted;
                else if (!quoted && c == '{')
                    depth++;
                else if (!quoted && c == '}')
                    depth--;
                else if (!quoted && depth == 0 && c == ',')
                {
                    parts.Add(text.Substring(start, i - start).Trim());
                    start = i + 1;
                }
            }
            parts.Add(text.Substring(start).Trim());
            return parts;
        }
    }
}
