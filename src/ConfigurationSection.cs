using Microsoft.Web.Administration;
using System;
using System.Reflection;
using System.Runtime.InteropServices;

/// <summary>
/// Provides programmatic access to the &lt;httpErrors&gt; configuration section.
/// </summary>
[DefaultMemberAttribute("Item")]
class HttpErrorSection : Microsoft.Web.Administration.ConfigurationSection
{
	/// <summary>
	/// Gets or sets a System.Boolean value that indicates whether absolute pathnames will be honored when delegating
	/// HTTP errors to a custom URL handler.
	/// </summary>
	public bool AllowAbsolutePathsWhenDelegated
	{
		[return:MarshalAsAttribute(UnmanagedType.U1)]
		get
		{
			// The cast assumes the stored value is a bool; a value of any other type throws
			// InvalidCastException.
			return (bool)GetAttributeValue("allowAbsolutePathsWhenDelegated");
		}
		[param:MarshalAsAttribute(UnmanagedType.U1)]
		set
		{
			SetAttributeValue("allowAbsolutePathsWhenDelegated", value);
		}
	}

	/// <summary>
	/// Gets the &lt;error&gt; collection from the &lt;httpErrors&gt; configuration section.
	/// </summary>
	public HttpErrorCollection errors
	{
		get
		{
			// This property is not cached, so each read builds a new collection wrapper.
			return (HttpErrorCollection)GetCollection(typeof(HttpErrorCollection));
		}
	}
}

[DefaultMemberAttribute("Item")]
sealed class FastCgiSection : Microsoft.Web.Administration.ConfigurationSection
{
	/// <summary>
	/// Filled on first use by Applications and never reset.
	/// </summary>
	FastCgiCollection _applications;
	/// <summary>
	/// Gets the &lt;application&gt; element collection from the &lt;system.webServer&gt;&lt;fastCgi&gt; configuration section.
	/// </summary>
	public FastCgiCollection Applications
	{
		get
		{
			// Caching the collection makes repeated reads return the same wrapper instance, so
			// edits made through one reference are visible through every other.
			if (_applications == null)
			{
				_applications = (FastCgiCollection)GetCollection(typeof(FastCgiCollection));
			}
			return _applications;
		}
	}
}

[DefaultMemberAttribute("Item")]
sealed class CgiSection : Microsoft.Web.Administration.ConfigurationSection
{
}

[DefaultMemberAttribute("Item")]
sealed class ServerRuntimeSection : Microsoft.Web.Administration.ConfigurationSection
{
	public Int64 uploadReadAheadSize
	{
		// The cast to Int64 throws if the stored value is boxed as any other numeric type.
		get { return (Int64) this["uploadReadAheadSize"]; }
		set { this["uploadReadAheadSize"] = value; }
	}
}

[DefaultMemberAttribute("Item")]
sealed class HandlerSection : Microsoft.Web.Administration.ConfigurationSection
{
	HandlerCollection _handlers;
	/// <summary>
	/// Gets or sets the access policy.
	/// </summary>
	public AccessPolicyAttribute accessPolicy
	{
		// The stored value is cast to the enum; the setters below depend on this being a flags
		// value.
		get { return (AccessPolicyAttribute) this["accessPolicy"]; }
		set { this["accessPolicy"] = value; }
	}

	/// <summary>
	/// Gets the &lt;add&gt; element collection from the &lt;system.webServer&gt;&lt;handlers&gt; configuration section.
	/// </summary>
	public HandlerCollection Handlers
	{
		get
		{
			// The wrapper is created once and reused, so handler edits all go through a single
			// collection object.
			if (this._handlers == null)
			{
				this._handlers = ((HandlerCollection) (base.GetCollection(typeof(HandlerCollection))));
			}
			return this._handlers;
		}
	}

	public string LockElements
	{
		get
		{
			Object objValue = this.GetMetadata("lockElements");
			// Metadata that was never set comes back as null, so callers get an empty string and
			// never have to test for null.
			return ((objValue == null) ? "" : ((string)(objValue)));
		}
		set
		{
			this.SetMetadata("lockElements", value);
		}
	}

	/// <summary>
	/// Determines the specified System.Attribute&lt;AccessPolicyAttribute&gt; bit-flags grouping is set
	/// for this &lt;system.webServer&gt;&lt;handlers&gt; configuration section.
	/// </summary>
	/// <param name="flag">The System.Attribute&lt;AccessPolicyAttribute&gt; bit-flags grouping for which to check.</param>
	[return:MarshalAsAttribute(UnmanagedType.U1)]
	public bool getAccessPolicyFlag(AccessPolicyAttribute flag)
	{
		// Any overlapping bit counts, so a multi-bit flag reports true when only one of its bits
		// is set in the current policy.
		return Convert.ToBoolean(this.accessPolicy & flag);
	}

