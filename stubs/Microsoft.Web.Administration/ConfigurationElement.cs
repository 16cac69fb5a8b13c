// Stand-in for IIS's configuration library (Microsoft.Web.Administration), which no registry serves
// here: a small working replacement over the XML configuration files, written from this project's
// callers and holding only the members they call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;

namespace Microsoft.Web.Administration
{
    /// <summary>
    /// One element of a configuration file. Its XML node is found (or, on a write, created) under
    /// its parent by tag, so an element that the file does not hold yet reads its fallbacks and
    /// the schema defaults until something is written to it.
    /// </summary>
    public class ConfigurationElement
    {
        internal static readonly string[] MetadataNames = { "lockItem", "lockElements", "lockAttributes", "lockAllElementsExcept", "lockAllAttributesExcept" };

        internal Configuration config;
        internal string schemaPath;
        internal XmlElement node;
        internal ConfigurationElement parent;
        internal string tag, keyName, keyValue;
        // Elements read after this one, nearest first: the same element in parent locations and
        // in the global section.
        internal List<ConfigurationElement> inherited = new List<ConfigurationElement>();

        internal static T Create<T>(Type type, Configuration config, string schemaPath, XmlElement node, ConfigurationElement parent, string tag) where T : ConfigurationElement
        {
            T element = (T)Activator.CreateInstance(type, true);
            element.Bind(config, schemaPath, node, parent, tag);
            return element;
        }

        internal void Bind(Configuration config, string schemaPath, XmlElement node, ConfigurationElement parent, string tag)
        {
            this.config = config;
            this.schemaPath = schemaPath;
            this.node = node;
            this.parent = parent;
            this.tag = tag;
        }

        /// <summary>
        /// The element's XML node; with create, a missing one is made under its parent. A null tag
        /// means the parent's own node (a collection of the element's own items).
        /// </summary>
        internal XmlElement Node(bool create)
        {
            if (parent == null || (node != null && node.ParentNode != null))
            {
                return node;
            }
            node = null;
            XmlElement p = parent.Node(create);
            if (p == null || tag == null)
            {
                return node = p;
            }
            foreach (XmlNode child in p.ChildNodes)
            {
                XmlElement e = child as XmlElement;
                if (e != null && e.Name == tag && (keyName == null || string.Equals(e.GetAttribute(keyName), keyValue, StringComparison.OrdinalIgnoreCase)))
                {
                    return node = e;
                }
            }
            if (create)
            {
                node = p.OwnerDocument.CreateElement(tag);
                if (keyName != null)
                {
                    node.SetAttribute(keyName, keyValue);
                }
                p.AppendChild(node);
                config.Changed = true;
            }
            return node;
        }

        public object this[string attributeName]
        {
            get { return GetAttributeValue(attributeName); }
            set { SetAttributeValue(attributeName, value); }
        }

        /// <summary>
        /// The value set on this element, else on the nearest element it inherits from, else the
        /// schema default, typed as the schema says (strings for attributes it does not name).
        /// </summary>
        public object GetAttributeValue(string attributeName)
        {
            Schema.Attribute attribute = Schema.GetAttribute(schemaPath, attributeName);
            XmlElement source = FindSetting(attributeName);
            if (source != null)
            {
                return Schema.Parse(attribute, source.GetAttribute(attributeName));
            }
            return attribute == null ? null : attribute.Default;
        }

        public void SetAttributeValue(string attributeName, object value)
        {
            Node(true).SetAttribute(attributeName, Schema.Format(Schema.GetAttribute(schemaPath, attributeName), value));
            config.Changed = true;
        }

        internal XmlElement FindSetting(string attributeName)
        {
            XmlElement own = Node(false);
            if (own != null && own.HasAttribute(attributeName))
            {
                return own;
            }
            foreach (ConfigurationElement element in inherited)
            {
                XmlElement source = element.FindSetting(attributeName);
                if (source != null)
                {
                    return source;
                }
            }
            return null;
        }

        public ConfigurationAttribute GetAttribute(string attributeName)
        {
            return new ConfigurationAttribute(this, attributeName);
        }

