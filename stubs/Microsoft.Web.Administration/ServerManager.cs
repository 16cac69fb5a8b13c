// Stand-in for IIS's configuration library (Microsoft.Web.Administration): the server's sites,
// applications, virtual directories, bindings and application pools, read from and written to
// applicationHost.config, administration.config and the sites' web.config files.
using System;
using System.Collections.Generic;
using System.IO;

namespace Microsoft.Web.Administration
{
    public sealed class ServerManager : IDisposable
    {
        Configuration applicationHost, administration;
        readonly Dictionary<string, Configuration> webConfigurations = new Dictionary<string, Configuration>(StringComparer.OrdinalIgnoreCase);

        static string ConfigPath(string fileName)
        {
            return Path.Combine(Environment.SystemDirectory, @"inetsrv\config\" + fileName);
        }

        public Configuration GetApplicationHostConfiguration()
        {
            return applicationHost ?? (applicationHost = new Configuration(ConfigPath("applicationHost.config")));
        }

        public Configuration GetAdministrationConfiguration()
        {
            return administration ?? (administration = new Configuration(ConfigPath("administration.config")));
        }

        /// <summary>
        /// The web.config in the folder that serves the virtual path: the physical path of the
        /// deepest virtual directory above it, with the rest of the path appended.
        /// </summary>
        public Configuration GetWebConfiguration(string siteName, string virtualPath)
        {
            string path = "/" + virtualPath.Trim('/');
            string bestPath = null, folder = null;
            foreach (Application application in Sites[siteName].Applications)
            {
                foreach (VirtualDirectory directory in application.VirtualDirectories)
                {
                    string full = ("/" + (application.Path.Trim('/') + "/" + directory.Path.Trim('/')).Trim('/')).TrimEnd('/');
                    bool under = full == "" || string.Equals(path, full, StringComparison.OrdinalIgnoreCase) || path.StartsWith(full + "/", StringComparison.OrdinalIgnoreCase);
                    if (under && (bestPath == null || full.Length > bestPath.Length))
                    {
                        bestPath = full;
                        folder = Path.Combine(Environment.ExpandEnvironmentVariables(directory.PhysicalPath), path.Substring(full.Length).Trim('/'));
                    }
                }
            }
            string file = Path.GetFullPath(Path.Combine(folder, "web.config"));
            Configuration configuration;
            if (!webConfigurations.TryGetValue(file, out configuration))
            {
                webConfigurations[file] = configuration = new Configuration(file);
            }
            return configuration;
        }

        ConfigurationSection Section(string path)
        {
            return GetApplicationHostConfiguration().GetSection(path, typeof(ConfigurationSection));
        }

        public SiteCollection Sites
        {
            get { return (SiteCollection)Section("system.applicationHost/sites").GetCollection(typeof(SiteCollection)); }
        }

        /// <summary>
        /// This stub returns a plain ConfigurationElement, unlike Microsoft.Web.Administration,
        /// whose ServerManager.SiteDefaults is typed SiteDefaults.
        /// </summary>
        public ConfigurationElement SiteDefaults
        {
            get { return Section("system.applicationHost/sites").GetChildElement("siteDefaults"); }
        }

        public ApplicationPoolCollection ApplicationPools
        {
            get { return (ApplicationPoolCollection)Section("system.applicationHost/applicationPools").GetCollection(typeof(ApplicationPoolCollection)); }
        }

        public ApplicationPoolDefaults ApplicationPoolDefaults
        {
            get { return (ApplicationPoolDefaults)Section("system.applicationHost/applicationPools").GetChildElement("applicationPoolDefaults", typeof(ApplicationPoolDefaults)); }
        }

        /// <summary>
        /// Writes back each file that changed.
        /// </summary>
        public void CommitChanges()
        {
            List<Configuration> all = new List<Configuration>(webConfigurations.Values) { applicationHost, administration };
            foreach (Configuration configuration in all)
            {
                if (configuration != null)
                {
                    configuration.Save();
                }
            }
        }

        public void Dispose()
        {
            applicationHost = administration = null;
            webConfigurations.Clear();
        }
    }

