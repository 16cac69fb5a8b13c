/*
 * Defines internal enums for logging fields, permissions, URL rewrite rules, SSL, tracing, user
 * isolation and WebDAV access. The four marked [Flags] give each option its own bit, so options
 * combine by bitwise OR; the others pick one value.
 */
using System;

/// <summary>
/// Each member is a distinct power of two; for example Date | Time | ClientIP gives 1 + 2 + 4 = 7.
/// </summary>
[Flags]
internal enum LogExtFileFlagsType
{
	BytesRecv = 8192,
	BytesSent = 4096,
	ClientIP = 4,
	ComputerName = 32,
	Cookie = 131072,
	Date = 1,
	Host = 1048576,
	HttpStatus = 1024,
	HttpSubStatus = 2097152,
	Method = 128,
	ProtocolVersion = 524288,
	Referer = 262144,
	ServerIP = 64,
	ServerPort = 32768,
	SiteName = 16,
	Time = 2,
	TimeTaken = 16384,
	UriQuery = 512,
	UriStem = 256,
	UserAgent = 65536,
	UserName = 8,
	Win32Status = 2048
}

internal enum PermissionAccessType
{
	Allow = 1,
	Deny = 2
}

internal enum RewriteOutboundRuleActionType
{
	None = 0,
	Rewrite = 1
}

internal enum RewriteOutboundRuleConditionMatchType
{
	Pattern = 0
}

/// <summary>
/// CustomTags is 32768, so bits 2048 through 16384 have no member here.
/// </summary>
[Flags]
internal enum RewriteOutboundRuleFilterByTagsMatchType
{
	None = 0,
	Anchor = 1,
	Area = 2,
	Base = 4,
	Form = 8,
	Frame = 16,
	Head = 32,
	IFrame = 64,
	Img = 128,
	Input = 256,
	Link = 512,
	Script = 1024,
	CustomTags = 32768
}

/// <summary>
/// Each value equals its HTTP status code, so casting Temporary to int yields 307.
/// </summary>
internal enum RewriteRuleActionRedirectType
{
	Permanent = 301,
	Found = 302,
	SeeOther = 303,
	Temporary = 307
}

internal enum RewriteRuleActionType
{
	None = 0,
	Rewrite = 1,
	Redirect = 2,
	CustomResponse = 3,
	AbortRequest = 4
}

internal enum RewriteRuleConditionMatchType
{
	Pattern = 0,
	IsFile = 1,
	IsDirectory = 2
}

internal enum RewriteRuleConditionsLogicalGrouping
{
	MatchAll = 0,
	MatchAny = 1
}

internal enum RewriteRulePatternSyntax
{
	ECMAScript = 0,
	Wildcard = 1,
	ExactMatch = 2
}

/// <summary>
/// The bits are not contiguous, so Ssl | SslRequireCert is 8 + 64 = 72.
/// </summary>
[Flags]
internal enum SslFlagsAttribute
{
	None = 0,
	Ssl = 8,
	SslNegotiateCert = 32,
	SslRequireCert = 64,
	Ssl128 = 256
}

internal enum TraceAreaVerbosityType
{
	General = 0,
	CriticalError = 1,
	Error = 2,
	Warning = 3,
	Information = 4,
	Verbose = 5
}

internal enum UserIsolationMode
{
	StartInUsersDirectory = 0,
	IsolateRootDirectoryOnly = 1,
	ActiveDirectoryIsolation = 2,
	IsolateAllDirectories = 3,
	IsolateNone = 4,
	CustomIsolation = 5
}

[Flags]
internal enum WebDavAccessAttribute
{
	None = 0,
	Read = 1,
	Write = 2,
	Source = 16
}