        public ConfigurationAttributeCollection Attributes
        {
            get { return new ConfigurationAttributeCollection(this); }
        }

        public ConfigurationElement GetChildElement(string elementName)
        {
            return GetChildElement(elementName, typeof(ConfigurationElement));
        }

        public ConfigurationElement GetChildElement(string elementName, Type elementType)
        {
            return Child<ConfigurationElement>(elementType, elementName);
        }

        /// <summary>
        /// The collection of this element's own items; items of inherited elements are not merged.
        /// </summary>
        public ConfigurationElement GetCollection(Type collectionType)
        {
            return Child<ConfigurationElement>(collectionType, null);
        }

        public ConfigurationElement GetCollection(string collectionName, Type collectionType)
        {
            return Child<ConfigurationElement>(collectionType, collectionName);
        }

        internal T Child<T>(Type type, string childTag) where T : ConfigurationElement
        {
            T child = Create<T>(type, config, childTag == null ? schemaPath : schemaPath + "/" + childTag, null, this, childTag);
            foreach (ConfigurationElement element in inherited)
            {
                child.inherited.Add(childTag == null ? element : element.GetChildElement(childTag));
            }
            return child;
        }

        /// <summary>
        /// Metadata are kept as XML attributes of the element itself; lockItem reads as a bool.
        /// </summary>
        public object GetMetadata(string metadataType)
        {
            XmlElement own = Node(false);
            if (own == null || !own.HasAttribute(metadataType))
            {
                return null;
            }
            string text = own.GetAttribute(metadataType);
            return metadataType == "lockItem" ? (object)bool.Parse(text) : text;
        }

        public void SetMetadata(string metadataType, object value)
        {
            Node(true).SetAttribute(metadataType, value is bool ? value.ToString().ToLowerInvariant() : Convert.ToString(value));
            config.Changed = true;
        }

        public ConfigurationMethodCollection Methods
        {
            get { return new ConfigurationMethodCollection(this); }
        }
    }

    public class ConfigurationSection : ConfigurationElement
    {
    }

    public sealed class ConfigurationAttribute
    {
        readonly ConfigurationElement owner;

        internal ConfigurationAttribute(ConfigurationElement owner, string name)
        {
            this.owner = owner;
            Name = name;
        }

        public string Name { get; private set; }

        public object Value
        {
            get { return owner.GetAttributeValue(Name); }
        }

        /// <summary>
        /// True when neither the element nor anything it inherits from sets the attribute.
        /// </summary>
        public bool IsInheritedFromDefaultValue
        {
            get { return owner.FindSetting(Name) == null; }
        }

        /// <summary>
        /// Removes the value set on the element itself, so the inherited or default one shows again.
        /// </summary>
        public void Delete()
        {
            XmlElement own = owner.Node(false);
            if (own != null && own.HasAttribute(Name))
            {
                own.RemoveAttribute(Name);
                owner.config.Changed = true;
            }
        }
    }

    /// <summary>
    /// The schema's attributes of the element, then those its XML sets that the schema does not name.
    /// </summary>
    public sealed class ConfigurationAttributeCollection : IEnumerable<ConfigurationAttribute>
    {
        readonly List<ConfigurationAttribute> attributes = new List<ConfigurationAttribute>();

        internal ConfigurationAttributeCollection(ConfigurationElement owner)
        {
            List<string> names = new List<string>(Schema.GetAttributeNames(owner.schemaPath));
            XmlElement own = owner.Node(false);
            if (own != null)
            {
                foreach (XmlAttribute attribute in own.Attributes)
                {
                    if (!names.Contains(attribute.Name) && Array.IndexOf(ConfigurationElement.MetadataNames, attribute.Name) < 0 && !attribute.Name.StartsWith("xmlns"))
                    {
                        names.Add(attribute.Name);
                    }
                }
            }
            foreach (string name in names)
            {
                attributes.Add(new ConfigurationAttribute(owner, name));
            }
        }