    public sealed class SiteCollection : ConfigurationElementCollectionBase<Site>
    {
        public new Site this[string name]
        {
            get { return Find("name", name); }
        }
    }

    public sealed class Site : ConfigurationElement
    {
        public string Name
        {
            get { return (string)this["name"]; }
        }

        public ApplicationCollection Applications
        {
            get { return (ApplicationCollection)GetCollection(typeof(ApplicationCollection)); }
        }

        public BindingCollection Bindings
        {
            get { return (BindingCollection)GetCollection("bindings", typeof(BindingCollection)); }
        }
    }

    public sealed class ApplicationCollection : ConfigurationElementCollectionBase<Application>
    {
        public new Application this[string path]
        {
            get { return Find("path", path); }
        }
    }

    public sealed class Application : ConfigurationElement
    {
        public string Path
        {
            get { return (string)this["path"]; }
        }

        public VirtualDirectoryCollection VirtualDirectories
        {
            get { return (VirtualDirectoryCollection)GetCollection(typeof(VirtualDirectoryCollection)); }
        }
    }

    public sealed class VirtualDirectoryCollection : ConfigurationElementCollectionBase<VirtualDirectory>
    {
        public new VirtualDirectory this[string path]
        {
            get { return Find("path", path); }
        }
    }

    public sealed class VirtualDirectory : ConfigurationElement
    {
        public string Path
        {
            get { return (string)this["path"]; }
        }

        public string PhysicalPath
        {
            get { return (string)this["physicalPath"]; }
        }
    }

    public sealed class BindingCollection : ConfigurationElementCollectionBase<Binding>
    {
    }

    [Flags]
    public enum SslFlags
    {
        None = 0,
        Sni = 1,
        CentralCertStore = 2,
    }

    public sealed class Binding : ConfigurationElement
    {
        public SslFlags SslFlags
        {
            get { return (SslFlags)this["sslFlags"]; }
        }
    }

    public sealed class ApplicationPoolCollection : ConfigurationElementCollectionBase<ApplicationPool>
    {
        public new ApplicationPool this[string name]
        {
            get { return Find("name", name); }
        }
    }

    public enum ManagedPipelineMode
    {
        Integrated = 0,
        Classic = 1,
    }

    public class ApplicationPoolDefaults : ConfigurationElement
    {
        public ApplicationPoolProcessModel ProcessModel
        {
            get { return (ApplicationPoolProcessModel)GetChildElement("processModel", typeof(ApplicationPoolProcessModel)); }
        }

        public ApplicationPoolCpu Cpu
        {
            get { return (ApplicationPoolCpu)GetChildElement("cpu", typeof(ApplicationPoolCpu)); }
        }

        public ApplicationPoolRecycling Recycling
        {
            get { return (ApplicationPoolRecycling)GetChildElement("recycling", typeof(ApplicationPoolRecycling)); }
        }

        public ManagedPipelineMode ManagedPipelineMode
        {
            get { return (ManagedPipelineMode)this["managedPipelineMode"]; }
            set { this["managedPipelineMode"] = value; }
        }

        public string ManagedRuntimeVersion
        {
            get { return (string)this["managedRuntimeVersion"]; }
            set { this["managedRuntimeVersion"] = value; }
        }

        public bool Enable32BitAppOnWin64
        {
            get { return (bool)this["enable32BitAppOnWin64"]; }
            set { this["enable32BitAppOnWin64"] = value; }
        }
    }

    /// <summary>
    /// Here ApplicationPool derives from ApplicationPoolDefaults to share its properties. In
    /// Microsoft.Web.Administration both classes derive directly from ConfigurationElement, so an
    /// ApplicationPool is not an ApplicationPoolDefaults there.
    /// </summary>
    public sealed class ApplicationPool : ApplicationPoolDefaults
    {
    }

    public enum ProcessModelIdentityType
    {
        LocalSystem = 0,
        LocalService = 1,
        NetworkService = 2,
        SpecificUser = 3,
        ApplicationPoolIdentity = 4,
    }

