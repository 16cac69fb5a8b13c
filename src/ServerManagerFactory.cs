/*
 * Wraps one process-wide Microsoft.Web.Administration ServerManager and hands out IIS
 * configuration objects from it: sites, application pools, applications, virtual directories, and
 * sections read from applicationHost.config, a web.config or administration.config. All instances
 * share static state: a reference count, the lazily built manager and a string-keyed cache of
 * configuration elements, so a lookup made through one instance is served from the cache to every
 * other. Callers take a reference with createInstance, read or change objects, call commit to
 * write the changes, and then Dispose. Both commit and the last Dispose discard the manager and
 * empty the cache, so objects fetched earlier must be fetched again. When useExclusiveTask was
 * called first, building the manager also takes a machine-wide named mutex, held until the manager
 * is discarded, and commit can back up applicationHost.config, check that the saved file still
 * parses as XML and copy the backup back if it does not.
 */
using System;
using System.Collections.Generic;
using Microsoft.Web.Administration;
using System.Runtime.InteropServices;
using System.Management;
using System.IO;
using psa.idna;
using System.Threading;
using System.Xml;

      internal sealed partial class ServerManagerFactory : IDisposable
        {
            /// <summary>
            /// Fetches the pool defaults from the manager once and serves later calls from the
            /// shared cache until the cache is cleared.
            /// </summary>
            public ApplicationPoolDefaults getApplicationPoolDefaults()
            {
                string key = "ApplicationPoolDefaults";
                if (!m_objectMap.ContainsKey(key))
                {
                    m_objectMap[key] = this.getManager().ApplicationPoolDefaults;
                }
                return (ApplicationPoolDefaults)m_objectMap[key];
            }

            /// <summary>
            /// Same caching pattern as the defaults: the collection object is read once per manager
            /// lifetime and kept under a fixed key.
            /// </summary>
            public ApplicationPoolCollection getApplicationPools()
            {
                string key = "ApplicationPoolCollection";
                if (!m_objectMap.ContainsKey(key))
                {
                    m_objectMap[key] = this.getManager().ApplicationPools;
                }
                return (ApplicationPoolCollection)m_objectMap[key];
            }

            /// <summary>
            /// Looks a pool up by name in the cached pool collection and caches a hit under
            /// "ApplicationPool:" plus the name, e.g. "ApplicationPool:MyPool".
            /// </summary>
            public ApplicationPool getApplicationPool(string name)
            {
                string key = String.Format("ApplicationPool:{0}", name);
                if (!m_objectMap.ContainsKey(key))
                {
                    ApplicationPool appPool = getApplicationPools()[name];
                    // A missing pool is returned as null without caching, so a pool added later is
                    // found on the next call instead of being hidden by a cached miss.
                    if (appPool == null) return appPool;
                    m_objectMap[key] = appPool;
                }
                return (ApplicationPool)m_objectMap[key];
            }

            /// <summary>
            /// Reads the section from applicationHost.config at global level;
            /// getGlobalSectionInternal caches it and throws if the section cannot be found.
            /// </summary>
            public ApplicationPoolsSection getApplicationPoolsSection()
            {
                string sectionPath = "system.applicationHost/applicationPools";
                return (ApplicationPoolsSection)this.getGlobalSectionInternal(sectionPath, typeof(ApplicationPoolsSection));
            }
            
            public ProxySection getProxySection()
            {
                string sectionPath = "system.webServer/proxy";
                return (ProxySection)this.getGlobalSectionInternal(sectionPath, typeof(ProxySection));
            }

            /// <summary>
            /// The key "Sites" has no colon, so removeKeysByPrefix("Site:") leaves the collection
            /// cached while dropping every single-site entry.
            /// </summary>
            public SiteCollection getSites()
            {
                string key = "Sites";
                if (!m_objectMap.ContainsKey(key))
                {
                    m_objectMap[key] = this.getManager().Sites;
                }
                return (SiteCollection)m_objectMap[key];
            }

            /// <summary>
            /// Finds a site by name in the cached collection; hits are cached under "Site:" plus
            /// the name, and a missing site returns null without being cached.
            /// </summary>
            public Site getSite(string name)
            {
                string key = String.Format("Site:{0}", name);
                if (!m_objectMap.ContainsKey(key))
                {
                    Site site = getSites()[name];
                    if (site == null) return site;
                    m_objectMap[key] = site;
                }
                return (Site)m_objectMap[key];
            }

            /// <summary>
            /// Normalizes the virtual path before building the key, so different spellings of one
            /// path share one cache entry, then looks the application up under its site.
            /// </summary>
            public Application getApplication(string siteName, string path)
            {
                string normalPath = Module1.normalizeVirtualPath(path);
                string key = String.Format("Application:{0}:{1}", siteName, normalPath);

                if (m_objectMap.ContainsKey(key))
                {
                    // A cached application is returned directly; removal methods and commit clear
                    // the cache so stale entries are not served afterwards.
                    return (Application)m_objectMap[key];
                }

                Site site = getSite(siteName);

                // An unknown site or application returns null and is not cached.
                if (site == null) return null;
                Application app = site.Applications[normalPath];
                if (app == null) return null;
                m_objectMap[key] = app;
                return app;
            }

            /// <summary>
            /// Finds the application that owns a virtual path by trying ever shorter prefixes of
            /// the path, longest first, and falling back to the site root application "/".
            /// </summary>
            public Application getParentApplicationForPath(string siteName, string path, bool ignoreSelf)
            {
                int maxPathLength;
                Application ownerApp = null;
                    
                // Leading and trailing separators are trimmed before splitting, so for "/a/b/c"
                // with '/' as a separator the components are a, b and c.
                string[] pathComponents = path.Trim(Module1.pathSeparatorChars()).Split(Module1.pathSeparatorChars());

                // With ignoreSelf the full path itself is skipped: for a/b/c the first candidate
                // is a/b, so any application found is a strict ancestor.
                if (ignoreSelf)
                {
                    maxPathLength = pathComponents.Length - 1;
                }
                else
                {
                    maxPathLength = pathComponents.Length;
                }

                // A single-component path with ignoreSelf gives zero here, which skips the loop
                // and goes straight to the root fallback.
                if (maxPathLength > 0)
                {
                    for (int i = maxPathLength; i > 0; i--)
                    {
                        // Prefixes are rebuilt with '/' whatever separator the input used; for i =
                        // 2 this yields a/b, which getApplication then normalizes.
                        string parentPath = String.Join("/", pathComponents, 0, i);
                        Application parentApp = this.getApplication(siteName, parentPath);

                        if (parentApp != null)
                        {
                            ownerApp = parentApp;
                            break;
                        }
                    }

                }
                // Reached when no prefix is an application; the result is still null if the site
                // or its root application does not exist.
                if (ownerApp == null)
                {
                    ownerApp = this.getApplication(siteName, "/");
                }
                return ownerApp;
            }

            /// <summary>
            /// Resolves a virtual path to its virtual directory object: finds the owning
            /// application, then looks the directory up by its path relative to that application.
            /// </summary>
            public VirtualDirectory getVirtualDirectory(string siteName, string path)
            {
                string normalPath = Module1.normalizeVirtualPath(path);
                string key = String.Format("VirtualDirectory:{0}:{1}", siteName, normalPath);

                if (m_objectMap.ContainsKey(key))
                {
                    return (VirtualDirectory)m_objectMap[key];
                }

                Application app = getParentApplicationForPath(siteName, normalPath, false);

                if (app == null) return null;
                // The directory collection is keyed by paths relative to the application, so the
                // full path is made relative to app.Path first; a null result means it could not
                // be expressed under that application.
                string rvdPath = Module1.getRelativeVirtualDirectoryPath(app.Path, normalPath);

                if (rvdPath == null) return null;
                VirtualDirectory vd = app.VirtualDirectories[rvdPath];
                
                // Misses are not cached, as in the other lookups.
                if (vd == null) return null;
                m_objectMap[key] = vd;
                return vd;
            }

            /// <summary>
            /// Returns the full virtual path of the nearest virtual directory above the given path,
            /// or the owning application's path when no directory lies between them.
            /// </summary>
            public string getParentVirtualDirectoryPath(string siteName, string path)
            {
                string relativePath;
                // The search begins at the parent, so a path never counts as its own parent; a
                // path without a parent gives null.
                string parentPath = Module1.getVirtualDirectoryParentPath(path);
                if (parentPath == null)
                {
                    return null;
                }
                Application ownerApp = getParentApplicationForPath(siteName, parentPath, false);
                if (ownerApp == null)
                {
                    return null;
                }
                relativePath = Module1.getRelativeVirtualDirectoryPath(ownerApp.Path, parentPath);
                if (!String.IsNullOrEmpty(relativePath))
                {
                    // Walks up inside the application one level at a time; the loop stops at "/"
                    // because the application root is handled by the return below.
                    while (relativePath != "/")
                    {
                        VirtualDirectory vd;
                        vd = ownerApp.VirtualDirectories[relativePath];
                        if (vd != null)
                        {
                            // The directory's path is relative to the application, so it is joined
                            // back onto app.Path to give a site-level virtual path.
                            return Module1.getChildVirtualDirectoryPath(ownerApp.Path, vd.Path);
                        }
                        // Moves one level up within the application-relative path; an empty or
                        // null result means the top was passed without a match.
                        relativePath = Module1.getVirtualDirectoryParentPath(relativePath);
                        if (String.IsNullOrEmpty(relativePath))
                        {
                           break;
                        }
                    }
                }
 

                // Nothing matched below the application root, so the application path itself is
                // the parent.
                return ownerApp.Path;
            }

            /// <summary>
            /// Maps a virtual path to an existing physical directory: the longest prefix that is a
            /// virtual directory supplies the physical root and the rest of the path is appended to
            /// it.
            /// </summary>
            public string getPhysicalDirPathFromVirtual(string siteName, string virtualPath)
            {
                string physicalPath = null;
                string normalVirtualPath = virtualPath.Trim(Module1.pathSeparatorChars());

                string[] pathComponents = normalVirtualPath.Split(Module1.pathSeparatorChars());
                int maxPathLength = pathComponents.Length;

                if (maxPathLength > 0)
                {
                    for (int i = maxPathLength; i > 0; i--)
                    {
                        string subPath = String.Join("/", pathComponents, 0, i);
                        // getVirtualDirectory goes through getParentApplicationForPath for each
                        // prefix, so a deep path may cost several lookups on first use; hits are
                        // cached for later calls.
                        VirtualDirectory vd = this.getVirtualDirectory(siteName, subPath);

                        if (vd != null)
                        {
                            // For a/b/c with a directory at a/b, the part below the prefix, c, is
                            // trimmed and appended to that directory's physical path.
                            string rvdPath = Module1.trimDirectoryPath(Module1.getRelativeVirtualDirectoryPath(subPath, normalVirtualPath));
                            physicalPath = Path.Combine(vd.PhysicalPath, rvdPath);
                            break;
                        }
                    }
                }

                // No prefix matched, so the whole trimmed path is appended to the physical path of
                // the site's root directory.
                if (physicalPath == null)
                {
                    VirtualDirectory vdRoot = this.getVirtualDirectory(siteName, "/");
                    if (vdRoot == null) return null;
                    physicalPath = Path.Combine(vdRoot.PhysicalPath, normalVirtualPath);
                }

                // Returns null rather than a path when the mapped directory does not exist on
                // disk.
                if (!Directory.Exists(physicalPath))
                {
                    return null;
                }

                return Module1.normalizePhysicalPath(physicalPath);
            }
                        
            /// <summary>
            /// Maps a physical directory back to a virtual path by scanning the site's virtual
            /// directories for one whose physical path contains the target.
            /// </summary>
            public string getVirtualDirPathFromPhysical(string siteName, string physicalPath)
            {
                Site site = getSite(siteName);

                string normalPhysicalPath = Module1.normalizePhysicalPath(physicalPath);

                // A nonexistent directory gives null before any virtual directory is examined.
                if (!Directory.Exists(normalPhysicalPath))
                {
                    return null;
                }

                // Each pair holds a virtual directory path in First and its physical path in
                // Second; the first pair in list order that yields a result wins.
                List<StringPair> vds = Module1.getAllVirtualDirectoryPaths(site);

                foreach (StringPair p in vds)
                {
                    // Null means the target is not under this directory's physical path; an empty
                    // string means it is that directory itself.
                    string relativePhysicalDirPath = Module1.getRelativePhysicalDirectoryPath(Module1.normalizePhysicalPath(p.Second), normalPhysicalPath); 
                    if (relativePhysicalDirPath != null)
                    {
                        if (String.IsNullOrEmpty(relativePhysicalDirPath))
                        {
                            return p.First; // this is already a virtual dir path
                        }
                        else
                        {
                            VirtualDirectory vd = null;

                            string[] pathComponents = relativePhysicalDirPath.Split(Module1.pathSeparatorChars());
                            // Tries candidate virtual paths below p.First from deepest to
                            // shallowest: for a relative path x\y, first p.First plus x/y, then
                            // p.First plus x.
                            for (int i = pathComponents.Length; i > 0; i--)
                            {
                                // Relative physical components are rejoined with '/' to form a
                                // virtual sub-path.
                                string subPath = String.Join("/", pathComponents, 0, i);
                                string candidatePath = Module1.getChildVirtualDirectoryPath(p.First, subPath);

                                vd = getVirtualDirectory(siteName, candidatePath);
                                // A candidate that is a virtual directory of its own ends the
                                // search for this pair without a result, and the scan goes on with
                                // the next pair, which may be that nested directory.
                                if (vd != null)
                                {
                                    break;
                                }
                            }

                            if (vd == null)
                            {
                                // No nested directory covers the target, so the result is the
                                // pair's virtual path with the relative physical path appended,
                                // then normalized.
                                return Module1.normalizeVirtualPath(Module1.getChildVirtualDirectoryPath(p.First, relativePhysicalDirPath));
                            }

                        }
                    }
                }

                // No virtual directory of the site contains the directory.
                return null;
            }

            /// <summary>
            /// Location-scoped getters pass the location to getSectionInternal, which caches each
            /// section and location pair separately and throws when the section is not found.
            /// </summary>
            public AnonymousAuthenticationSection getAnonymousAuthenticationSection(string location)
            {
                string sectionPath = "system.webServer/security/authentication/anonymousAuthentication";
                return (AnonymousAuthenticationSection)this.getSectionInternal(sectionPath, typeof(AnonymousAuthenticationSection), location);
            }


            public WindowsAuthenticationSection getWindowsAuthenticationSection(string location)
            {
                string sectionPath = "system.webServer/security/authentication/windowsAuthentication";
                return (WindowsAuthenticationSection)this.getSectionInternal(sectionPath, typeof(WindowsAuthenticationSection), location);
            }

            public BasicAuthenticationSection getBasicAuthenticationSection(string location)
            {
                string sectionPath = "system.webServer/security/authentication/basicAuthentication";
                return (BasicAuthenticationSection)this.getSectionInternal(sectionPath, typeof(BasicAuthenticationSection), location);
            }

            public HttpRedirectSection getHttpRedirectSection(string location)
            {
                string sectionPath = "system.webServer/httpRedirect";
                return (HttpRedirectSection)this.getSectionInternal(sectionPath, typeof(HttpRedirectSection), location);
            }

            public DefaultDocumentSection getDefaultDocumentSection(string location)
            {
                string sectionPath = "system.webServer/defaultDocument";
                return (DefaultDocumentSection)this.getSectionInternal(sectionPath, typeof(DefaultDocumentSection), location);
            }

            /// <summary>
            /// Global and location variants of the same section use different cache prefixes, so
            /// they come back as separate objects.
            /// </summary>
            public HttpErrorSection getGlobalHttpErrorSection()
            {
                string sectionPath = "system.webServer/httpErrors";
                return (HttpErrorSection)this.getGlobalSectionInternal(sectionPath, typeof(HttpErrorSection));
            }

            public HttpErrorSection getHttpErrorSection(string location)
            {
                string sectionPath = "system.webServer/httpErrors";
                return (HttpErrorSection)this.getSectionInternal(sectionPath, typeof(HttpErrorSection), location);
            }

            /// <summary>
            /// Reads the section through the web.config of the given site and virtual path instead
            /// of applicationHost.config; the cache key includes all four arguments.
            /// </summary>
            public HttpErrorSection getHttpErrorSectionWebconfig(string siteName , string virtualPath , string location)
            {
                string sectionPath = "system.webServer/httpErrors";
                return (HttpErrorSection)this.getSectionInternalWebconfig(siteName , virtualPath , sectionPath, typeof(HttpErrorSection), location);
            }

            public StaticContentSection getStaticContentSection(string location)
            {
                string sectionPath = "system.webServer/staticContent";
                return (StaticContentSection)this.getSectionInternal(sectionPath, typeof(StaticContentSection), location);
            }

            public SecurityAccessSection getSecurityAccessSection(string location)
            {
                string sectionPath = "system.webServer/security/access";
                return (SecurityAccessSection)this.getSectionInternal(sectionPath, typeof(SecurityAccessSection), location);
            }

            public AspSection getAspSection(string location)
            {
                string sectionPath = "system.webServer/asp";
                return (AspSection)this.getSectionInternal(sectionPath, typeof(AspSection), location);
            }

            public HttpLoggingSection getHttpLoggingSection(string location)
            {
                string sectionPath = "system.webServer/httpLogging";
                return (HttpLoggingSection)this.getSectionInternal(sectionPath, typeof(HttpLoggingSection), location);
            }

            public DirectoryBrowseSection getDirectoryBrowseSection(string location)
            {
                string sectionPath = "system.webServer/directoryBrowse";
                return (DirectoryBrowseSection)this.getSectionInternal(sectionPath, typeof(DirectoryBrowseSection), location);
            }

            public IsapiFilterSection getIsapiFilterSection(string location)
            {
                string sectionPath = "system.webServer/isapiFilters";
                return (IsapiFilterSection)this.getSectionInternal(sectionPath, typeof(IsapiFilterSection), location);
            }

            public HttpProtocolSection getHttpProtocolSection(string location)
            {
                string sectionPath = "system.webServer/httpProtocol";
                return (HttpProtocolSection)this.getSectionInternal(sectionPath, typeof(HttpProtocolSection), location);
            }

            public WebDavAuthoringSection getWebDavAuthoringSection(string location)
            {
                string sectionPath = "system.webServer/webdav/authoring";
                return (WebDavAuthoringSection)this.getSectionInternal(sectionPath, typeof(WebDavAuthoringSection), location);
            }

            public WebDavAuthoringRulesSection getWebDavAuthoringRulesSection(string location)
            {
                string sectionPath = "system.webServer/webdav/authoringRules";
                return (WebDavAuthoringRulesSection)this.getSectionInternal(sectionPath, typeof(WebDavAuthoringRulesSection), location);
            }

            public RequestFilteringSection getRequestFilteringSection(string location)
            {
                string sectionPath = "system.webServer/security/requestFiltering";
                return (RequestFilteringSection)this.getSectionInternal(sectionPath, typeof(RequestFilteringSection), location);
            }

            public IpSecuritySection getIpSecuritySection(string location)
            {
                string sectionPath = "system.webServer/security/ipSecurity";
                return (IpSecuritySection)this.getSectionInternal(sectionPath, typeof(IpSecuritySection), location);
            }

            public DynamicIpSecuritySection getDynamicIpSecuritySection(string location)
            {
                string sectionPath = "system.webServer/security/dynamicIpSecurity";
                return (DynamicIpSecuritySection)this.getSectionInternal(sectionPath, typeof(DynamicIpSecuritySection), location);
            }

            public ModulesSection getModulesSection(string location)
            {
                string sectionPath = "system.webServer/modules";
                return (ModulesSection)this.getSectionInternal(sectionPath, typeof(ModulesSection), location);
            }

            public DirectoryBrowseSection getDirectoryBrowseSectionWebconfig(string siteName ,string virtualPath, string location)
            {
                string sectionPath = "system.webServer/directoryBrowse";
                return (DirectoryBrowseSection)this.getSectionInternalWebconfig(siteName , virtualPath , sectionPath, typeof(DirectoryBrowseSection), location);
            }

            public RewriteRuleSection getRewriteRuleSectionWebconfig(string siteName ,string virtualPath, string location)
            {
                string sectionPath = "system.webServer/rewrite/rules";
                return (RewriteRuleSection)this.getSectionInternalWebconfig(siteName , virtualPath , sectionPath, typeof(RewriteRuleSection), location);
            }

            public RewriteOutboundRuleSection getRewriteOutboundRuleSectionWebconfig(string siteName ,string virtualPath, string location)
            {
                string sectionPath = "system.webServer/rewrite/outboundRules";
                return (RewriteOutboundRuleSection)this.getSectionInternalWebconfig(siteName, virtualPath, sectionPath, typeof(RewriteOutboundRuleSection), location);
            }

            public IsapiFilterSection getGlobalIsapiFilterSection()
            {
                string sectionPath = "system.webServer/isapiFilters";
                return (IsapiFilterSection)this.getGlobalSectionInternal(sectionPath, typeof(IsapiFilterSection));
            }

            public StaticContentSection getGlobalStaticContentSection()
            {
                string sectionPath = "system.webServer/staticContent";
                return (StaticContentSection)this.getGlobalSectionInternal(sectionPath, typeof(StaticContentSection));
            }

            public BasicAuthenticationSection getGlobalBasicAuthenticationSection()
            {
                string sectionPath = "system.webServer/security/authentication/basicAuthentication";
                return (BasicAuthenticationSection)this.getGlobalSectionInternal(sectionPath, typeof(BasicAuthenticationSection));
            }
            
            public AnonymousAuthenticationSection getGlobalAnonymousAuthenticationSection()
            {
                string sectionPath = "system.webServer/security/authentication/anonymousAuthentication";
                return (AnonymousAuthenticationSection)this.getGlobalSectionInternal(sectionPath, typeof(AnonymousAuthenticationSection));
            }
            
            public AspSection getGlobalAspSection()
            {
                string sectionPath = "system.webServer/asp";
                return (AspSection)this.getGlobalSectionInternal(sectionPath, typeof(AspSection));
            }
            
            public IsapiCgiRestrictionSection getGlobalIsapiCgiRestrictionSection()
            {
                string sectionPath = "system.webServer/security/isapiCgiRestriction";
                return (IsapiCgiRestrictionSection)this.getGlobalSectionInternal(sectionPath, typeof(IsapiCgiRestrictionSection));
            }

            public RequestFilteringSection getGlobalRequestFilteringSection()
            {
                string sectionPath = "system.webServer/security/requestFiltering";
                return (RequestFilteringSection)this.getGlobalSectionInternal(sectionPath, typeof(RequestFilteringSection));
            }

            public FastCgiSection getFastCgiSection()
            {
                string sectionPath = "system.webServer/fastCgi";
                return (FastCgiSection)this.getGlobalSectionInternal(sectionPath, typeof(FastCgiSection));
            }

            public CgiSection getCgiSection(string location)
            {
                string sectionPath = "system.webServer/cgi";
                return (CgiSection)this.getSectionInternal(sectionPath, typeof(CgiSection), location);
            }

            public ServerRuntimeSection getServerRuntimeSection(string location)
            {
                string sectionPath = "system.webServer/serverRuntime";
                return (ServerRuntimeSection)this.getSectionInternal(sectionPath, typeof(ServerRuntimeSection), location);
            }
            

            public HandlerSection getHandlerSection(string location)
            {
                string sectionPath = "system.webServer/handlers";
                return (HandlerSection)this.getSectionInternal(sectionPath, typeof(HandlerSection), location);
            }

            public HandlerSection getGlobalHandlerSection()
            {
                string sectionPath = "system.webServer/handlers";
                return (HandlerSection)this.getGlobalSectionInternal(sectionPath, typeof(HandlerSection));
            }
            
            /// <summary>
            /// Management sections come from administration.config through
            /// getAdministrationGlobalSectionInternal, cached under their own prefix.
            /// </summary>
            public ManagementAuthorizationSection getManagementAuthorizationSection()
            {
                string sectionPath = "system.webServer/management/authorization";
                return (ManagementAuthorizationSection)this.getAdministrationGlobalSectionInternal(sectionPath, typeof(ManagementAuthorizationSection));
            }

            public ManagementDelegationSection getManagementDelegationSection()
            {
                string sectionPath = "system.webServer/management/delegation";
                return (ManagementDelegationSection)this.getAdministrationGlobalSectionInternal(sectionPath, typeof(ManagementDelegationSection));
            }

            public RewriteAllowedServerVariablesSection getRewriteAllowedServerVariablesSection(string location)
            {
                string sectionPath = "system.webServer/rewrite/allowedServerVariables";
                return (RewriteAllowedServerVariablesSection)this.getSectionInternal(sectionPath, typeof(RewriteAllowedServerVariablesSection), location);
            }

            public RewriteRuleSection getRewriteRuleSection(string location)
            {
                string sectionPath = "system.webServer/rewrite/rules";
                return (RewriteRuleSection)this.getSectionInternal(sectionPath, typeof(RewriteRuleSection), location);
            }

            public RewriteOutboundRuleSection getRewriteOutboundRuleSection(string location)
            {
                string sectionPath = "system.webServer/rewrite/outboundRules";
                return (RewriteOutboundRuleSection)this.getSectionInternal(sectionPath, typeof(RewriteOutboundRuleSection), location);
            }


            #region FTP

            public FtpFirewallSupportSection getFtpFirewallSupportSection()
            {
                string sectionPath = "system.ftpServer/firewallSupport";
                return (FtpFirewallSupportSection)this.getGlobalSectionInternal(sectionPath, typeof(FtpFirewallSupportSection));
            }

            /// <summary>
            /// Not cached: each call reads the FTP authorization section for the given location
            /// again from the current manager.
            /// </summary>
            public FtpAuthorizationCollection getFtpAuthorizationCollection(string name)
            {
                return (FtpAuthorizationCollection)this.getManager().GetApplicationHostConfiguration().GetSection("system.ftpServer/security/authorization", name).GetCollection(typeof(FtpAuthorizationCollection));
            }

            /// <summary>
            /// Walks down the site's ftpServer element to its sessions collection; none of the FTP
            /// element getters that take a site or element go through the cache.
            /// </summary>
            public FtpSessionsCollection getFtpSessionCollection(Site el)
            {
                return (FtpSessionsCollection)el.GetChildElement("ftpServer").GetChildElement("sessions").GetCollection(typeof(FtpSessionsCollection));
            }

            /// <summary>
            /// Server-level FTP basic authentication settings are taken from the site defaults
            /// element, through the same path getAuthenticationElement uses for a site.
            /// </summary>
            public BasicAuthenticationElement getFtpGlobalBasicAuthenticationElement()
            {
                ConfigurationElement conf = this.getManager().SiteDefaults;
                return getAuthenticationElement(conf).BasicAuthentication;
            }

            /// <summary>
            /// Accepts any configuration element that has an ftpServer child, such as a Site or the
            /// site defaults.
            /// </summary>
            public AuthenticationElement getAuthenticationElement(ConfigurationElement el)
            {
                return (AuthenticationElement)el.GetChildElement("ftpServer").GetChildElement("security").GetChildElement("authentication", typeof(AuthenticationElement));
            }

            public UserIsolationElement getUserIsolationElement(Site el)
            {
                return (UserIsolationElement)el.GetChildElement("ftpServer").GetChildElement("userIsolation", typeof(UserIsolationElement));
            }

            public FtpSslElement getFtpSslElement(Site el)
            {
                return (FtpSslElement)el.GetChildElement("ftpServer").GetChildElement("security").GetChildElement("ssl", typeof(FtpSslElement));
            }

            public FtpLogFileElement getFtpLogFileElement(Site el)
            {
                return (FtpLogFileElement)el.GetChildElement("ftpServer").GetChildElement("logfile", typeof(FtpLogFileElement));
            }

            public FtpServerElement getFtpServerElement(Site el)
            {
                return (FtpServerElement)el.GetChildElement("ftpServer", typeof(FtpServerElement));
            }

            public FtpConnectionsElement getFtpConnectionsElement(Site el)
            {
                return (FtpConnectionsElement)el.GetChildElement("ftpServer").GetChildElement("connections", typeof(FtpConnectionsElement));
            }

            public FtpMessagesElement getFtpMessageElement(Site el)
            {
                return (FtpMessagesElement)el.GetChildElement("ftpServer").GetChildElement("messages", typeof(FtpMessagesElement));
            }

            /// <summary>
            /// Unlike the element getters above, this FTP section is global and goes through the
            /// cache.
            /// </summary>
            public FtpCachingSection getFtpCachingSection()
            {
                string sectionPath = "system.ftpServer/caching";
                return (FtpCachingSection)this.getGlobalSectionInternal(sectionPath, typeof(FtpCachingSection));
            }

            #endregion

            #region Caching
            public CachingSection getCachingSection(string location)
            {
                string sectionPath = "system.webServer/caching";
                return (CachingSection)this.getSectionInternal(sectionPath, typeof(CachingSection), location);
            }
            #endregion

            #region FREB

            public TraceProviderDefinitionsSection getTraceProviderDefinitionsSection()
            {
                string sectionPath = "system.webServer/tracing/traceProviderDefinitions";
                return (TraceProviderDefinitionsSection)this.getGlobalSectionInternal(sectionPath, typeof(TraceProviderDefinitionsSection));
            }

            /// <summary>
            /// Reads failed request tracing rules from the web.config of a site path, cached per
            /// site, path, section and location.
            /// </summary>
            public TraceFailedRequestsSection getTraceFailedRequestsSectionWebconfig(string siteName ,string virtualPath, string location)
            {
                string sectionPath = "system.webServer/tracing/traceFailedRequests";
                return (TraceFailedRequestsSection)this.getSectionInternalWebconfig(siteName, virtualPath, sectionPath, typeof(TraceFailedRequestsSection), location);
            }

            #endregion


            #region ModSecurity

            public ModSecuritySection getGlobalModSecuritySection()
            {
                string sectionPath = "system.webServer/ModSecurity";
                return (ModSecuritySection)this.getGlobalSectionInternal(sectionPath, typeof(ModSecuritySection));
            }

            public ModSecuritySection getModSecuritySection(string location)
            {
                string sectionPath = "system.webServer/ModSecurity";
                return (ModSecuritySection)this.getSectionInternal(sectionPath, typeof(ModSecuritySection), location);
            }
            #endregion
            

            #region Client Certificate Mapping

            public IisClientCertificateMappingAuthenticationSection getIisClientCertificateMappingAuthenticationSection(string location)
            {
                string sectionPath = "system.webServer/security/authentication/iisClientCertificateMappingAuthentication";
                return (IisClientCertificateMappingAuthenticationSection)this.getSectionInternal(sectionPath, typeof(IisClientCertificateMappingAuthenticationSection), location);
            }

            #endregion


            /// <summary>
            /// For each virtual directory found under parentPath in the application, drops its
            /// location configuration from applicationHost.config and then removes the directory
            /// itself.
            /// </summary>
            public void removeVirtualDirectoriesInApplication(string siteName, Application app, string parentPath)
            {
                foreach (VirtualDirectory vd in Module1.getVirtualDirectoriesInApplication(app, parentPath))
                {
                    Module1.logmsg("removing virtual directory " + vd.Path + " from application: " + app.Path);
                    // remove location info
                    string locationPath = Module1.getChildVirtualDirectoryPath(app.Path, vd.Path);
                    string location = Module1.makeLocation(siteName, locationPath);
                    getManager().GetApplicationHostConfiguration().RemoveLocationPath(location);

                    // remove virtual directory
                    app.VirtualDirectories.Remove(vd);
                }
                // Cached objects may point at removed elements, so the whole cache is cleared once
                // the removals are done.
                this.cleanupCache();
            }

            /// <summary>
            /// Removes each application under parentPath together with its location configuration
            /// and its virtual directories, removing the directories before the application that
            /// holds them.
            /// </summary>
            public void removeApplications(Site site, string parentPath)
            {
                foreach (Application app in Module1.getApplicationsInSite(site, parentPath))
                {
                    Module1.logmsg("removing application " + app.Path);

                    // remove location info
                    string location = Module1.makeLocation(site.Name, app.Path);
                    getManager().GetApplicationHostConfiguration().RemoveLocationPath(location);

                    // remove virtual directories in the application
                    this.removeVirtualDirectoriesInApplication(site.Name, app, "/");
                    
                    // remove the application
                    site.Applications.Remove(app);
                }
                this.cleanupCache();
            }

            /// <summary>
            /// Removes configuration for the given location path from applicationHost.config; the
            /// change is written only by commit and the cache is left as it is.
            /// </summary>
            public void removeLocationConfiguration(string location)
            {
                getManager().GetApplicationHostConfiguration().RemoveLocationPath(location);
            }

            /// <summary>
            /// Drops one cache entry; a key that is not present is ignored without logging.
            /// </summary>
            public void removeKey(string key)
            {
                if (m_objectMap.Remove(key))
                {
                    Module1.logmsg(String.Format("Object with key '{0}' was removed", key));
                }
            }

            /// <summary>
            /// Keys are collected first and removed afterwards because a Dictionary cannot be
            /// changed while its keys are enumerated; e.g. the prefix
            /// "section:system.webServer/asp:" drops that section for every location.
            /// </summary>
            public void removeKeysByPrefix(string keyPrefix)
            {
                List<string> removeKeys = new List<string>();
                
                foreach (string key in m_objectMap.Keys)
                {
                    if (key.StartsWith(keyPrefix))
                    {
                        removeKeys.Add(key);
                    }
                }
                
                foreach(string key in removeKeys)
                {
                    this.removeKey(key);
                }
            }

            /// <summary>
            /// Logs every cached entry and empties the cache but keeps the manager, so later
            /// lookups read fresh objects from the same manager with its pending changes.
            /// </summary>
            public void cleanupCache()
            {
                Module1.logmsg("cleanupCache()");
                // Each entry is a key and value pair, so the log line shows both.
                foreach (object o in m_objectMap)
                {
                    Module1.logmsg("Object in cache: " + o.ToString());
                }
                m_objectMap.Clear();
            }

            /// <summary>
            /// Writes pending changes, retrying while the write keeps failing with a load error,
            /// optionally checks the saved file, and in every case discards the manager and cache
            /// afterwards.
            /// </summary>
            public void commit()
            {

                Exception exDelay = null;
                Exception exCorruption = null;

                // Without a manager nothing was read or changed, so there is nothing to write.
                if (m_manager != null)
                {
                    Module1.logmsg("ServerManagerFactory::commit()");
                    string appHostConfigBackup = null;

                    // The backup is made before writing so that a file left unparseable by the
                    // write can be replaced with its previous content.
                    if (Module1.isValidateAppHostConfig())
                    {
                        appHostConfigBackup = this.backupAppHostConfig();
                    }
                    try
                    {
                        // Up to 200 attempts with 300 ms pauses, about a minute in all; only
                        // FileLoadException is retried, and any other exception leaves the loop at
                        // once and runs the finally block.
                        for (int i = 0; i < 200; i++)
                        {
                            try
                            {
                                m_manager.CommitChanges();
                                Module1.logmsg("ServerManagerFactory::commit() changes commited");
                                break;
                            }
                            catch (FileLoadException ex)
                            {
                                exDelay = ex;
                                // The last attempt rethrows the original exception instead of
                                // sleeping again.
                                if (i == 199)
                                {
                                    throw;
                                }

                                Module1.logmsg("Exception occured: " + Module1.getExceptionMessage(exDelay));
                                Thread.Sleep(300);
                            }
                        }

                        // A backup path exists only when validation is enabled, so the check runs
                        // only in that case.
                        if (appHostConfigBackup != null)
                        {
                            try
                            {
                                validateAppHostConfig();
                            }
                            catch (Exception ex)
                            {
                                // The file is restored from the backup and the failure is reported
                                // as a new exception that carries the parse error as its inner
                                // exception.
                                exCorruption = ex;

                                // try to fix corruption
                                this.restoreAppHostConfig(appHostConfigBackup);

                                throw new Exception("applicationHost.config file corruption detected.", exCorruption);
                            }
                        }

                    }

                    finally
                    {
                        // Runs on success and failure alike: the backup is deleted and the manager
                        // disposed, which also releases the exclusive mutex and empties the cache,
                        // so every object fetched before commit is stale.
                        this.removeAppHostConfigBackup(appHostConfigBackup);
                        this.invalidate();
                    }
                }
            }

            /// <summary>
            /// Disposes the manager, releases the exclusive mutex and clears the cache; with no
            /// manager it does nothing, so a repeated call has no effect.
            /// </summary>
            public void invalidate()
            {
                if (m_manager != null)
                {
                    Module1.logmsg("ServerManagerFactory::invalidate()");
                    m_manager.Dispose();
                    m_manager = null;
                    invalidateExclusiveTask();

                    foreach (object o in m_objectMap)
                    {
                        Module1.logmsg("Object in cache: " + o.ToString());
                    }
                    m_objectMap.Clear();
                }
            }

            /// <summary>
            /// Takes effect when the next manager is built, because createExclusiveTask runs only
            /// from getManager when no manager exists.
            /// </summary>
            public void useExclusiveTask()
            {
                m_useExclusiveTask = true;
            }

            
            /// <summary>
            /// Every instance counts as one reference to the shared static manager and cache.
            /// </summary>
            private ServerManagerFactory()
            {
                // increment our ref. count and check if the table needs to be set up
                ++m_refCount;
                Module1.logmsg("ServerManagerFactory::ServerManagerFactory() called, current count: " + m_refCount);
                // The cache is created on the first construction and reused by every later
                // instance.
                if (m_objectMap == null)
                {
                    m_objectMap = new Dictionary<string, ConfigurationElement>();
                }
            }

            /// <summary>
            /// Each call gives a new reference to the shared manager and cache; Dispose releases it.
            /// </summary>
            public static ServerManagerFactory createInstance()
            {
                return new ServerManagerFactory();
            }

            /// <summary>
            /// The last reference released invalidates the shared manager.
            /// </summary>
            private void releaseInstance()
            {
                // Each Dispose decrements once, so each instance should be disposed exactly once
                // for the count to reach zero when the last user is done.
                --m_refCount;
                Module1.logmsg("ServerManagerFactory::releaseInstance() called, current count: " + m_refCount);
                if (m_refCount == 0)
                {
                    // Disposes the manager without committing, so changes not passed to commit are
                    // not written on this path.
                    this.invalidate();
                }
            }
            

            /// <summary>
            /// Builds the manager on first use after each invalidate; the mutex is taken before the
            /// manager is constructed, so configuration is read only while the lock is held.
            /// </summary>
            private ServerManager getManager()
            {
                if (m_manager == null)
                {
                    // If taking the mutex throws, no manager is created and the next call tries
                    // again.
                    createExclusiveTask();
                    m_manager = new ServerManager();
                    Module1.logmsg("Web::Administration::ServerManager constructed");
                }

                return m_manager;
            }

            /// <summary>
            /// Caches sections read from applicationHost.config under "section:", the section path,
            /// a colon and the location; a null location formats as an empty string, so null and ""
            /// share one entry.
            /// </summary>
            private ConfigurationElement getSectionInternal(string sectionPath, Type sectionType, string location)
            {
                string key = String.Format("section:{0}:{1}", sectionPath, location);

                if (!m_objectMap.ContainsKey(key))
                {
                    ConfigurationSection cs = getManager().GetApplicationHostConfiguration().GetSection(sectionPath, sectionType, location);

                    // A missing section is an error, not a null result, so the typed getters never
                    // return null.
                    if (cs == null)
                    {
                        throw new Exception("Unable to find section: " + sectionPath + " for location: " + location);
                    }

                    m_objectMap[key] = cs;
                }

                return m_objectMap[key];
            }

            private ConfigurationElement getSectionInternalWebconfig(string siteName , string virtualPath , string sectionPath, Type sectionType, string location)
            {
                // The virtual path goes into the key as given, without normalization, so different
                // spellings of one path get separate cache entries.
                string key = String.Format("webconfigsection:{0}:{1}:{2}:{3}", siteName, virtualPath, sectionPath, location);

                if (!m_objectMap.ContainsKey(key))
                {
                    
                    ConfigurationSection cs = getManager().GetWebConfiguration(siteName , virtualPath).GetSection(sectionPath, sectionType, location);
                    if (cs == null)
                    {
                        throw new Exception("Unable to find section: " + sectionPath + " for location: " + location + " of site: "+ siteName + " with virtual path: "+ virtualPath);
                    }
                    m_objectMap[key] = cs;
                
                }

                return m_objectMap[key];
            }

            /// <summary>
            /// Global sections have no location, so one cache entry per section path serves every
            /// caller.
            /// </summary>
            private ConfigurationElement getGlobalSectionInternal(string sectionPath, Type sectionType)
            {
                string key = String.Format("globalSection:{0}", sectionPath);

                if (!m_objectMap.ContainsKey(key))
                {
                    ConfigurationSection cs = getManager().GetApplicationHostConfiguration().GetSection(sectionPath, sectionType);

                    if (cs == null)
                    {
                        throw new Exception("Unable to find global section:" + sectionPath);
                    }

                    m_objectMap[key] = cs;

                }

                return m_objectMap[key];
            }

            /// <summary>
            /// Same pattern as the global sections, but read from administration.config and keyed
            /// with its own prefix.
            /// </summary>
            private ConfigurationElement getAdministrationGlobalSectionInternal(string sectionPath, Type sectionType)
            {
                string key = String.Format("administrationGlobalSection:{0}", sectionPath);

                if (!m_objectMap.ContainsKey(key))
                {
                    ConfigurationSection cs = getManager().GetAdministrationConfiguration().GetSection(sectionPath, sectionType);

                    if (cs == null)
                    {
                        throw new Exception("Unable to find administration global section:" + sectionPath);
                    }

                    m_objectMap[key] = cs;

                }

                return m_objectMap[key];
            }

            /// <summary>
            /// Acquires the named machine-wide mutex only when exclusive mode is on and no handle
            /// is already held.
            /// </summary>
            private void createExclusiveTask()
            {
                if (m_useExclusiveTask && m_exclusiveTask == null)
                {
                    Module1.logmsg("ServerManagerFactory::createExclusiveTask()");
                    // The Global prefix places the name in the global namespace, so processes in
                    // other sessions contend for the same mutex; it is created unowned and then
                    // waited on.
                    m_exclusiveTask = new Mutex(false, "Global\\{84D6D206-3ADB-41de-BD3F-AD3606673FCF}");
                    Module1.logmsg("Exclusive task mutex created");
                    try
                    {
                        // Waits without a timeout, blocking until the current holder releases the
                        // mutex.
                        m_exclusiveTask.WaitOne();
                        Module1.logmsg("Exclusive task mutex locked");
                    }

                    catch (AbandonedMutexException)
                    {
                        Module1.logmsg("Exclusive task mutex is abandoned");
                        // mutex taken successfully otherwise
                    }

                    catch (Exception)
                    {
                        // Any other failure disposes the handle and clears the field so a later
                        // call can try again, then rethrows.
                        if (m_exclusiveTask != null)
                        {
                            m_exclusiveTask.Dispose();
                        }
                        m_exclusiveTask = null;
                        throw;
                    }
                }
            }


            /// <summary>
            /// Releases and disposes the mutex; a failed release, such as from a thread that does
            /// not own it, is only logged so that invalidate can finish.
            /// </summary>
            private void invalidateExclusiveTask()
            {
                if (m_exclusiveTask != null)
                {
                    Module1.logmsg("ServerManagerFactory::invalidateExclusiveTask()");
                    try
                    {
                        m_exclusiveTask.ReleaseMutex();
                        Module1.logmsg("Exclusive task mutex released");
                    }
                    catch (Exception ex)
                    {
                        Module1.logmsg(String.Format("Unable to release exclusive task mutex: {0}", ex.Message));
                    }
                    
                    m_exclusiveTask.Dispose();
                    m_exclusiveTask = null;
                }
            }

            private string getAppHostConfigPath()
            {
                // Environment.SystemDirectory is the Windows system folder, so the file is found
                // in its inetsrv\config subfolder.
                return Path.Combine(Environment.SystemDirectory, @"inetsrv\config\applicationHost.config");
            }

            // Returns backup path.
            private string backupAppHostConfig()
            {
                string src = getAppHostConfigPath();
                // A new GUID in the name keeps each backup distinct, so concurrent commits do not
                // overwrite each other's copy.
                string dest = src + "." + Guid.NewGuid() + ".bak";
                Module1.logmsg(String.Format("ServerManagerFactory::backupAppHostConfig({0}, {1})", src, dest));
                File.Copy(src, dest, true);
                return dest;
            }

            /// <summary>
            /// Checks only that the file loads as well-formed XML; its configuration content is not
            /// examined.
            /// </summary>
            private void validateAppHostConfig()
            {
                string src = getAppHostConfigPath();
                XmlDocument doc = new XmlDocument();
                // With no resolver, external DTDs and entities referenced by the file are not
                // fetched.
                doc.XmlResolver = null;

                try
                {
                    // Load reads the whole file, so any XML syntax error surfaces here.
                    doc.Load(src);
                }

                catch (Exception)
                {
                    // backup corrupted file
                    try
                    {
                        // A copy of the unreadable file is kept next to it before the caller
                        // overwrites it with the backup.
                        string copyPath = src + ".corrupted";
                        Module1.logmsg(String.Format("Backup corrupted applicationHost.config to '{0}'", copyPath));
                        File.Copy(src, copyPath, true);
                    }
                    catch (Exception ex)
                    {
                        Module1.logmsg(String.Format("Unable to backup corrupted applicationHost.config: {0}", Module1.getExceptionMessage(ex)));
                    }

                    // The parse exception is rethrown even when the copy fails, so commit still
                    // restores the backup.
                    throw;
                }
            }

            /// <summary>
            /// Copies the backup over the live file with up to 200 attempts and 300 ms pauses; if
            /// every attempt fails it only logs, and commit still throws its corruption exception.
            /// </summary>
            private void restoreAppHostConfig(string src)
            {
                if (src != null)
                {
                    string dest = getAppHostConfigPath();
                    Module1.logmsg(String.Format("ServerManagerFactory::restoreAppHostConfig({0}, {1})", src, dest));

                    for (int i = 200; i > 0; --i)
                    {
                        try
                        {
                            File.Copy(src, dest, true);
                            Module1.logmsg(String.Format("applicationHost.config was successfully restored from backup '{0}'", src));
                            break;
                        }

                        catch (Exception ex)
                        {
                            Module1.logmsg(String.Format("Unable to restore applicationHost.config from backup '{0}': {1})", src, Module1.getExceptionMessage(ex)));
                            // No pause after the final attempt.
                            if (i > 1)
                            {
                                Thread.Sleep(300);
                            }
                        }

                    }
                }
            }

            /// <summary>
            /// Errors are logged, not thrown, because this runs in commit's finally block, where an
            /// exception would replace the one already propagating.
            /// </summary>
            private void removeAppHostConfigBackup(string src)
            {
                if (src != null)
                {
                    try
                    {
                        // The existence check skips the removal and its log line when no backup
                        // file is present.
                        if (File.Exists(src))
                        {
                            Module1.logmsg(String.Format("ServerManagerFactory::removeAppHostConfigBackup({0})", src));
                            File.Delete(src);
                        }
                    }

                    catch (Exception ex)
                    {
                        Module1.logmsg(String.Format("Unable to remove applicationHost.config backup '{0}': {1})", src, Module1.getExceptionMessage(ex)));
                    }
                }
            }

            #region IDisposable Members

            /// <summary>
            /// Only the managed path does work; releasing the shared reference is the whole
            /// cleanup.
            /// </summary>
            protected void Dispose(bool managed)
            {
                if (managed)
                {
                    this.releaseInstance();
                }
            }
            
            
            public void Dispose()
            {
                this.Dispose(true);
                GC.SuppressFinalize(this);
            }

            #endregion

            #region members

            /// <summary>
            /// Number of live instances; reaching zero in releaseInstance discards the shared
            /// manager.
            /// </summary>
            static int m_refCount = 0;
                       
            /// <summary>
            /// Shared manager, built lazily by getManager and set back to null by invalidate.
            /// </summary>
            static ServerManager m_manager = null;
            /// <summary>
            /// Cache shared by all instances, keyed by prefixed strings such as "Site:" plus a
            /// name; cleared by cleanupCache and invalidate.
            /// </summary>
            static Dictionary<string, ConfigurationElement> m_objectMap = null;
            
            /// <summary>
            /// Set by useExclusiveTask; read only when a manager is built.
            /// </summary>
            static bool m_useExclusiveTask = false;
            /// <summary>
            /// Handle of the named mutex held while a manager exists in exclusive mode; null
            /// otherwise.
            /// </summary>
            static Mutex m_exclusiveTask = null;

            #endregion
        }