	/// <summary>
	/// Enables or disables support for the specified System.Attribute&lt;AccessPolicyAttribute&gt; bit-flags grouping
	/// for this &lt;system.webServer&gt;&lt;handlers&gt; configuration section.
	/// </summary>
	/// <param name="flag">The System.Attribute&lt;AccessPolicyAttribute&gt; bit-flags grouping for which to enable or disable support.</param>
	/// <param name="allow">true to enable support; otherwise, false.</param>
	public void setAccessPolicyFlag(AccessPolicyAttribute flag, [MarshalAsAttribute(UnmanagedType.U1)] bool allow)
	{
		// The read and the write go through the accessPolicy property, so each call reads the
		// current value and writes back the full combined value.
		if (allow)
		{
			// OR adds the flag's bits and leaves every other bit of the policy as it was.
			this.accessPolicy |= flag;
		}
		else
		{
			// AND with the complement clears only the flag's bits; clearing a flag that is already
			// clear leaves the policy unchanged.
			this.accessPolicy &= ~flag;
		}
	}
}

[DefaultMemberAttribute("Item")]
sealed class SecurityAccessSection : Microsoft.Web.Administration.ConfigurationSection
{
	/// <summary>
	/// Gets or sets the client certificate secure socket layer (SSL) flags.
	/// </summary>
	public SslFlagsAttribute sslFlags
	{
		// The stored value is cast to the enum, so the get and set flag helpers work on whole bit
		// masks.
		get { return (SslFlagsAttribute) this["sslFlags"]; }
		set { this["sslFlags"] = value; }
	}

	/// <summary>
	/// Determines the specified Microsoft.Web.Administration.Attribute&lt;SslFlagsAttribute&gt; bit-flags grouping is set
	/// for this &lt;system.webServer&gt;&lt;security&gt;&lt;access&gt; configuration section.
	/// </summary>
	/// <param name="flag">The Microsoft.Web.Administration.Attribute&lt;SslFlagsAttribute&gt; bit-flags grouping for which to check.</param>
	[return:MarshalAsAttribute(UnmanagedType.U1)]
	public bool getSslFlag(SslFlagsAttribute flag)
	{
		// Any overlapping bit counts, so a combined flag reports true when only one of its bits is
		// set.
		return Convert.ToBoolean(this.sslFlags & flag);
	}

	/// <summary>
	/// Enables or disables support for the specified Microsoft.Web.Administration.Attribute&lt;SslFlagsAttribute&gt; bit-flags grouping
	/// for this &lt;system.webServer&gt;&lt;security&gt;&lt;access&gt; configuration section.
	/// </summary>
	/// <param name="flag">The Microsoft.Web.Administration.Attribute&lt;SslFlagsAttribute&gt; bit-flags grouping for which to enable or disable support.</param>
	/// <param name="allow">true to enable support; otherwise, false.</param>
	public void setSslFlag(SslFlagsAttribute flag, [MarshalAsAttribute(UnmanagedType.U1)] bool allow)
	{
		// Both branches read sslFlags and write it back as a whole value through the property
		// indexer.
		if (allow)
		{
			// OR adds the flag's bits and leaves the other SSL bits as they were.
			this.sslFlags |= flag;
		}
		else
		{
			// AND with the complement clears only the flag's bits, so the other SSL requirements
			// stay as configured.
			this.sslFlags &= ~flag;
		}
	}
}

/// <summary>
/// Provides programmatic access to the &lt;asp&gt; configuration section.  This class cannot be inherited.
/// </summary>
[DefaultMemberAttribute("Item")]
sealed class AspSection : Microsoft.Web.Administration.ConfigurationSection
{
	AspLimitsElement _limits;

	/// <summary>
	/// Gets or sets a System.Boolean value that indicates whether to enable client-side debugging of ASP pages.
	/// </summary>
	public bool AppAllowClientDebug
	{
		[return:MarshalAsAttribute(UnmanagedType.U1)]
		get
		{
			return (bool)(this["appAllowClientDebug"]);
		}
		[param:MarshalAsAttribute(UnmanagedType.U1)]
		set
		{
			this["appAllowClientDebug"] = value;
		}
	}

	/// <summary>
	/// Gets or sets a System.Boolean value that indicates whether to enable server-side debugging of ASP pages.
	/// </summary>
	public bool AppAllowDebugging
	{
		[return:MarshalAsAttribute(UnmanagedType.U1)]
		get
		{
			return (bool)(this["appAllowDebugging"]);
		}
		[param:MarshalAsAttribute(UnmanagedType.U1)]
		set
		{
			this["appAllowDebugging"] = value;
		}
	}

