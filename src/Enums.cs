/*
 * Enumerations for access policy flags, cache control and cache policy, SSL policy for FTP control
 * and data channels, delegation rule path matching, FTP access and permissions, and HTTP error and
 * redirect responses.
 */
using System;

/// <summary>
/// Members are bit flags meant to be combined with OR, so Read | Write | Script has the value 1 + 2
/// + 512 = 515.
/// </summary>
[Flags]
internal enum AccessPolicyAttribute
{
    None = 0,
    Read = 1,
    Write = 2,
    Execute = 4,
    Source = 16,
    Script = 512,
    NoRemoteWrite = 1024,
    NoRemoteRead = 4096,
    NoRemoteExecute = 8192,
    NoRemoteScript = 16384,
}

internal enum CacheControlMode
{
    NoControl = 0,
    DisableCache = 1,
    UseMaxAge = 2,
    UseExpires = 3,
}

internal enum CachePolicyType
{
    DontCache = 0,
    CacheUntilChange = 1,
    CacheForTimePeriod = 2,
    DisableCache = 3,
}

internal enum ControlChannelPolicyType
{
    cSslAllow = 0,
    cSslRequire = 1,
    cSslRequireCredentialOnly = 2,
}

internal enum DataChannelPolicyType
{
    dSslAllow = 0,
    dSslRequire = 1,
    dSslDeny = 2,
}

internal enum DelegationRulePathType
{
    PathPrefix = 1,
    StringPrefix = 2,
    StringSuffix = 3,
    ConnectionString = 4,
    RegularExpression = 5,
}

internal enum FtpAccessType
{
    AccessAllow = 0,
    AccessDeny = 1,
}

/// <summary>
/// Flags with no zero member, so Read | Write is 3, and a default value of 0 has no name.
/// </summary>
[Flags]
internal enum FtpPermissions
{
    Read = 1,
    Write = 2,
}

internal enum HttpErrorResponseMode
{
    ResponseModeFile = 0,
    ResponseModeExecuteURL = 1,
    ResponseModeRedirect = 2,
}

internal enum HttpRedirectResponseStatusAttribute
{
    /// <summary>
    /// Each value equals its HTTP status code, so a cast to int gives 302, 301 or 307 directly.
    /// </summary>
    Found = 302,
    Permanent = 301,
    Temporary = 307,
}