        public IEnumerator<ConfigurationAttribute> GetEnumerator()
        {
            return attributes.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    /// <summary>
    /// The items of a collection element: its child elements named by the schema's item tag.
    /// </summary>
    public abstract class ConfigurationElementCollectionBase<T> : ConfigurationElement, IEnumerable<T> where T : ConfigurationElement
    {
        internal string ItemTag
        {
            get { return Schema.GetItemTag(schemaPath); }
        }

        protected virtual T CreateNewElement(string elementTagName)
        {
            return (T)Activator.CreateInstance(typeof(T), true);
        }

        /// <summary>
        /// A new item, not yet in the collection: Add or AddAt puts it there.
        /// </summary>
        public T CreateElement()
        {
            return Wrap(config.Document.CreateElement(ItemTag));
        }

        T Wrap(XmlElement item)
        {
            T element = CreateNewElement(item.Name);
            element.Bind(config, schemaPath + "/" + item.Name, item, null, item.Name);
            return element;
        }

        internal List<T> Items()
        {
            List<T> items = new List<T>();
            XmlElement own = Node(false);
            if (own != null)
            {
                string itemTag = ItemTag;
                foreach (XmlNode child in own.ChildNodes)
                {
                    if (child is XmlElement && child.Name == itemTag)
                    {
                        items.Add(Wrap((XmlElement)child));
                    }
                }
            }
            return items;
        }

        public int Count
        {
            get { return Items().Count; }
        }

        public T this[int index]
        {
            get { return Items()[index]; }
        }

        public T Add(T element)
        {
            Node(true).AppendChild(element.node);
            config.Changed = true;
            return element;
        }

        public T AddAt(int index, T element)
        {
            List<T> items = Items();
            if (index < items.Count)
            {
                Node(true).InsertBefore(element.node, items[index].node);
                config.Changed = true;
                return element;
            }
            return Add(element);
        }

        public void Remove(T element)
        {
            if (element.node.ParentNode != null)
            {
                element.node.ParentNode.RemoveChild(element.node);
                config.Changed = true;
            }
        }

        public void Clear()
        {
            foreach (T item in Items())
            {
                Remove(item);
            }
        }

        /// <summary>
        /// The first item whose key attribute equals the value, ignoring case; null when none does.
        /// </summary>
        internal T Find(string keyName, string keyValue)
        {
            foreach (T item in Items())
            {
                if (string.Equals(item.node.GetAttribute(keyName), keyValue, StringComparison.OrdinalIgnoreCase))
                {
                    return item;
                }
            }
            return null;
        }

        public IEnumerator<T> GetEnumerator()
        {
            return Items().GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public sealed class ConfigurationMethodCollection
    {
        readonly ConfigurationElement owner;

        internal ConfigurationMethodCollection(ConfigurationElement owner)
        {
            this.owner = owner;
        }

        public ConfigurationMethod this[string name]
        {
            get { return new ConfigurationMethod(owner, name); }
        }
    }

    /// <summary>
    /// A schema method is the IIS services' work (WAS, the FTP service), which this machine lacks:
    /// each execution is recorded in Executed as "element path:method"; Terminate on an FTP session
    /// also ends it by removing it from the site's sessions.
    /// </summary>
    public sealed class ConfigurationMethod
    {
        public static readonly List<string> Executed = new List<string>();

        readonly ConfigurationElement owner;
        readonly string name;

        internal ConfigurationMethod(ConfigurationElement owner, string name)
        {
            this.owner = owner;
            this.name = name;
        }

        public ConfigurationMethodInstance CreateInstance()
        {
            return new ConfigurationMethodInstance(this);
        }

        internal void Execute()
        {
            Executed.Add(owner.schemaPath + ":" + name);
            XmlElement own = owner.Node(false);
            if (name == "Terminate" && own != null && own.ParentNode != null)
            {
                own.ParentNode.RemoveChild(own);
            }
        }
    }

    public sealed class ConfigurationMethodInstance
    {
        readonly ConfigurationMethod method;

        internal ConfigurationMethodInstance(ConfigurationMethod method)
        {
            this.method = method;
        }

        public void Execute()
        {
            method.Execute();
        }
    }
}