	/// <summary>
	/// Gets or sets a System.Boolean value that indicates whether to enable parent paths within ASP pages.
	/// </summary>
	public bool EnableParentPaths
	{
		[return:MarshalAsAttribute(UnmanagedType.U1)]
		get
		{
			return (bool)(this["enableParentPaths"]);
		}
		[param:MarshalAsAttribute(UnmanagedType.U1)]
		set
		{
			this["enableParentPaths"] = value;
		}
	}

	/// <summary>
	/// Gets or sets a System.Boolean value that indicates whether to execute ASP pages in the Microsoft Internet Information Services (IIS) Multithreaded Apartment (MTA) that is
	/// inside the IIS worker process (W3wp.exe).
	/// </summary>
	public bool ExecuteInMta
	{
		[return:MarshalAsAttribute(UnmanagedType.U1)]
		get
		{
			// executeInMta lives on the comPlus child element, not on the asp section, so it is
			// read through GetChildElement.
			return (bool)(this.GetChildElement("comPlus")["executeInMta"]);
		}
		[param:MarshalAsAttribute(UnmanagedType.U1)]
		set
		{
			// The write also goes to the comPlus child element, the same place the getter reads
			// from.
			this.GetChildElement("comPlus")["executeInMta"] = value;
		}
	}

	/// <summary>
	/// Gets or sets a System.Int64 that indicates the character set that ASP will use to interpret the request or response.
	/// </summary>
	public Int64 CodePage
	{
		// The cast to Int64 throws if the stored value is boxed as any other numeric type.
		get { return (Int64) this["codePage"]; }
		set { this["codePage"] = value; }
	}

	/// <summary>
	/// Gets the &lt;limits&gt; element from the &lt;system.webServer&gt;&lt;asp&gt; configuration section.
	/// </summary>
	public AspLimitsElement Limits
	{
		get
		{
			// Created on first access and then reused for the life of this section object.
			if (_limits == null)
			{
				_limits = (AspLimitsElement)GetChildElement("limits",typeof(AspLimitsElement));
			}
			return _limits;
		}
	}

	public void removeAppAllowClientDebug()
	{
		// GetAttribute returns null for an attribute that is not defined on this section; then
		// there is nothing to delete and the call does nothing.
		Microsoft.Web.Administration.ConfigurationAttribute attr = this.GetAttribute("appAllowClientDebug");
		if (attr != null)
		{
			// Deleting the attribute drops the value set at this level, so the value inherited
			// from a parent level applies again.
			attr.Delete();
		}
	}

	public void removeAppAllowDebugging()
	{
		// Same null guard as removeAppAllowClientDebug; calling this when nothing is defined here
		// changes nothing.
		Microsoft.Web.Administration.ConfigurationAttribute attr = this.GetAttribute("appAllowDebugging");
		if (attr != null)
		{
			attr.Delete();
		}
	}
}

/// <summary>
/// Provides programmatic access to the &lt;httpLogging&gt; configuration section.  This class cannot be inherited.
/// </summary>
[DefaultMemberAttribute("Item")]
sealed class HttpLoggingSection : Microsoft.Web.Administration.ConfigurationSection
{
	/// <summary>
	/// Gets or sets a System.Boolean value that specifies whether logging of HTTP requests is disabled.
	/// </summary>
	public bool DontLog
	{
		[return:MarshalAsAttribute(UnmanagedType.U1)]
		get
		{
			return (bool)(this["dontLog"]);
		}
		[param:MarshalAsAttribute(UnmanagedType.U1)]
		set
		{
			this["dontLog"] = value;
		}
	}
}

/// <summary>
/// Provides programmatic access to the &lt;directoryBrowse&gt; configuration section.  This class cannot be inherited.
/// </summary>
[DefaultMemberAttribute("Item")]
sealed class DirectoryBrowseSection : Microsoft.Web.Administration.ConfigurationSection
{
	/// <summary>
	/// Gets or sets a System.Boolean value that specifies whether directory browsing is enabled.
	/// </summary>
	public bool Enabled
	{
		[return:MarshalAsAttribute(UnmanagedType.U1)]
		get
		{
			return (bool)(this["enabled"]);
		}
		[param:MarshalAsAttribute(UnmanagedType.U1)]
		set
		{
			this["enabled"] = value;
		}
	}
}

/// <summary>
/// Provides programmatic access to the &lt;isapiCgiRestriction&gt; configuration section.  This class cannot be inherited.
/// </summary>
[DefaultMemberAttribute("Item")]
sealed class IsapiCgiRestrictionSection : Microsoft.Web.Administration.ConfigurationSection
{
	IsapiCgiRestrictionCollection _restrictions;

