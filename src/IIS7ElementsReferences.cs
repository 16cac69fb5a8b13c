/*
 * Typed wrappers over Microsoft.Web.Administration configuration elements. Each sealed class maps
 * its properties to named attributes of the underlying element. Reads go through the string
 * indexer or GetAttributeValue and are cast to the property's type. Writes go through the indexer,
 * SetAttributeValue or, in one case, SetMetadata, so a change lands in the element itself and no
 * copy is kept here. Child collections and child elements are fetched on first access through
 * GetCollection or GetChildElement and then cached in private fields, so later reads return the
 * same wrapper. A few classes add helpers that compare elements on chosen attributes or split
 * authorization scope paths.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using Microsoft.Web.Administration;

/// <summary>
/// The DefaultMember attribute marks the inherited indexer "Item" as the type's default member for
/// late-bound callers; every wrapper in this file carries the same attribute.
/// </summary>
[DefaultMemberAttribute("Item")]
sealed class DefaultDocumentElement : ConfigurationElement
{
    /// <summary>
    /// The property is named file, but it stores and reads the attribute "value", so a search for a
    /// "file" attribute in configuration will not find it.
    /// </summary>
    public string file
    {
        get
        {
            // A reference cast, so a null value comes back as null; a stored value of any other
            // type throws InvalidCastException.
            return (string)this["value"];
        }
        set
        {
            this["value"] = value;
        }
    }
}

/// <summary>
/// Every accessor here goes through the string indexer, keyed by the attribute name written in the
/// code.
/// </summary>
[DefaultMemberAttribute("Item")]
sealed class IsapiFilterElement : ConfigurationElement
{
    public string Name
    {
        get
        {
            return (string)this["name"];
        }
        set
        {
            this["name"] = value;
        }
    }
    public string Path
    {
        get
        {
            return (string)this["path"];
        }
        set
        {
            this["path"] = value;
        }
    }
    public bool Enabled
    {
        // MarshalAs U1 only changes how the bool crosses into unmanaged code when the accessor is
        // called through interop; managed callers see an ordinary bool.
        [return: MarshalAsAttribute(UnmanagedType.U1)]
        get
        {
            // An unboxing cast: the stored value must be a boxed bool, and a null value throws
            // instead of reading as false.
            return (bool)this["enabled"];
        }
        [param: MarshalAsAttribute(UnmanagedType.U1)]
        set
        {
            this["enabled"] = value;
        }
    }
    public bool EnableCache
    {
        [return: MarshalAsAttribute(UnmanagedType.U1)]
        get
        {
            return (bool)this["enableCache"];
        }
        [param: MarshalAsAttribute(UnmanagedType.U1)]
        set
        {
            this["enableCache"] = value;
        }
    }
    public string PreCondition
    {
        get
        {
            return (string)this["preCondition"];
        }
        set
        {
            this["preCondition"] = value;
        }
    }
}

/// <summary>
/// Wraps three client cache attributes, one of them exposed only for writing.
/// </summary>
[DefaultMemberAttribute("Item")]
sealed class ClientCacheElement : ConfigurationElement
{
    /// <summary>
    /// Unboxes the stored value straight to the enum, so the value must be boxed as that enum or
    /// its underlying type.
    /// </summary>
    public CacheControlMode cacheControlMode
    {
        get
        {
            return (CacheControlMode)this["cacheControlMode"];
        }
        set
        {
            this["cacheControlMode"] = value;
        }
    }
    /// <summary>
    /// Write-only and typed as ValueType, so any boxed struct can be passed and is handed to the
    /// indexer unchanged; reading the value back has to go through the indexer directly.
    /// </summary>
    public ValueType cacheControlMaxAge
    {
        set
        {
            this["cacheControlMaxAge"] = value;
        }
    }
    public string httpExpires
    {
        get
        {
            return (string)this["httpExpires"];
        }
        set
        {
            this["httpExpires"] = value;
        }
    }
}

[DefaultMemberAttribute("Item")]
sealed class MimeTypeElement : ConfigurationElement
{
    /// <summary>
    /// Together with mimeType, this is the pair that isEqualTo compares.
    /// </summary>
    public string fileExtension
    {
        get
        {
            return (string)this["fileExtension"];
        }
        set
        {
            this["fileExtension"] = value;
        }
    }
    public string mimeType
    {
        get
        {
            return (string)this["mimeType"];
        }
        set
        {
            this["mimeType"] = value;
        }
    }
    [return: MarshalAsAttribute(UnmanagedType.U1)]
    public bool isEqualTo(MimeTypeElement other)
    {
        // Both fields must match, ignoring case under the current culture. For example,
        // ".TXT"/"Text/Plain" equals ".txt"/"text/plain". Two null fields also count as equal,
        // because string.Compare ranks null equal to null.
        return string.Compare(this.fileExtension, other.fileExtension, true) == 0 && string.Compare(this.mimeType, other.mimeType, true) == 0;
    }
}

/// <summary>
/// Unlike most wrappers, this one reads and writes through GetAttributeValue and SetAttributeValue,
/// with the same cast rules as the indexer-based ones.
/// </summary>
[DefaultMemberAttribute("Item")]
sealed class HttpErrorElement : ConfigurationElement
{
    public long statusCode
    {
        get
        {
            // Unboxing needs a boxed long exactly. A value stored as a boxed int throws
            // InvalidCastException here, even though int converts to long.
            return (long)GetAttributeValue("statusCode");
        }
        set
        {
            SetAttributeValue("statusCode", value);
        }
    }
    public int subStatusCode
    {
        get
        {
            // Needs a boxed int; a boxed long or uint would throw.
            return (int)GetAttributeValue("subStatusCode");
        }
        set
        {
            SetAttributeValue("subStatusCode", value);
        }
    }
    public string path
    {
        get
        {
            return (string)GetAttributeValue("path");
        }
        set
        {
            SetAttributeValue("path", value);
        }
    }
    public string prefixLanguageFilePath
    {
        get
        {
            return (string)GetAttributeValue("prefixLanguageFilePath");
        }
        set
        {
            SetAttributeValue("prefixLanguageFilePath", value);
        }
    }
    public HttpErrorResponseMode responseMode
    {
        get
        {
            // The stored value is unboxed straight to the enum.
            return (HttpErrorResponseMode)GetAttributeValue("responseMode");
        }
        set
        {
            SetAttributeValue("responseMode", value);
        }
    }
    /// <summary>
    /// Maps to element metadata rather than to an attribute, so it is not among the element's
    /// attributes.
    /// </summary>
    public bool locked
    {
        [return: MarshalAsAttribute(UnmanagedType.U1)]
        get
        {
            // When no lockItem metadata is present the getter gives false instead of throwing;
            // this is the one bool getter in the file that guards null.
            object metadata = GetMetadata("lockItem");
            if (metadata != null)
                return (bool)metadata;
            else
                return false;
        }
        [param: MarshalAsAttribute(UnmanagedType.U1)]
        set
        {
            // Writes the lockItem metadata entry, not an attribute.
            SetMetadata("lockItem", value);
        }
    }
}

/// <summary>
/// Wraps a FastCGI application entry; all numeric settings are read as boxed longs through
/// GetAttributeValue.
/// </summary>
[DefaultMemberAttribute("Item")]
sealed class FastCgiElement : ConfigurationElement
{
    public string FullPath
    {
        get
        {
            return (string)GetAttributeValue("fullPath");
        }
        set
        {
            SetAttributeValue("fullPath", value);
        }
    }
    public string Arguments
    {
        get
        {
            return (string)GetAttributeValue("arguments");
        }
        set
        {
            SetAttributeValue("arguments", value);
        }
    }
    public long MaxInstances
    {
        get
        {
            // Like every long getter in this class, this throws if the stored value is boxed as
            // any type other than long.
            return (long)GetAttributeValue("maxInstances");
        }
        set
        {
            SetAttributeValue("maxInstances", value);
        }
    }
    public long ActivityTimeout
    {
        get
        {
            return (long)GetAttributeValue("activityTimeout");
        }
        set
        {
            SetAttributeValue("activityTimeout", value);
        }
    }
    public long IdleTimeout
    {
        get
        {
            return (long)GetAttributeValue("idleTimeout");
        }
        set
        {
            SetAttributeValue("idleTimeout", value);
        }
    }
    public long RequestTimeout
    {
        get
        {
            return (long)GetAttributeValue("requestTimeout");
        }
        set
        {
            SetAttributeValue("requestTimeout", value);
        }
    }
    public long InstanceMaxRequests
    {
        get
        {
            return (long)GetAttributeValue("instanceMaxRequests");
        }
        set
        {
            SetAttributeValue("instanceMaxRequests", value);
        }
    }
    public long QueueLength
    {
        get
        {
            return (long)GetAttributeValue("queueLength");
        }
        set
        {
            SetAttributeValue("queueLength", value);
        }
    }
    public long RapidFailsPerMinute
    {
        get
        {
            return (long)GetAttributeValue("rapidFailsPerMinute");
        }
        set
        {
            SetAttributeValue("rapidFailsPerMinute", value);
        }
    }
    /// <summary>
    /// Treats the full path plus arguments pair as the identity of an application entry.
    /// </summary>
    [return: MarshalAsAttribute(UnmanagedType.U1)]
    public bool isEqual(string fullPath, string arguments)
    {
        // Both parts must match, ignoring case. For example, full path "C:\A\B.EXE" with arguments
        // "-X" matches "c:\a\b.exe" with "-x". The same path with different arguments does not
        // match, so one executable can appear under several argument strings.
        if (string.Compare(this.FullPath, fullPath, true) == 0 && string.Compare(this.Arguments, arguments, true) == 0)
            return true;
        else
            return false;
    }
}

/// <summary>
/// Wraps a handler mapping entry; besides its accessors it has two comparison helpers that decide
/// whether two mappings count as the same.
/// </summary>
[DefaultMemberAttribute("Item")]
sealed class HandlerElement : ConfigurationElement
{
    public string Name
    {
        get
        {
            return (string)this["name"];
        }
        set
        {
            this["name"] = value;
        }
    }
    public string Path
    {
        get
        {
            return (string)this["path"];
        }
        set
        {
            this["path"] = value;
        }
    }
    public string Verb
    {
        get
        {
            return (string)this["verb"];
        }
        set
        {
            this["verb"] = value;
        }
    }
    public string Type
    {
        get
        {
            return (string)this["type"];
        }
        set
        {
            this["type"] = value;
        }
    }
    public string Modules
    {
        get
        {
            return (string)this["modules"];
        }
        set
        {
            this["modules"] = value;
        }
    }
    public string ScriptProcessor
    {
        get
        {
            return (string)this["scriptProcessor"];
        }
        set
        {
            this["scriptProcessor"] = value;
        }
    }
    public string ResourceType
    {
        get
        {
            return (string)this["resourceType"];
        }
        set
        {
            this["resourceType"] = value;
        }
    }
    public string RequireAccess
    {
        get
        {
            return (string)this["requireAccess"];
        }
        set
        {
            this["requireAccess"] = value;
        }
    }
    public bool AllowPathInfo
    {
        [return: MarshalAsAttribute(UnmanagedType.U1)]
        get
        {
            return (bool)this["allowPathInfo"];
        }
        [param: MarshalAsAttribute(UnmanagedType.U1)]
        set
        {
            this["allowPathInfo"] = value;
        }
    }
    public string PreCondition
    {
        get
        {
            return (string)this["preCondition"];
        }
        set
        {
            this["preCondition"] = value;
        }
    }
    public long ResponseBufferLimit
    {
        get
        {
            // Needs the stored value boxed as long.
            return (long)this["responseBufferLimit"];
        }
        set
        {
            this["responseBufferLimit"] = value;
        }
    }
    /// <summary>
    /// Decides sameness from Path, Type, Modules, ScriptProcessor and the presence of the runtime
    /// marker in PreCondition; Name, Verb and the other attributes are not compared.
    /// </summary>
    [return: MarshalAsAttribute(UnmanagedType.U1)]
    public bool isEqualTo(HandlerElement handler)
    {
        // Path, Type and Modules use ordinary == comparison, which is case-sensitive.
        // ScriptProcessor is compared, ignoring case, only when the other handler's Type is null
        // or empty. Because Type must already be equal, that makes the check symmetric. The last
        // term only asks whether both PreConditions agree on containing "runtimeVersionv4.0".
        // Example: two handlers with equal Path and Modules, empty Type, and script processors
        // "a.dll" and "A.DLL" match when neither or both preconditions hold the marker.
        if (this.Path == handler.Path && this.Type == handler.Type && this.Modules == handler.Modules && (!string.IsNullOrEmpty(handler.Type) || string.Compare(this.ScriptProcessor, handler.ScriptProcessor, true) == 0) && this.PreCondition.Contains("runtimeVersionv4.0") == handler.PreCondition.Contains("runtimeVersionv4.0"))
            return true;
        else
            return false;
    }
    /// <summary>
    /// Returns true if any entry in the list matches this handler under isEqualTo's rules.
    /// </summary>
    [return: MarshalAsAttribute(UnmanagedType.U1)]
    public bool isEqualToHandlerListItem(List<HandlerElement> handlerList)
    {
        // A linear scan that stops at the first match; an empty list gives false. Each call is
        // handler.isEqualTo(this), with the list item as the receiver.
        foreach (HandlerElement handler in handlerList)
        {
            if (handler.isEqualTo(this))
                return true;
        }
        return false;
    }
}

[DefaultMemberAttribute("Item")]
sealed class AspLimitsElement : ConfigurationElement
{
    public long MaxRequestEntityAllowed
    {
        get
        {
            // Needs a boxed long; a value of another numeric type throws.
            return (long)this["maxRequestEntityAllowed"];
        }
        set
        {
            this["maxRequestEntityAllowed"] = value;
        }
    }
    public long BufferingLimit
    {
        get
        {
            return (long)this["bufferingLimit"];
        }
        set
        {
            this["bufferingLimit"] = value;
        }
    }
    /// <summary>
    /// Deletes the maxRequestEntityAllowed attribute from this element through its
    /// ConfigurationAttribute object, rather than writing a new value.
    /// </summary>
    public void removeMaxRequestEntityAllowed()
    {
        ConfigurationAttribute attribute = this.GetAttribute("maxRequestEntityAllowed");
        // The null check skips the delete when no attribute object comes back.
        if (attribute != null)
            attribute.Delete();
    }
    /// <summary>
    /// Same pattern as removeMaxRequestEntityAllowed, applied to bufferingLimit.
    /// </summary>
    public void removeBufferingLimit()
    {
        ConfigurationAttribute attribute = this.GetAttribute("bufferingLimit");
        if (attribute != null)
            attribute.Delete();
    }
}

/// <summary>
/// Every accessor goes through the indexer; the Allowed getter unboxes directly, so it needs a
/// boxed bool.
/// </summary>
[DefaultMemberAttribute("Item")]
sealed class IsapiCgiRestrictionElement : ConfigurationElement
{
    public string Path
    {
        get
        {
            return (string)this["path"];
        }
        set
        {
            this["path"] = value;
        }
    }
    public bool Allowed
    {
        [return: MarshalAsAttribute(UnmanagedType.U1)]
        get
        {
            return (bool)this["allowed"];
        }
        [param: MarshalAsAttribute(UnmanagedType.U1)]
        set
        {
            this["allowed"] = value;
        }
    }
    public string GroupId
    {
        get
        {
            return (string)this["groupId"];
        }
        set
        {
            this["groupId"] = value;
        }
    }
    public string Description
    {
        get
        {
            return (string)this["description"];
        }
        set
        {
            this["description"] = value;
        }
    }
}

/// <summary>
/// An entry is described by an address, a subnet mask or a domain name, plus whether it is allowed;
/// each is read and written as a raw attribute.
/// </summary>
[DefaultMemberAttribute("Item")]
sealed class IpSecurityRestrictionElement : ConfigurationElement
{
    public string IpAddress
    {
        get
        {
            return (string)this["ipAddress"];
        }
        set
        {
            this["ipAddress"] = value;
        }
    }
    public string SubnetMask
    {
        get
        {
            return (string)this["subnetMask"];
        }
        set
        {
            this["subnetMask"] = value;
        }
    }
    public string DomainName
    {
        get
        {
            return (string)this["domainName"];
        }
        set
        {
            this["domainName"] = value;
        }
    }
    public bool Allowed
    {
        [return: MarshalAsAttribute(UnmanagedType.U1)]
        get
        {
            return (bool)this["allowed"];
        }
        [param: MarshalAsAttribute(UnmanagedType.U1)]
        set
        {
            this["allowed"] = value;
        }
    }
}

/// <summary>
/// Two attributes, both read by unboxing casts, so each value must be stored as exactly bool and
/// long.
/// </summary>
[DefaultMemberAttribute("Item")]
sealed class DenyByConcurrentRequestsElement : ConfigurationElement
{
    public bool Enabled
    {
        [return: MarshalAsAttribute(UnmanagedType.U1)]
        get
        {
            return (bool)this["enabled"];
        }
        [param: MarshalAsAttribute(UnmanagedType.U1)]
        set
        {
            this["enabled"] = value;
        }
    }
    public long MaxConcurrentRequests
    {
        get
        {
            return (long)this["maxConcurrentRequests"];
        }
        set
        {
            this["maxConcurrentRequests"] = value;
        }
    }
}

/// <summary>
/// The request count and the interval in milliseconds are separate long attributes; this wrapper
/// does not relate or check them.
/// </summary>
[DefaultMemberAttribute("Item")]
sealed class DenyByRequestRateElement : ConfigurationElement
{
    public bool Enabled
    {
        [return: MarshalAsAttribute(UnmanagedType.U1)]
        get
        {
            return (bool)this["enabled"];
        }
        [param: MarshalAsAttribute(UnmanagedType.U1)]
        set
        {
            this["enabled"] = value;
        }
    }
    public long MaxRequests
    {
        get
        {
            return (long)this["maxRequests"];
        }
        set
        {
            this["maxRequests"] = value;
        }
    }
    public long RequestIntervalInMilliseconds
    {
        get
        {
            return (long)this["requestIntervalInMilliseconds"];
        }
        set
        {
            this["requestIntervalInMilliseconds"] = value;
        }
    }
}

/// <summary>
/// A name and value pair, both plain strings through the indexer.
/// </summary>
[DefaultMemberAttribute("Item")]
sealed class CustomHeaderElement : ConfigurationElement
{
    public string Name
    {
        get
        {
            return (string)this["name"];
        }
        set
        {
            this["name"] = value;
        }
    }
    public string Value
    {
        get
        {
            return (string)this["value"];
        }
        set
        {
            this["value"] = value;
        }
    }
}

/// <summary>
/// Reads and writes through GetAttributeValue and SetAttributeValue; SizeLimit needs a boxed long.
/// </summary>
[DefaultMemberAttribute("Item")]
sealed class HeaderLimitElement : ConfigurationElement
{
    public string Header
    {
        get
        {
            return (string)GetAttributeValue("header");
        }
        set
        {
            SetAttributeValue("header", value);
        }
    }
    public long SizeLimit
    {
        get
        {
            return (long)GetAttributeValue("sizeLimit");
        }
        set
        {
            SetAttributeValue("sizeLimit", value);
        }
    }
}

/// <summary>
/// Holds one scalar limit plus the nested header limits collection, which is cached after first
/// access.
/// </summary>
[DefaultMemberAttribute("Item")]
sealed class RequestLimitsElement : ConfigurationElement
{
    /// <summary>
    /// Null until HeaderLimits is first read; after that it keeps the collection wrapper returned
    /// by GetCollection.
    /// </summary>
    private HeaderLimitsCollection m_headerLimits;
    public long MaxAllowedContentLength
    {
        get
        {
            return (long)this["maxAllowedContentLength"];
        }
        set
        {
            this["maxAllowedContentLength"] = value;
        }
    }
    public HeaderLimitsCollection HeaderLimits
    {
        get
        {
            // On first access the "headerLimits" child collection is fetched and cast; later reads
            // return the cached object, so changes made through one reference are seen through the
            // next.
            if (this.m_headerLimits == null)
                this.m_headerLimits = (HeaderLimitsCollection)this.GetCollection("headerLimits", typeof(HeaderLimitsCollection));
            return this.m_headerLimits;
        }
    }
}

/// <summary>
/// Name, type and precondition of a module entry, each a string through the indexer.
/// </summary>
[DefaultMemberAttribute("Item")]
sealed class ModuleElement : ConfigurationElement
{
    public string Name
    {
        get
        {
            return (string)this["name"];
        }
        set
        {
            this["name"] = value;
        }
    }
    public string Type
    {
        get
        {
            return (string)this["type"];
        }
        set
        {
            this["type"] = value;
        }
    }
    public string PreCondition
    {
        get
        {
            return (string)this["preCondition"];
        }
        set
        {
            this["preCondition"] = value;
        }
    }
}

/// <summary>
/// An account entry inside a scope; IsRole needs a boxed bool.
/// </summary>
[DefaultMemberAttribute("Item")]
sealed class AuthorizationRuleScopeAccountElement : ConfigurationElement
{
    public string Name
    {
        get
        {
            return (string)this["name"];
        }
        set
        {
            this["name"] = value;
        }
    }
    public bool IsRole
    {
        [return: MarshalAsAttribute(UnmanagedType.U1)]
        get
        {
            return (bool)this["isRole"];
        }
        [param: MarshalAsAttribute(UnmanagedType.U1)]
        set
        {
            this["isRole"] = value;
        }
    }
}

/// <summary>
/// Pairs a scope path with its account collection and helpers that test and strip a parent scope
/// prefix.
/// </summary>
[DefaultMemberAttribute("Item")]
sealed class AuthorizationRuleScopeElement : ConfigurationElement
{
    /// <summary>
    /// Cached on first read of Accounts.
    /// </summary>
    private AuthorizationRuleScopeAccountCollection m_accounts;
    public string Path
    {
        get
        {
            return (string)this["path"];
        }
        set
        {
            this["path"] = value;
        }
    }
    public AuthorizationRuleScopeAccountCollection Accounts
    {
        get
        {
            // This overload takes no collection name, so it returns the element's default
            // collection, cast to the account collection type.
            if (this.m_accounts == null)
                this.m_accounts = (AuthorizationRuleScopeAccountCollection)this.GetCollection(typeof(AuthorizationRuleScopeAccountCollection));
            return this.m_accounts;
        }
    }
    /// <summary>
    /// True only when Path lies strictly below scope at a "/" boundary, ignoring case.
    /// </summary>
    [return: MarshalAsAttribute(UnmanagedType.U1)]
    public bool IsChildOf(string scope)
    {
        // The length test comes first, so Substring never reads past Path. Example: Path
        // "Default/App" with scope "default" gives 7 < 11 and "Default/" equals "default/", so the
        // result is true. Scope "Def" compares "Defa" with "Def/" and gives false. A scope equal
        // to Path fails the length test.
        if (scope.Length < this.Path.Length && string.Compare(this.Path.Substring(0, scope.Length + 1), scope + "/", true) == 0)
            return true;
        else
            return false;
    }
    /// <summary>
    /// Returns what follows the scope and its slash, for example "App" for Path "Default/App" and
    /// scope "Default"; any scope that is not a parent gives an empty string.
    /// </summary>
    public string getRelativePath(string scope)
    {
        if (this.IsChildOf(scope))
            return this.Path.Substring(scope.Length + 1);
        else
            return string.Empty;
    }
}

[DefaultMemberAttribute("Item")]
sealed class ManagementDelegationUserElement : ConfigurationElement
{
    public string Name
    {
        get
        {
            return (string)this["name"];
        }
        set
        {
            this["name"] = value;
        }
    }
    public bool IsRole
    {
        [return: MarshalAsAttribute(UnmanagedType.U1)]
        get
        {
            return (bool)this["isRole"];
        }
        [param: MarshalAsAttribute(UnmanagedType.U1)]
        set
        {
            this["isRole"] = value;
        }
    }
    /// <summary>
    /// The stored value is unboxed straight to the enum type.
    /// </summary>
    public PermissionAccessType AccessType
    {
        get
        {
            return (PermissionAccessType)this["accessType"];
        }
        set
        {
            this["accessType"] = value;
        }
    }
}

[DefaultMemberAttribute("Item")]
sealed class ManagementDelegationRuleElement : ConfigurationElement
{
    /// <summary>
    /// Cached on first read of Users.
    /// </summary>
    private ManagementDelegationUserCollection m_users;
    public bool Enabled
    {
        [return: MarshalAsAttribute(UnmanagedType.U1)]
        get
        {
            return (bool)this["enabled"];
        }
        [param: MarshalAsAttribute(UnmanagedType.U1)]
        set
        {
            this["enabled"] = value;
        }
    }
    public string Providers
    {
        get
        {
            return (string)this["providers"];
        }
        set
        {
            this["providers"] = value;
        }
    }
    public string Actions
    {
        get
        {
            return (string)this["actions"];
        }
        set
        {
            this["actions"] = value;
        }
    }
    public string Path
    {
        get
        {
            return (string)this["path"];
        }
        set
        {
            this["path"] = value;
        }
    }
    public DelegationRulePathType PathType
    {
        get
        {
            // The stored value is unboxed straight to the enum type.
            return (DelegationRulePathType)this["pathType"];
        }
        set
        {
            this["pathType"] = value;
        }
    }
    public ManagementDelegationUserCollection Users
    {
        get
        {
            // The users are held in the child collection named "permissions", not one named
            // "users".
            if (this.m_users == null)
                this.m_users = (ManagementDelegationUserCollection)this.GetCollection("permissions", typeof(ManagementDelegationUserCollection));
            return this.m_users;
        }
    }
}

/// <summary>
/// One name attribute, read and written through GetAttributeValue and SetAttributeValue.
/// </summary>
[DefaultMemberAttribute("Item")]
sealed class RewriteAllowedServerVariablesElement : ConfigurationElement
{
    public string Name
    {
        get
        {
            return (string)GetAttributeValue("name");
        }
        set
        {
            SetAttributeValue("name", value);
        }
    }
}

/// <summary>
/// The match child of a rewrite rule; its bool getters unbox directly and need boxed bools.
/// </summary>
[DefaultMemberAttribute("Item")]
sealed class RewriteRuleMatchElement : ConfigurationElement
{
    public string Url
    {
        get
        {
            return (string)GetAttributeValue("url");
        }
        set
        {
            SetAttributeValue("url", value);
        }
    }
    public bool IgnoreCase
    {
        [return: MarshalAsAttribute(UnmanagedType.U1)]
        get
        {
            return (bool)GetAttributeValue("ignoreCase");
        }
        [param: MarshalAsAttribute(UnmanagedType.U1)]
        set
        {
            SetAttributeValue("ignoreCase", value);
        }
    }
    public bool Negate
    {
        [return: MarshalAsAttribute(UnmanagedType.U1)]
        get
        {
            return (bool)GetAttributeValue("negate");
        }
        [param: MarshalAsAttribute(UnmanagedType.U1)]
        set
        {
            SetAttributeValue("negate", value);
        }
    }
}

/// <summary>
/// One condition in a rule's conditions collection; MatchType is unboxed straight to its enum.
/// </summary>
[DefaultMemberAttribute("Item")]
sealed class RewriteRuleConditionElement : ConfigurationElement
{
    public string Input
    {
        get
        {
            return (string)GetAttributeValue("input");
        }
        set
        {
            SetAttributeValue("input", value);
        }
    }
    public RewriteRuleConditionMatchType MatchType
    {
        get
        {
            return (RewriteRuleConditionMatchType)GetAttributeValue("matchType");
        }
        set
        {
            SetAttributeValue("matchType", value);
        }
    }
    public string Pattern
    {
        get
        {
            return (string)GetAttributeValue("pattern");
        }
        set
        {
            SetAttributeValue("pattern", value);
        }
    }
    public bool IgnoreCase
    {
        [return: MarshalAsAttribute(UnmanagedType.U1)]
        get
        {
            return (bool)GetAttributeValue("ignoreCase");
        }
        [param: MarshalAsAttribute(UnmanagedType.U1)]
        set
        {
            SetAttributeValue("ignoreCase", value);
        }
    }
    public bool Negate
    {
        [return: MarshalAsAttribute(UnmanagedType.U1)]
        get
        {
            return (bool)GetAttributeValue("negate");
        }
        [param: MarshalAsAttribute(UnmanagedType.U1)]
        set
        {
            SetAttributeValue("negate", value);
        }
    }
}

/// <summary>
/// One server variable entry; Replace needs a boxed bool.
/// </summary>
[DefaultMemberAttribute("Item")]
sealed class RewriteRuleServerVariableElement : ConfigurationElement
{
    public string Name
    {
        get
        {
            return (string)GetAttributeValue("name");
        }
        set
        {
            SetAttributeValue("name", value);
        }
    }
    public string Value
    {
        get
        {
            return (string)GetAttributeValue("value");
        }
        set
        {
            SetAttributeValue("value", value);
        }
    }
    public bool Replace
    {
        [return: MarshalAsAttribute(UnmanagedType.U1)]
        get
        {
            return (bool)GetAttributeValue("replace");
        }
        [param: MarshalAsAttribute(UnmanagedType.U1)]
        set
        {
            SetAttributeValue("replace", value);
        }
    }
}

/// <summary>
/// The action child of a rewrite rule; the enum getters unbox straight to their enums.
/// </summary>
[DefaultMemberAttribute("Item")]
sealed class RewriteRuleActionElement : ConfigurationElement
{
    public RewriteRuleActionType Type
    {
        get
        {
            return (RewriteRuleActionType)GetAttributeValue("type");
        }
        set
        {
            SetAttributeValue("type", value);
        }
    }
    public string Url
    {
        get
        {
            return (string)GetAttributeValue("url");
        }
        set
        {
            SetAttributeValue("url", value);
        }
    }
    public bool AppendQueryString
    {
        [return: MarshalAsAttribute(UnmanagedType.U1)]
        get
        {
            return (bool)GetAttributeValue("appendQueryString");
        }
        [param: MarshalAsAttribute(UnmanagedType.U1)]
        set
        {
            SetAttributeValue("appendQueryString", value);
        }
    }
    public bool LogRewrittenUrl
    {
        [return: MarshalAsAttribute(UnmanagedType.U1)]
        get
        {
            return (bool)GetAttributeValue("logRewrittenUrl");
        }
        [param: MarshalAsAttribute(UnmanagedType.U1)]
        set
        {
            SetAttributeValue("logRewrittenUrl", value);
        }
    }
    public RewriteRuleActionRedirectType RedirectType
    {
        get
        {
            return (RewriteRuleActionRedirectType)GetAttributeValue("redirectType");
        }
        set
        {
            SetAttributeValue("redirectType", value);
        }
    }
    public uint StatusCode
    {
        get
        {
            // Needs a boxed uint exactly; a value stored as a boxed int or long throws here.
            return (uint)GetAttributeValue("statusCode");
        }
        set
        {
            SetAttributeValue("statusCode", value);
        }
    }
    public uint SubStatusCode
    {
        get
        {
            // Same rule as StatusCode: the value must be boxed as uint.
            return (uint)GetAttributeValue("subStatusCode");
        }
        set
        {
            SetAttributeValue("subStatusCode", value);
        }
    }
    public string StatusReason
    {
        get
        {
            return (string)GetAttributeValue("statusReason");
        }
        set
        {
            SetAttributeValue("statusReason", value);
        }
    }
    public string StatusDescription
    {
        get
        {
            return (string)GetAttributeValue("statusDescription");
        }
        set
        {
            SetAttributeValue("statusDescription", value);
        }
    }
}

/// <summary>
/// A rewrite rule with four lazily fetched children. Match and Action are single child elements,
/// and Conditions and ServerVariables are collections; each is cached in its own field.
/// </summary>
[DefaultMemberAttribute("Item")]
sealed class RewriteRuleElement : ConfigurationElement
{
    /// <summary>
    /// Each of these four fields stays null until its property is first read, then holds the
    /// wrapper for the rest of this object's life.
    /// </summary>
    private RewriteRuleMatchElement m_match;
    private RewriteRuleConditionCollection m_conditions;
    private RewriteRuleServerVariableCollection m_serverVariables;
    private RewriteRuleActionElement m_action;
    public string Name
    {
        get
        {
            return (string)GetAttributeValue("name");
        }
        set
        {
            SetAttributeValue("name", value);
        }
    }
    public bool Enabled
    {
        [return: MarshalAsAttribute(UnmanagedType.U1)]
        get
        {
            return (bool)GetAttributeValue("enabled");
        }
        [param: MarshalAsAttribute(UnmanagedType.U1)]
        set
        {
            SetAttributeValue("enabled", value);
        }
    }
    public RewriteRulePatternSyntax PatternSyntax
    {
        get
        {
            return (RewriteRulePatternSyntax)GetAttributeValue("patternSyntax");
        }
        set
        {
            SetAttributeValue("patternSyntax", value);
        }
    }
    public bool StopProcessing
    {
        [return: MarshalAsAttribute(UnmanagedType.U1)]
        get
        {
            return (bool)GetAttributeValue("stopProcessing");
        }
        [param: MarshalAsAttribute(UnmanagedType.U1)]
        set
        {
            SetAttributeValue("stopProcessing", value);
        }
    }
    public RewriteRuleMatchElement Match
    {
        get
        {
            // The first read fetches the "match" child element; later reads return the cached
            // wrapper, so edits through it are not lost between reads.
            if (null == this.m_match)
                this.m_match = (RewriteRuleMatchElement)this.GetChildElement("match", typeof(RewriteRuleMatchElement));
            return this.m_match;
        }
    }
    public RewriteRuleConditionCollection Conditions
    {
        get
        {
            // Fetches the "conditions" child collection once and caches it the same way as Match.
            if (null == this.m_conditions)
                this.m_conditions = (RewriteRuleConditionCollection)this.GetCollection("conditions", typeof(RewriteRuleConditionCollection));
            return this.m_conditions;
        }
    }
    public RewriteRuleServerVariableCollection ServerVariables
    {
        get
        {
            // Fetches the "serverVariables" child collection once and caches it.
            if (null == this.m_serverVariables)
                this.m_serverVariables = (RewriteRuleServerVariableCollection)this.GetCollection("serverVariables", typeof(RewriteRuleServerVariableCollection));
            return this.m_serverVariables;
        }
    }
    public RewriteRuleActionElement Action
    {
        get
        {
            // Fetches the "action" child element once and caches it.
            if (null == this.m_action)
                this.m_action = (RewriteRuleActionElement)this.GetChildElement("action", typeof(RewriteRuleActionElement));
            return this.m_action;
        }
    }
}
