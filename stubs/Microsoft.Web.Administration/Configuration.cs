// Stand-in for IIS's configuration library (Microsoft.Web.Administration): one configuration file
// (applicationHost.config, administration.config or a web.config), its sections and locations.
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace Microsoft.Web.Administration
{
    public sealed class Configuration
    {
        internal readonly string FilePath;
        internal readonly XmlDocument Document = new XmlDocument();
        internal bool Changed;
        readonly ConfigurationElement root = new ConfigurationElement();

        /// <summary>
        /// Opens the file through its full path; a missing file is an empty configuration.
        /// </summary>
        internal Configuration(string path)
        {
            FilePath = Path.GetFullPath(path);
            Document.PreserveWhitespace = true;
            if (File.Exists(FilePath))
            {
                Document.Load(FilePath);
            }
            else
            {
                Document.LoadXml("<configuration />");
            }
            root.Bind(this, "", Document.DocumentElement, null, null);
        }

        public ConfigurationSection GetSection(string sectionPath, Type sectionType)
        {
            return GetSection(sectionPath, sectionType, null);
        }

        public ConfigurationSection GetSection(string sectionPath, string locationPath)
        {
            return GetSection(sectionPath, typeof(ConfigurationSection), locationPath);
        }

        /// <summary>
        /// The section under &lt;location path="..."&gt; (or under &lt;configuration&gt; for no
        /// location); it reads through the parent locations, then the global section. Null when the
        /// schema knows no such section.
        /// </summary>
        public ConfigurationSection GetSection(string sectionPath, Type sectionType, string locationPath)
        {
            if (!Schema.IsSection(sectionPath))
            {
                return null;
            }
            ConfigurationSection section = SectionAt(sectionPath, sectionType, locationPath);
            for (string parent = ParentLocation(locationPath); parent != null; parent = ParentLocation(parent))
            {
                section.inherited.Add(SectionAt(sectionPath, typeof(ConfigurationSection), parent));
            }
            return section;
        }

        static string ParentLocation(string location)
        {
            if (string.IsNullOrEmpty(location))
            {
                return null;
            }
            int slash = location.LastIndexOf('/');
            return slash < 0 ? "" : location.Substring(0, slash);
        }

        ConfigurationSection SectionAt(string sectionPath, Type sectionType, string location)
        {
            ConfigurationElement at = root;
            if (!string.IsNullOrEmpty(location))
            {
                at = new ConfigurationElement();
                at.Bind(this, "", null, root, "location");
                at.keyName = "path";
                at.keyValue = location;
            }
            string[] tags = sectionPath.Split('/');
            for (int i = 0; i < tags.Length - 1; i++)
            {
                ConfigurationElement group = new ConfigurationElement();
                group.Bind(this, "", null, at, tags[i]);
                at = group;
            }
            return ConfigurationElement.Create<ConfigurationSection>(sectionType, this, sectionPath, null, at, tags[tags.Length - 1]);
        }

        public void RemoveLocationPath(string locationPath)
        {
            List<XmlElement> locations = new List<XmlElement>();
            foreach (XmlNode child in Document.DocumentElement.ChildNodes)
            {
                XmlElement e = child as XmlElement;
                if (e != null && e.Name == "location" && string.Equals(e.GetAttribute("path"), locationPath, StringComparison.OrdinalIgnoreCase))
                {
                    locations.Add(e);
                }
            }
            foreach (XmlElement e in locations)
            {
                Document.DocumentElement.RemoveChild(e);
                Changed = true;
            }
        }

        /// <summary>
        /// Writes the file back when something changed; a file that cannot be opened for writing
        /// (held by another writer) gives FileLoadException, which the factory retries.
        /// </summary>
        internal void Save()
        {
            if (!Changed)
            {
                return;
            }
            try
            {
                using (FileStream stream = new FileStream(FilePath, FileMode.Create, FileAccess.Write, FileShare.None))
                {
                    Document.Save(stream);
                }
            }
            catch (IOException ex) when (!(ex is DirectoryNotFoundException))
            {
                throw new FileLoadException("Cannot write configuration file", FilePath, ex);
            }
            Changed = false;
        }
    }
}