	/// <summary>
	/// Gets the &lt;add&gt; element collection from the &lt;system.webServer&gt;&lt;isapiCgiRestriction&gt; configuration section.
	/// </summary>
	public IsapiCgiRestrictionCollection Restrictions
	{
		get
		{
			if (_restrictions == null)
			{
				_restrictions = (IsapiCgiRestrictionCollection)GetCollection(typeof(IsapiCgiRestrictionCollection));
			}
			return _restrictions;
		}
	}
}

/// <summary>
/// Provides programmatic access to the &lt;httpProtocol&gt; configuration section.  This class cannot be inherited.
/// </summary>
[DefaultMemberAttribute("Item")]
sealed class HttpProtocolSection : Microsoft.Web.Administration.ConfigurationSection
{
	CustomHeaderCollection _customHeaders;

	/// <summary>
	/// Gets the &lt;add&gt; element collection from the &lt;system.webServer&gt;&lt;httpProtocol&gt;&lt;customHeaders&gt; configuration section.
	/// </summary>
	public CustomHeaderCollection CustomHeaders
	{
		get
		{
			if (this._customHeaders == null)
			{
				// customHeaders is a named child collection and not the section's default
				// collection, so its element name is passed explicitly.
				this._customHeaders = (CustomHeaderCollection)(base.GetCollection("customHeaders", typeof(CustomHeaderCollection)));
			}
			return this._customHeaders;
		}
	}
}

/// <summary>
/// Provides programmatic access to the &lt;webdav.authoring&gt; configuration section.  This class cannot be inherited.
/// </summary>
[DefaultMemberAttribute("Item")]
sealed class WebDavAuthoringSection : Microsoft.Web.Administration.ConfigurationSection
{
	/// <summary>
	/// Gets or sets a System.Boolean value that specifies whether WebDAV is enabled on this web server.
	/// </summary>
	public bool Enabled
	{
		[return:MarshalAsAttribute(UnmanagedType.U1)]
		get
		{
			return (bool)(this["enabled"]);
		}
		[param:MarshalAsAttribute(UnmanagedType.U1)]
		set
		{
			this["enabled"] = value;
		}
	}
}

/// <summary>
/// Provides programmatic access to the &lt;webdav.rules&gt; configuration section.  This class cannot be inherited.
/// </summary>
[DefaultMemberAttribute("Item")]
sealed class WebDavAuthoringRulesSection : Microsoft.Web.Administration.ConfigurationSection
{
	/// <summary>
	/// Gets or sets the default access level, which is None, Read, Write or Source.
	/// </summary>
	public WebDavAccessAttribute DefaultAccess
	{
		get { return (WebDavAccessAttribute) this["defaultAccess"]; }
		set { this["defaultAccess"] = value; }
	}
}

/// <summary>
/// Provides programmatic access to the &lt;requestFiltering&gt; configuration section.  This class cannot be inherited.
/// </summary>
[DefaultMemberAttribute("Item")]
sealed class RequestFilteringSection : Microsoft.Web.Administration.ConfigurationSection
{
	/// <summary>
	/// Filled on first use by RequestLimits and reused after that.
	/// </summary>
	RequestLimitsElement m_requestLimits;

	/// <summary>
	/// Gets the &lt;requestLimits&gt; element from the &lt;system.webServer&gt;&lt;requestFiltering&gt; configuration section.
	/// </summary>
	public RequestLimitsElement RequestLimits
	{
		get
		{
			if (null == m_requestLimits)
			{
				m_requestLimits = (RequestLimitsElement) GetChildElement("requestLimits", typeof(RequestLimitsElement));
			}
			return m_requestLimits;
		}
	}
}

/// <summary>
/// Provides access to the &lt;ipSecurity&gt; configuration section.  This class cannot be inherited.
/// </summary>
[DefaultMemberAttribute("Item")]
sealed class IpSecuritySection : Microsoft.Web.Administration.ConfigurationSection
{
	IpSecurityRestrictionCollection m_restrictions;

	/// <summary>
	/// Gets or sets a System.Boolean value that specifies whether reverse DNS processing is enabled.
	/// </summary>
	public bool EnableReverseDns
	{
		[return:MarshalAsAttribute(UnmanagedType.U1)]
		get
		{
			return (bool)(this["enableReverseDns"]);
		}
		[param:MarshalAsAttribute(UnmanagedType.U1)]
		set
		{
			this["enableReverseDns"] = value;
		}
	}

	/// <summary>
	/// Gets or sets a System.Boolean value that specifies whether access to Internet Information Services (IIS) 7.0
	/// is allowed from unspecified IP address sources by default.
	/// </summary>
	public bool AllowUnlisted
	{
		[return:MarshalAsAttribute(UnmanagedType.U1)]
		get
		{
			return (bool)(this["allowUnlisted"]);
		}
		[param:MarshalAsAttribute(UnmanagedType.U1)]
		set
		{
			this["allowUnlisted"] = value;
		}
	}