    public enum IdleTimeoutAction
    {
        Terminate = 0,
        Suspend = 1,
    }

    public sealed class ApplicationPoolProcessModel : ConfigurationElement
    {
        public ProcessModelIdentityType IdentityType
        {
            get { return (ProcessModelIdentityType)this["identityType"]; }
            set { this["identityType"] = value; }
        }

        public TimeSpan IdleTimeout
        {
            get { return (TimeSpan)this["idleTimeout"]; }
            set { this["idleTimeout"] = value; }
        }

        public IdleTimeoutAction IdleTimeoutAction
        {
            get { return (IdleTimeoutAction)this["idleTimeoutAction"]; }
            set { this["idleTimeoutAction"] = value; }
        }

        public long MaxProcesses
        {
            get { return (long)this["maxProcesses"]; }
            set { this["maxProcesses"] = value; }
        }

        public string Password
        {
            get { return (string)this["password"]; }
            set { this["password"] = value; }
        }

        public bool PingingEnabled
        {
            get { return (bool)this["pingingEnabled"]; }
            set { this["pingingEnabled"] = value; }
        }

        public TimeSpan PingInterval
        {
            get { return (TimeSpan)this["pingInterval"]; }
            set { this["pingInterval"] = value; }
        }

        public TimeSpan PingResponseTime
        {
            get { return (TimeSpan)this["pingResponseTime"]; }
            set { this["pingResponseTime"] = value; }
        }

        public TimeSpan ShutdownTimeLimit
        {
            get { return (TimeSpan)this["shutdownTimeLimit"]; }
            set { this["shutdownTimeLimit"] = value; }
        }

        public TimeSpan StartupTimeLimit
        {
            get { return (TimeSpan)this["startupTimeLimit"]; }
            set { this["startupTimeLimit"] = value; }
        }

        public string UserName
        {
            get { return (string)this["userName"]; }
            set { this["userName"] = value; }
        }
    }

    public enum ProcessorAction
    {
        NoAction = 0,
        KillW3wp = 1,
        Throttle = 2,
        ThrottleUnderLoad = 3,
    }

    public sealed class ApplicationPoolCpu : ConfigurationElement
    {
        public ProcessorAction Action
        {
            get { return (ProcessorAction)this["action"]; }
            set { this["action"] = value; }
        }

        public long Limit
        {
            get { return (long)this["limit"]; }
            set { this["limit"] = value; }
        }

        public TimeSpan ResetInterval
        {
            get { return (TimeSpan)this["resetInterval"]; }
            set { this["resetInterval"] = value; }
        }

        public bool SmpAffinitized
        {
            get { return (bool)this["smpAffinitized"]; }
            set { this["smpAffinitized"] = value; }
        }

        public long SmpProcessorAffinityMask
        {
            get { return (long)this["smpProcessorAffinityMask"]; }
            set { this["smpProcessorAffinityMask"] = value; }
        }

        public long SmpProcessorAffinityMask2
        {
            get { return (long)this["smpProcessorAffinityMask2"]; }
            set { this["smpProcessorAffinityMask2"] = value; }
        }
    }

    public sealed class ApplicationPoolRecycling : ConfigurationElement
    {
        public ApplicationPoolPeriodicRestart PeriodicRestart
        {
            get { return (ApplicationPoolPeriodicRestart)GetChildElement("periodicRestart", typeof(ApplicationPoolPeriodicRestart)); }
        }
    }

    public sealed class ApplicationPoolPeriodicRestart : ConfigurationElement
    {
        public TimeSpan Time
        {
            get { return (TimeSpan)this["time"]; }
            set { this["time"] = value; }
        }

        public long Requests
        {
            get { return (long)this["requests"]; }
            set { this["requests"] = value; }
        }

        public long Memory
        {
            get { return (long)this["memory"]; }
            set { this["memory"] = value; }
        }

        public long PrivateMemory
        {
            get { return (long)this["privateMemory"]; }
            set { this["privateMemory"] = value; }
        }
    }
}
