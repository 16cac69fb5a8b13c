// Stand-in for IIS's configuration library (Microsoft.Web.Administration): the configuration schema,
// read from schema.xml beside this file (embedded), gives each element path its typed attributes
// with their defaults and enum or flag names, its collection's item tag, and which paths are sections.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;

namespace Microsoft.Web.Administration
{
    /// <summary>
    /// Builds a case-insensitive map from element path to schema entry once, when the type is first
    /// used, and parses each attribute's default through Parse. Every lookup first rewrites
    /// defaults paths onto the items they describe. An unknown path gives no attributes, is not a
    /// section and has the item tag "add". Parse and Format convert between XML text and typed
    /// values. Enum and flag text may mix names and numbers, which are ORed into an int. Parse
    /// returns the text of an attribute the schema does not name unchanged.
    /// </summary>
    internal static class Schema
    {
        internal sealed class Attribute
        {
            public string Type;
            public object Default;
            public List<KeyValuePair<string, long>> Names = new List<KeyValuePair<string, long>>();
        }

        sealed class Element
        {
            public bool IsSection;
            public string ItemTag;
            public Dictionary<string, Attribute> Attributes = new Dictionary<string, Attribute>();
        }

        static readonly Dictionary<string, Element> elements = Load();

        static Dictionary<string, Element> Load()
        {
            Dictionary<string, Element> result = new Dictionary<string, Element>(StringComparer.OrdinalIgnoreCase);
            XmlDocument doc = new XmlDocument();
            using (System.IO.Stream stream = typeof(Schema).Assembly.GetManifestResourceStream("schema.xml"))
            {
                doc.Load(stream);
            }
            foreach (XmlElement e in doc.DocumentElement.ChildNodes.OfType())
            {
                Element element = new Element { IsSection = e.Name == "section", ItemTag = e.GetAttribute("collection") };
                foreach (XmlElement a in e.ChildNodes.OfType())
                {
                    Attribute attribute = new Attribute { Type = a.GetAttribute("type") };
                    if (attribute.Type == "") attribute.Type = "string";
                    foreach (string pair in a.GetAttribute("values").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
                    {
                        string[] parts = pair.Split('=');
                        attribute.Names.Add(new KeyValuePair<string, long>(parts[0], long.Parse(parts[1], CultureInfo.InvariantCulture)));
                    }
                    attribute.Default = a.HasAttribute("default") ? Parse(attribute, a.GetAttribute("default")) : Parse(attribute, null);
                    element.Attributes[a.GetAttribute("name")] = attribute;
                }
                result[e.GetAttribute("path")] = element;
            }
            return result;
        }

        static IEnumerable<XmlElement> OfType(this XmlNodeList nodes)
        {
            foreach (XmlNode node in nodes)
            {
                if (node is XmlElement) yield return (XmlElement)node;
            }
        }

        /// <summary>
        /// Defaults elements share the schema of the items they give defaults for.
        /// </summary>
        static Element Find(string path)
        {
            path = path.Replace("sites/siteDefaults", "sites/site").Replace("applicationPools/applicationPoolDefaults", "applicationPools/add")
                .Replace("/applicationDefaults", "/application").Replace("/virtualDirectoryDefaults", "/virtualDirectory");
            Element element;
            return elements.TryGetValue(path, out element) ? element : null;
        }

        internal static bool IsSection(string path)
        {
            Element element = Find(path);
            return element != null && element.IsSection;
        }

        internal static string GetItemTag(string path)
        {
            Element element = Find(path);
            return element == null || element.ItemTag == "" ? "add" : element.ItemTag;
        }

        internal static Attribute GetAttribute(string path, string name)
        {
            Element element = Find(path);
            Attribute attribute = null;
            if (element != null) element.Attributes.TryGetValue(name, out attribute);
            return attribute;
        }

        internal static IEnumerable<string> GetAttributeNames(string path)
        {
            Element element = Find(path);
            return element == null ? new string[0] : (IEnumerable<string>)element.Attributes.Keys;
        }

        /// <summary>
        /// The typed value of the XML text; null text gives the type's empty value.
        /// </summary>
        internal static object Parse(Attribute attribute, string text)
        {
            if (attribute == null) return text;
            CultureInfo c = CultureInfo.InvariantCulture;
            bool empty = string.IsNullOrEmpty(text);
            switch (attribute.Type)
            {
                case "bool": return !empty && bool.Parse(text);
                case "int": return empty ? 0 : int.Parse(text, c);
                case "uint": return empty ? 0u : uint.Parse(text, c);
                case "long": return empty ? 0L : long.Parse(text, c);
                case "timeSpan": return empty ? TimeSpan.Zero : TimeSpan.Parse(text, c);
                case "enum":
                case "flags":
                    long value = 0;
                    foreach (string token in (text ?? "").Split(','))
                    {
                        string name = token.Trim();
                        if (name == "") continue;
                        long number;
                        if (!long.TryParse(name, NumberStyles.Integer, c, out number))
                        {
                            KeyValuePair<string, long> pair = attribute.Names.Find(p => string.Equals(p.Key, name, StringComparison.OrdinalIgnoreCase));
                            if (pair.Key == null) throw new FormatException("'" + name + "' is not a valid value");
                            number = pair.Value;
                        }
                        value |= number;
                    }
                    return (int)value;
                default: return text ?? "";
            }
        }

        /// <summary>
        /// The XML text of a value: enums by name, flags as names joined with commas.
        /// </summary>
        internal static string Format(Attribute attribute, object value)
        {
            if (value == null) return "";
            if (value is bool) return (bool)value ? "true" : "false";
            if (attribute != null && (attribute.Type == "enum" || attribute.Type == "flags") && !(value is string))
            {
                long number = Convert.ToInt64(value);
                KeyValuePair<string, long> exact = attribute.Names.Find(p => p.Value == number);
                if (exact.Key != null) return exact.Key;
                if (attribute.Type == "enum") return number.ToString(CultureInfo.InvariantCulture);
                List<string> names = new List<string>();
                foreach (KeyValuePair<string, long> pair in attribute.Names)
                {
                    if (pair.Value != 0 && (number & pair.Value) == pair.Value)
                    {
                        names.Add(pair.Key);
                        number &= ~pair.Value;
                    }
                }
                if (number != 0) names.Add(number.ToString(CultureInfo.InvariantCulture));
                return string.Join(",", names);
            }
            return Convert.ToString(value is Enum ? Convert.ToInt64(value) : value, CultureInfo.InvariantCulture);
        }
    }
}