	/// <summary>
	/// Gets the &lt;add&gt; element collection from the &lt;ipSecurity&gt; configuration section.
	/// </summary>
	public IpSecurityRestrictionCollection Restrictions
	{
		get
		{
			if (null == m_restrictions)
			{
				m_restrictions = (IpSecurityRestrictionCollection) GetCollection(typeof(IpSecurityRestrictionCollection));
			}
			return m_restrictions;
		}
	}
}

/// <summary>
/// Provides access to the &lt;dynamicIpSecurity&gt; configuration section.  This class cannot be inherited.
/// </summary>
[DefaultMemberAttribute("Item")]
sealed class DynamicIpSecuritySection : Microsoft.Web.Administration.ConfigurationSection
{
	/// <summary>
	/// Each child element is looked up on first use and cached separately.
	/// </summary>
	DenyByConcurrentRequestsElement m_denyByConcurrentRequests;
	DenyByRequestRateElement m_denyByRequestRate;

	/// <summary>
	/// Gets the &lt;denyByConcurrentRequests&gt; element from the &lt;dynamicIpSecurity&gt; configuration section.
	/// </summary>
	public DenyByConcurrentRequestsElement DenyByConcurrentRequests
	{
		get
		{
			if (null == m_denyByConcurrentRequests)
			{
				m_denyByConcurrentRequests = (DenyByConcurrentRequestsElement) GetChildElement("denyByConcurrentRequests", typeof(DenyByConcurrentRequestsElement));
			}

			return m_denyByConcurrentRequests;
		}
	}

	/// <summary>
	/// Gets the &lt;denyByRequestRate&gt; element from the &lt;dynamicIpSecurity&gt; configuration section.
	/// </summary>
	public DenyByRequestRateElement DenyByRequestRate
	{
		get
		{
			if (null == m_denyByRequestRate)
			{
				m_denyByRequestRate = (DenyByRequestRateElement) GetChildElement("denyByRequestRate", typeof(DenyByRequestRateElement));
			}

			return m_denyByRequestRate;
		}
	}
}

/// <summary>
/// Provides programmatic access to the &lt;modules&gt; configuration section.  This class cannot be inherited.
/// </summary>
[DefaultMemberAttribute("Item")]
sealed class ModulesSection : Microsoft.Web.Administration.ConfigurationSection
{
	ModuleCollection _modules;

	/// <summary>
	/// Gets the &lt;add&gt; element collection from the &lt;system.webServer&gt;&lt;modules&gt; configuration section.
	/// </summary>
	public ModuleCollection Modules
	{
		get
		{
			if (_modules == null)
			{
				_modules = (ModuleCollection)GetCollection(typeof(ModuleCollection));
			}
			return _modules;
		}
	}
}

/// <summary>
/// Provides access to the &lt;management.authorization&gt; configuration section. This class cannot be inherited.
/// </summary>
[DefaultMemberAttribute("Item")]
sealed class ManagementAuthorizationSection : Microsoft.Web.Administration.ConfigurationSection
{
	AuthorizationRuleCollection m_authorizationRules;
	/// <summary>
	/// Gets the &lt;authorizationRules&gt; element collection from the &lt;management.authorization&gt; configuration section.
	/// </summary>
	public AuthorizationRuleCollection AuthorizationRules
	{
		get
		{
			if (null == m_authorizationRules)
			{
				// authorizationRules is a named child collection, so its element name is passed to
				// GetCollection.
				m_authorizationRules = (AuthorizationRuleCollection)GetCollection("authorizationRules", typeof(AuthorizationRuleCollection));
			}
			return m_authorizationRules;
		}
	}
}

[DefaultMemberAttribute("Item")]
sealed class ManagementDelegationSection : Microsoft.Web.Administration.ConfigurationSection
{
	/// <summary>
	/// Filled on first use by Rules.
	/// </summary>
	ManagementDelegationRuleCollection m_rules;

	public ManagementDelegationRuleCollection Rules
	{
		get
		{
			if (null == m_rules)
			{
				m_rules = (ManagementDelegationRuleCollection)GetCollection(typeof(ManagementDelegationRuleCollection));
			}
			return m_rules;
		}
	}
}

[DefaultMemberAttribute("Item")]
sealed class RewriteAllowedServerVariablesSection : Microsoft.Web.Administration.ConfigurationSection
{
	RewriteAllowedServerVariablesCollection m_variables;

	/// <summary>
	/// Gets the &lt;add&gt; element collection from the &lt;rewrite-allowed-server-variables&gt; configuration section.
	/// </summary>
	public RewriteAllowedServerVariablesCollection Variables
	{
		get
		{
			if (null == m_variables)
			{
				m_variables = (RewriteAllowedServerVariablesCollection)GetCollection(typeof(RewriteAllowedServerVariablesCollection));
			}
			return m_variables;
		}
	}
}

