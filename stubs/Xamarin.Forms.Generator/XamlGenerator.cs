// Stand-in for Xamarin.Forms' XAML build step: for each .xaml (an AdditionalFiles item) with an x:Class,
// a partial class with a typed field for each x:Name and an InitializeComponent() that loads the XAML
// at run time and fills the fields.
using Microsoft.CodeAnalysis;
using System.Linq;
using System.Text;
using System.Xml.Linq;

namespace Xamarin.Forms.Generator
{
    [Generator]
    public sealed class XamlGenerator : IIncrementalGenerator
    {
        static readonly XNamespace X = "http://schemas.microsoft.com/winfx/2009/xaml";

        public void Initialize(IncrementalGeneratorInitializationContext context)
        {
            var files = context.AdditionalTextsProvider.Where(f => f.Path.EndsWith(".xaml"))
                .Select((f, token) => f.GetText(token)?.ToString());
            context.RegisterSourceOutput(files, (output, text) =>
            {
                var root = XDocument.Parse(text).Root;
                var fullName = (string)root.Attribute(X + "Class");
                if (fullName == null)
                    return;
                var dot = fullName.LastIndexOf('.');
                var name = fullName.Substring(dot + 1);
                var named = root.Descendants()
                    .Where(e => e.Attribute(X + "Name") != null && !e.Ancestors().Any(a => a.Name.LocalName == "DataTemplate"))
                    .Select(e => new { Field = (string)e.Attribute(X + "Name"), Type = TypeName(e.Name) }).ToList();
                var source = new StringBuilder();
                source.AppendLine("namespace " + fullName.Substring(0, dot) + " {");
                source.AppendLine("partial class " + name + " {");
                // Every generated field is declared private here, while Xamarin.Forms' own XAML
                // generator takes the field's access from x:FieldModifier on the element when it
                // is set.
                foreach (var n in named)
                    source.AppendLine("private " + n.Type + " " + n.Field + ";");
                source.AppendLine("private void InitializeComponent() {");
                source.AppendLine("global::Xamarin.Forms.Xaml.Extensions.LoadFromXaml(this, typeof(" + name + "));");
                foreach (var n in named)
                    source.AppendLine(n.Field + " = global::Xamarin.Forms.NameScopeExtensions.FindByName<" + n.Type + ">(this, \"" + n.Field + "\");");
                source.AppendLine("}}}");
                output.AddSource(fullName + ".xaml.g.cs", source.ToString());
            });
        }

        static string TypeName(XName name)
        {
            if (name.NamespaceName == "http://xamarin.com/schemas/2014/forms")
                return "global::Xamarin.Forms." + name.LocalName;
            return "global::" + name.NamespaceName.Split(';')[0].Replace("clr-namespace:", "") + "." + name.LocalName;
        }
    }
}