/// <summary>
/// Provides programmatic access to the &lt;rewriteRules&gt; configuration section. This class cannot be inherited.
/// </summary>
[DefaultMemberAttribute("Item")]
sealed class RewriteRuleSection : Microsoft.Web.Administration.ConfigurationSection
{
	RewriteRuleCollection m_rules;

	/// <summary>
	/// Gets the &lt;rule&gt; collection from the &lt;rules&gt; configuration section.
	/// </summary>
	public RewriteRuleCollection Rules
	{
		get
		{
			if (null == m_rules)
			{
				m_rules = (RewriteRuleCollection)GetCollection(typeof(RewriteRuleCollection));
			}
			return m_rules;
		}
	}
}

[DefaultMemberAttribute("Item")]
sealed class RewriteOutboundRuleSection : Microsoft.Web.Administration.ConfigurationSection
{
	/// <summary>
	/// The two collections are cached independently of each other.
	/// </summary>
	RewriteOutboundRulePreConditionCollection m_preConditions;

	RewriteOutboundRuleCollection m_rules;

	/// <summary>
	/// Gets the &lt;preCondition&gt; collection from the &lt;rewrite.outboundRules&gt; configuration section.
	/// </summary>
	public RewriteOutboundRulePreConditionCollection PreConditions
	{
		get
		{
			if (null == m_preConditions)
			{
				// preConditions is a named child collection; the rules use the section's default
				// collection instead.
				m_preConditions = (RewriteOutboundRulePreConditionCollection)GetCollection("preConditions", typeof(RewriteOutboundRulePreConditionCollection));
			}
			return m_preConditions;
		}
	}

	/// <summary>
	/// Gets the &lt;outboundRules&gt; collection from the &lt;rewrite.outboundRules&gt; configuration section.
	/// </summary>
	public RewriteOutboundRuleCollection Rules
	{
		get
		{
			if (null == m_rules)
			{
				// This uses the section's default collection, kept apart from the preConditions
				// collection above.
				m_rules = (RewriteOutboundRuleCollection)GetCollection(typeof(RewriteOutboundRuleCollection));
			}
			return m_rules;
		}
	}
}

[DefaultMemberAttribute("Item")]
sealed class FtpFirewallSupportSection : Microsoft.Web.Administration.ConfigurationSection
{
	/// <summary>
	/// Gets or sets an integer that specifies the lower boundary of the data channel port range.
	/// </summary>
	public Int32 LowDataChannelPort
	{
		get
		{
			// The cast assumes the attribute holds an Int32; any other boxed type throws.
			return (Int32)GetAttributeValue("lowDataChannelPort");
		}
		set
		{
			// The low and high ports are set separately, and nothing here checks that the low port
			// stays at or below the high port.
			SetAttributeValue("lowDataChannelPort", value);
		}
	}

	/// <summary>
	/// Gets or sets an integer  that specifies the upper boundary of the data channel port range.
	/// </summary>
	public Int32 HighDataChannelPort
	{
		get
		{
			return (Int32)GetAttributeValue("highDataChannelPort");
		}
		set
		{
			SetAttributeValue("highDataChannelPort", value);
		}
	}
}

[DefaultMemberAttribute("Item")]
sealed class FtpCachingSection : Microsoft.Web.Administration.ConfigurationSection
{
	FtpCredentialsCacheElement m_credentialsCache;

	/// <summary>
	/// Gets a &lt;credentialsCache&gt; element from the &lt;system.ftpServer&gt;&lt;caching&gt; configuration section.
	/// </summary>
	public FtpCredentialsCacheElement CredentialsCache
	{
		get
		{
			if (null == m_credentialsCache)
			{
				// The element is fetched once; later reads return the same wrapper instance.
				m_credentialsCache = (FtpCredentialsCacheElement)
					GetChildElement("credentialsCache", typeof(FtpCredentialsCacheElement));
			}

			return m_credentialsCache;
		}
	}
}

/// <summary>
/// Provides programmatic access to the &lt;applicationPools&gt; configuration section.  This class cannot be inherited.
/// </summary>
[DefaultMemberAttribute("Item")]
sealed class ApplicationPoolsSection : Microsoft.Web.Administration.ConfigurationSection
{
	ApplicationPoolsControlElement m_applicationPoolsControl;

	/// <summary>
	/// Gets the &lt;applicationPoolsControl&gt; element from the &lt;applicationPools&gt; configuration section.
	/// </summary>
	public ApplicationPoolsControlElement ApplicationPoolsControl
	{
		get
		{
			if (null == m_applicationPoolsControl)
			{
				// The element is fetched once; later reads return the same wrapper instance.
				m_applicationPoolsControl = (ApplicationPoolsControlElement) GetChildElement("applicationPoolsControl", typeof(ApplicationPoolsControlElement));
			}
			return m_applicationPoolsControl;
		}
	}
}

[DefaultMemberAttribute("Item")]
sealed class CachingSection : Microsoft.Web.Administration.ConfigurationSection
{
	CachingProfilesCollection m_profiles;

	/// <summary>
	/// Gets or sets a System.Boolean value that indicates whether caching is enabled.
	/// </summary>
	public bool Enabled
	{
		[return: MarshalAs(UnmanagedType.U1)]
		get
		{
			return (bool)GetAttributeValue("enabled");
		}
		
		[param: MarshalAs(UnmanagedType.U1)]
		set
		{
			SetAttributeValue("enabled", value);
		}
	}

	/// <summary>
	/// Gets or sets a System.Boolean value that indicates whether kernel  caching is enabled.
	/// </summary>
	public bool EnableKernelCache
	{
		[return: MarshalAs(UnmanagedType.U1)]
		get
		{
			return (bool)GetAttributeValue("enableKernelCache");
		}

		[param: MarshalAs(UnmanagedType.U1)]
		set
		{
			SetAttributeValue("enableKernelCache", value);
		}
	}

	/// <summary>
	/// Gets the &lt;profiles&gt; element from the &lt;system.webServer&gt;&lt;caching&gt; configuration section.
	/// </summary>
	public CachingProfilesCollection Profiles
	{
		get
		{
			if (null == m_profiles)
			{
				// profiles is a named child collection, so its element name is passed explicitly.
				m_profiles = (CachingProfilesCollection)GetCollection("profiles", typeof(CachingProfilesCollection));
			}
			return m_profiles;
		}
	}
}

/// <summary>
/// Provides programmatic access to the &lt;system.webServer&gt;&lt;proxy&gt; configuration section. This class cannot be inherited.
/// </summary>
[DefaultMemberAttribute("Item")]
sealed class ProxySection : Microsoft.Web.Administration.ConfigurationSection
{
	/// <summary>
	/// Gets or sets a System.Boolean value that indicates whether the Internet Information Services (IIS) 7.0
	/// Application Request Routing (ARR) module is enabled.
	/// </summary>
	public bool Enabled
	{
		[return:MarshalAs(UnmanagedType.U1)]
		get
		{
			return (bool)GetAttributeValue("enabled");
		}
		[param:MarshalAs(UnmanagedType.U1)]
		set
		{
			SetAttributeValue("enabled", value);
		}
	}

	/// <summary>
	/// Gets or sets a System.Boolean value that indicates whether to preserve the host header on Application
	/// Request Routing (ARR) outgoing requests.
	/// </summary>
	public bool PreserveHostHeader
	{
		[return:MarshalAs(UnmanagedType.U1)]
		get
		{
			return (bool)GetAttributeValue("preserveHostHeader");
		}
		[param:MarshalAs(UnmanagedType.U1)]
		set
		{
			SetAttributeValue("preserveHostHeader", value);
		}
	}

	/// <summary>
	/// Gets or sets a System.Boolean value that indicates whether to rewrite the value of the host header on
	/// Application Request Routing (ARR) response headers to include the correlation header
	/// from the original request.
	/// </summary>
	public bool ReverseRewriteHostInResponseHeaders
	{
		[return:MarshalAs(UnmanagedType.U1)]
		get
		{
			return (bool)GetAttributeValue("reverseRewriteHostInResponseHeaders");
		}
		[param:MarshalAs(UnmanagedType.U1)]
		set
		{
			SetAttributeValue("reverseRewriteHostInResponseHeaders", value);
		}
	}
}

/// <summary>
/// Provides programmatic access to the &lt;traceProviderDefinitions&gt; configuration section.  This class cannot be inherited.
/// </summary>
[DefaultMemberAttribute("Item")]
sealed class TraceProviderDefinitionsSection : Microsoft.Web.Administration.ConfigurationSection
{
	TraceProviderDefinitionsCollection m_providers;

	/// <summary>
	/// Gets the &lt;providers&gt; collection from the &lt;system.webServer&gt;&lt;traceProviderDefinitions&gt; configuration section.
	/// </summary>
	public TraceProviderDefinitionsCollection Providers
	{
		get
		{
			if (null == m_providers)
			{
				m_providers = (TraceProviderDefinitionsCollection)GetCollection(typeof(TraceProviderDefinitionsCollection));
			}
			return m_providers;
		}
	}
}

/// <summary>
/// Provides programmatic access to the &lt;traceFailedRequests&gt; configuration section.  This class cannot be inherited.
/// </summary>
[DefaultMemberAttribute("Item")]
sealed class TraceFailedRequestsSection : Microsoft.Web.Administration.ConfigurationSection
{
	TraceFailedRequestsRulesCollection m_rules;

	/// <summary>
	/// Gets the &lt;rules&gt; collection from the &lt;system.webServer&gt;&lt;traceFailedRequests&gt; configuration section.
	/// </summary>
	public TraceFailedRequestsRulesCollection Rules
	{
		get
		{
			if (null == m_rules)
			{
				m_rules = (TraceFailedRequestsRulesCollection)GetCollection(typeof(TraceFailedRequestsRulesCollection));
			}
			return m_rules;
		}
	}
}

/// <summary>
/// Provides programmatic access to the &lt;modsecurity&gt; configuration section.  This class cannot be inherited.
/// </summary>
[DefaultMemberAttribute("Item")]
sealed class ModSecuritySection : Microsoft.Web.Administration.ConfigurationSection
{
	/// <summary>
	/// Gets or sets a bool value that indicates  whether ModSecurity is enabled or not.
	/// </summary>
	public bool Enabled
	{
		[return: MarshalAs(UnmanagedType.U1)]
		get
		{
			return (bool)GetAttributeValue("enabled");
		}
		[param: MarshalAs(UnmanagedType.U1)]
		set
		{
			SetAttributeValue("enabled", value);
		}
	}

	/// <summary>
	/// Gets or sets a String path that points to the config file to be consumed by the ModSecurity module.
	/// </summary>
	public String ConfigFile
	{
		get
		{
			// The value is cast straight to String, so an attribute that is absent or null comes
			// back as null.
			return (String)GetAttributeValue("configFile");
		}
		set
		{
			SetAttributeValue("configFile", value);
		}
	}

	/// <summary>
	/// Gets the lock attributes of the module administration settings.
	/// </summary>
	public String LockAttributes
	{
		get
		{
			Object objValue = this.GetMetadata("lockAttributes");
			// Metadata that was never set comes back as null, so callers get an empty string and
			// never have to test for null.
			return ((objValue == null) ? String.Empty : ((String)(objValue)));
		}

		set
		{
			this.SetMetadata("lockAttributes", value);
		}
	}
}

/// <summary>
/// Provides programmatic access to the &lt;iisClientCertificateMappingAuthentication&gt; configuration section. This class cannot be inherited.
/// </summary>
[DefaultMemberAttribute("Item")]
sealed class IisClientCertificateMappingAuthenticationSection : Microsoft.Web.Administration.ConfigurationSection
{
	OneToOneMappingsCollection m_OneToOneMappings;

	/// <summary>
	/// Gets or sets a System.Boolean value that indicates whether IIS certificate mapping (both one-to-one mapping and many-to-one mapping) is enabled.
	/// </summary>
	public bool Enabled
	{
		[return: MarshalAs(UnmanagedType.U1)]
		get
		{
			return (bool)GetAttributeValue("enabled");
		}

		[param: MarshalAs(UnmanagedType.U1)]
		set
		{
			SetAttributeValue("enabled", value);
		}
	}

	/// <summary>
	/// Gets or sets a System.Boolean value that indicates whether many-to-one certificate mappings is enabled.
	/// </summary>
	public bool ManyToOneCertificateMappingsEnabled
	{
		[return: MarshalAs(UnmanagedType.U1)]
		get
		{
			return (bool)GetAttributeValue("manyToOneCertificateMappingsEnabled");
		}

		[param: MarshalAs(UnmanagedType.U1)]
		set
		{
			SetAttributeValue("manyToOneCertificateMappingsEnabled", value);
		}
	}

	/// <summary>
	/// Gets or sets a System.Boolean value that indicates whether one-to-one certificate mappings is enabled.
	/// </summary>
	public bool OneToOneCertificateMappingsEnabled
	{
		[return: MarshalAs(UnmanagedType.U1)]
		get
		{
			return (bool)GetAttributeValue("oneToOneCertificateMappingsEnabled");
		}

		[param: MarshalAs(UnmanagedType.U1)]
		set
		{
			SetAttributeValue("oneToOneCertificateMappingsEnabled", value);
		}
	}

	/// <summary>
	/// Gets the &lt;oneToOneMappings&gt; element collection from the &lt;security.authentication&gt;&lt;iisClientCertificateMappingAuthentication&gt; configuration section.
	/// </summary>
	public OneToOneMappingsCollection OneToOneMappings
	{
		get
		{
			if (null == m_OneToOneMappings)
			{
				// oneToOneMappings is a named child collection, so its element name is passed
				// explicitly.
				m_OneToOneMappings = (OneToOneMappingsCollection)GetCollection("oneToOneMappings", typeof(OneToOneMappingsCollection));
			}
			return m_OneToOneMappings;
		}
	}
}
