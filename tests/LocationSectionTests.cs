/*
 * Exercises per-location configuration sections: each test opens a ConfigFolder, edits sections
 * for paths such as "Site/app" inside Change, then rereads them inside Check and sometimes
 * searches the raw AppHost text. The assertions require that values written inside Change are seen
 * again by Check. A path with no value of its own must report what its nearest parent or the
 * global level holds, and a setting made at one path must never show up at its parent. Reads made
 * before any write in Change pin the inherited starting values, so later asserts can tell a
 * written value from an inherited one.
 */
using System;
using Xunit;

public class LocationSectionTests
{
    [Fact]
    public void LocationReadsItsParentsValueUntilItSetsItsOwn()
    {
        using (ConfigFolder folder = new ConfigFolder())
        {
            folder.Change(f =>
            {
                // Before any write, Site/app/deep has no value of its own, so true here is
                // inherited from a parent, while Site/docs reports false; the Check below relies
                // on these starting values.
                Assert.True(f.getDirectoryBrowseSection("Site/app/deep").Enabled);
                Assert.False(f.getDirectoryBrowseSection("Site/docs").Enabled);
                Assert.False(f.getHttpLoggingSection("Site/app").DontLog);
                // This writes at the deeper path only: Check expects Site/app to keep reading
                // true, so the new value must not spread upward.
                f.getDirectoryBrowseSection("Site/app/deep").Enabled = false;
                // This is set on Site/app so that Check can see Site/app/deep inherit it while
                // Site stays false.
                f.getHttpLoggingSection("Site/app").DontLog = true;
            });
            folder.Check(f =>
            {
                Assert.True(f.getDirectoryBrowseSection("Site/app").Enabled);
                Assert.False(f.getDirectoryBrowseSection("Site/app/deep").Enabled);
                Assert.True(f.getHttpLoggingSection("Site/app/deep").DontLog);
                Assert.False(f.getHttpLoggingSection("Site").DontLog);
            });
            // Writing at a path that had no value of its own is expected to add a location element
            // for that exact path to the AppHost text.
            Assert.Contains("<location path=\"Site/app/deep\">", folder.AppHost);
        }
    }

    [Fact]
    public void AuthenticationAtALocation()
    {
        using (ConfigFolder folder = new ConfigFolder())
        {
            folder.Change(f =>
            {
                // IUSR is read, not written, so it comes from the configuration this location
                // inherits.
                Assert.Equal("IUSR", f.getAnonymousAuthenticationSection("Site/app").userName);
                f.getAnonymousAuthenticationSection("Site/app").enabled = false;
                f.getBasicAuthenticationSection("Site/app").enabled = true;
                f.getWindowsAuthenticationSection("Site/app").enabled = true;
                IisClientCertificateMappingAuthenticationSection mapping = f.getIisClientCertificateMappingAuthenticationSection("Site/app");
                mapping.Enabled = true;
                mapping.OneToOneCertificateMappingsEnabled = true;
                // The string is only the key of the new one-to-one mapping; Check reads the entry
                // back through the indexer with the same key.
                OneToOneMappingsElement added = mapping.OneToOneMappings.Add("MIIB");
                added.UserName = "user";
                added.Password = "pw";
                added.Enabled = true;
            });
            folder.Check(f =>
            {
                Assert.False(f.getAnonymousAuthenticationSection("Site/app").enabled);
                // Disabling anonymous authentication at Site/app must leave the parent Site
                // enabled.
                Assert.True(f.getAnonymousAuthenticationSection("Site").enabled);
                Assert.True(f.getBasicAuthenticationSection("Site/app").enabled);
                // CORP is never set in this test, so enabling basic authentication at Site/app
                // keeps the inherited logon domain.
                Assert.Equal("CORP", f.getBasicAuthenticationSection("Site/app").defaultLogonDomain);
                Assert.True(f.getWindowsAuthenticationSection("Site/app").enabled);
                IisClientCertificateMappingAuthenticationSection mapping = f.getIisClientCertificateMappingAuthenticationSection("Site/app");
                Assert.True(mapping.OneToOneCertificateMappingsEnabled);
                // Only the one-to-one flag was set, so the many-to-one flag keeps its false value.
                Assert.False(mapping.ManyToOneCertificateMappingsEnabled);
                Assert.Equal("user", mapping.OneToOneMappings["MIIB"].UserName);
                Assert.True(mapping.OneToOneMappings["MIIB"].Enabled);
            });
        }
    }

    [Fact]
    public void RedirectDefaultDocumentsAndHttpErrors()
    {
        using (ConfigFolder folder = new ConfigFolder())
        {
            folder.Change(f =>
            {
                HttpRedirectSection redirect = f.getHttpRedirectSection("Site/app");
                // Found is the inherited status before the write; Check expects Permanent
                // afterwards.
                Assert.Equal(HttpRedirectResponseStatusAttribute.Found, redirect.httpResponseStatus);
                redirect.enabled = true;
                redirect.destination = "https://example.com/";
                redirect.httpResponseStatus = HttpRedirectResponseStatusAttribute.Permanent;
                f.getDefaultDocumentSection("Site/app").files.Add("index.php");
                f.getDefaultDocumentSection("Site/app").enabled = true;
                HttpErrorSection errors = f.getHttpErrorSection("Site/app");
                // Site/app starts with no custom error entries, so the entry added next is the
                // only one.
                Assert.Equal(0, errors.errors.Count);
                // Add takes status 404 and substatus 2; the lock is set on the returned element
                // and read back in Check through Get(404, 2).
                errors.errors.Add(404, 2, "404-2.htm").locked = true;
            });
            folder.Check(f =>
            {
                HttpRedirectSection redirect = f.getHttpRedirectSection("Site/app");
                Assert.Equal(HttpRedirectResponseStatusAttribute.Permanent, redirect.httpResponseStatus);
                Assert.Equal("https://example.com/", redirect.destination);
                // exactDestination is never written, so it keeps false after the other redirect
                // fields change.
                Assert.False(redirect.exactDestination);
                Assert.Equal("index.php", f.getDefaultDocumentSection("Site/app").files[0].file);
                HttpErrorElement error = f.getHttpErrorSection("Site/app").errors.Get(404, 2);
                Assert.True(error.locked);
                // The lock set at Site/app must not reach the global error list, whose 404 entry
                // with substatus -1 stays unlocked.
                Assert.False(f.getGlobalHttpErrorSection().errors.Get(404, -1).locked);
            });
            // The enum value is expected to be written by name, not by number.
            Assert.Contains("httpResponseStatus=\"Permanent\"", folder.AppHost);
        }
    }

    [Fact]
    public void StaticContentSslFlagsAndAspSettings()
    {
        using (ConfigFolder folder = new ConfigFolder())
        {
            folder.Change(f =>
            {
                StaticContentSection content = f.getStaticContentSection("Site/app");
                // Maps are keyed by extension; Check reads this one through
                // getAsDictionary()[".webp"].
                content.mimeMaps.Add(".webp", "image/webp");
                content.clientCache.cacheControlMode = CacheControlMode.UseMaxAge;
                // Seven days is written as the TimeSpan text 7.00:00:00, as the AppHost assert
                // after Check requires.
                content.clientCache.cacheControlMaxAge = TimeSpan.FromDays(7);
                SecurityAccessSection access = f.getSecurityAccessSection("Site/app");
                // The three calls build the flags step by step: Ssl gives Ssl; adding
                // SslRequireCert|Ssl128 gives Ssl|SslRequireCert|Ssl128; clearing Ssl128 leaves
                // Ssl|SslRequireCert, the exact value Check expects.
                access.setSslFlag(SslFlagsAttribute.Ssl, true);
                access.setSslFlag(SslFlagsAttribute.SslRequireCert | SslFlagsAttribute.Ssl128, true);
                access.setSslFlag(SslFlagsAttribute.Ssl128, false);
                AspSection asp = f.getAspSection("Site/app");
                // True here is inherited, which is why the later remove call can bring it back.
                Assert.True(asp.AppAllowClientDebug);
                asp.AppAllowClientDebug = false;
                asp.AppAllowDebugging = true;
                asp.EnableParentPaths = true;
                asp.Limits.BufferingLimit = 10;
            });
            folder.Check(f =>
            {
                StaticContentSection content = f.getStaticContentSection("Site/app");
                Assert.Equal("image/webp", content.mimeMaps.getAsDictionary()[".webp"].mimeType);
                Assert.Equal(CacheControlMode.UseMaxAge, content.clientCache.cacheControlMode);
                SecurityAccessSection access = f.getSecurityAccessSection("Site/app");
                Assert.Equal(SslFlagsAttribute.Ssl | SslFlagsAttribute.SslRequireCert, access.sslFlags);
                // Of the two bits in the mask only SslRequireCert is set, yet the result is true,
                // so getSslFlag reports whether any bit of the given mask is set.
                Assert.True(access.getSslFlag(SslFlagsAttribute.SslRequireCert | SslFlagsAttribute.SslNegotiateCert));
                Assert.False(access.getSslFlag(SslFlagsAttribute.Ssl128));
                // The flags were written at Site/app only, so the parent keeps None.
                Assert.Equal(SslFlagsAttribute.None, f.getSecurityAccessSection("Site").sslFlags);
                AspSection asp = f.getAspSection("Site/app");
                Assert.False(asp.AppAllowClientDebug);
                // Removing the local values makes the section fall back to inherited ones:
                // AppAllowClientDebug returns to true, AppAllowDebugging to false and
                // BufferingLimit to 4194304, while EnableParentPaths, which is not removed, keeps
                // true.
                asp.removeAppAllowClientDebug();
                asp.removeAppAllowDebugging();
                asp.Limits.removeBufferingLimit();
                Assert.True(asp.AppAllowClientDebug);
                Assert.False(asp.AppAllowDebugging);
                Assert.True(asp.EnableParentPaths);
                Assert.Equal(4194304L, asp.Limits.BufferingLimit);
            });
            // Flags are written as comma-separated names.
            Assert.Contains("sslFlags=\"Ssl,SslRequireCert\"", folder.AppHost);
            Assert.Contains("cacheControlMaxAge=\"7.00:00:00\"", folder.AppHost);
        }
    }

    [Fact]
    public void FiltersCustomHeadersWebDavAndRequestFiltering()
    {
        using (ConfigFolder folder = new ConfigFolder())
        {
            folder.Change(f =>
            {
                // Add takes the filter name and the DLL path; Check looks the filter up again by
                // that name.
                f.getIsapiFilterSection("Site/app").IsapiFilters.Add("Local", "C:\\filters\\local.dll").EnableCache = true;
                f.getHttpProtocolSection("Site/app").CustomHeaders.Add("X-Powered-By", "PHP");
                f.getWebDavAuthoringSection("Site/app").Enabled = true;
                // DefaultAccess is a flags value, and both bits must survive the round trip.
                f.getWebDavAuthoringRulesSection("Site/app").DefaultAccess = WebDavAccessAttribute.Read | WebDavAccessAttribute.Source;
                RequestFilteringSection filtering = f.getRequestFilteringSection("Site/app");
                // 30000000 is the inherited limit before the local 1024 replaces it.
                Assert.Equal(30000000L, filtering.RequestLimits.MaxAllowedContentLength);
                filtering.RequestLimits.MaxAllowedContentLength = 1024;
                // Header limits are keyed by header name with the size as the second argument;
                // Check reads SizeLimit back as a long.
                filtering.RequestLimits.HeaderLimits.Add("Host", 200);
            });
            folder.Check(f =>
            {
                Assert.True(f.getIsapiFilterSection("Site/app").IsapiFilters["Local"].EnableCache);
                Assert.Equal("PHP", f.getHttpProtocolSection("Site/app").CustomHeaders["X-Powered-By"].Value);
                Assert.True(f.getWebDavAuthoringSection("Site/app").Enabled);
                Assert.Equal(WebDavAccessAttribute.Read | WebDavAccessAttribute.Source, f.getWebDavAuthoringRulesSection("Site/app").DefaultAccess);
                Assert.Equal(1024L, f.getRequestFilteringSection("Site/app").RequestLimits.MaxAllowedContentLength);
                Assert.Equal(200L, f.getRequestFilteringSection("Site/app").RequestLimits.HeaderLimits["Host"].SizeLimit);
            });
        }
    }

    [Fact]
    public void IpAndDynamicIpSecurity()
    {
        using (ConfigFolder folder = new ConfigFolder())
        {
            folder.Change(f =>
            {
                IpSecuritySection ip = f.getIpSecuritySection("Site/app");
                ip.AllowUnlisted = true;
                // Each restriction is identified by address and mask together.
                ip.Restrictions.Add("10.0.0.0", "255.0.0.0").Allowed = false;
                DynamicIpSecuritySection dynamic = f.getDynamicIpSecuritySection("Site/app");
                dynamic.DenyByConcurrentRequests.Enabled = true;
                dynamic.DenyByConcurrentRequests.MaxConcurrentRequests = 5;
                // The rate limits are set but DenyByRequestRate.Enabled is not, so Check expects
                // it to stay false while the stored interval still reads back.
                dynamic.DenyByRequestRate.MaxRequests = 20;
                dynamic.DenyByRequestRate.RequestIntervalInMilliseconds = 200;
            });
            folder.Check(f =>
            {
                IpSecuritySection ip = f.getIpSecuritySection("Site/app");
                Assert.True(ip.AllowUnlisted);
                Assert.False(ip.EnableReverseDns);
                Assert.False(ip.Restrictions.Get("10.0.0.0", "255.0.0.0").Allowed);
                // The same address with another mask finds nothing, showing that Get matches on
                // both values.
                Assert.Null(ip.Restrictions.Get("10.0.0.0", "255.255.0.0"));
                DynamicIpSecuritySection dynamic = f.getDynamicIpSecuritySection("Site/app");
                Assert.Equal(5L, dynamic.DenyByConcurrentRequests.MaxConcurrentRequests);
                Assert.False(dynamic.DenyByRequestRate.Enabled);
                Assert.Equal(200L, dynamic.DenyByRequestRate.RequestIntervalInMilliseconds);
            });
        }
    }

    [Fact]
    public void ModulesCgiServerRuntimeAndHandlerAccessPolicy()
    {
        using (ConfigFolder folder = new ConfigFolder())
        {
            folder.Change(f =>
            {
                // PreCondition is set on the element that Add returns; Check finds the module
                // again by name.
                f.getModulesSection("Site/app").Modules.Add("RewriteModule").PreCondition = "managedHandler";
                // The CGI section only needs to be obtainable for this location.
                Assert.NotNull(f.getCgiSection("Site/app"));
                f.getServerRuntimeSection("Site/app").uploadReadAheadSize = 49152;
                HandlerSection handlers = f.getHandlerSection("Site/app");
                // Site/app starts with Read allowed and Script denied even though the global
                // handler section allows Script, so the location already has its own accessPolicy.
                Assert.True(handlers.getAccessPolicyFlag(AccessPolicyAttribute.Read));
                Assert.False(handlers.getAccessPolicyFlag(AccessPolicyAttribute.Script));
                Assert.True(f.getGlobalHandlerSection().getAccessPolicyFlag(AccessPolicyAttribute.Script));
                // Setting Script|Execute and then clearing Read leaves exactly Script|Execute, as
                // Check expects.
                handlers.setAccessPolicyFlag(AccessPolicyAttribute.Script | AccessPolicyAttribute.Execute, true);
                handlers.setAccessPolicyFlag(AccessPolicyAttribute.Read, false);
                // LockElements starts empty at this location before being set to clear.
                Assert.Equal("", handlers.LockElements);
                handlers.LockElements = "clear";
            });
            folder.Check(f =>
            {
                Assert.Equal("managedHandler", f.getModulesSection("Site/app").Modules["RewriteModule"].PreCondition);
                Assert.Equal(49152L, f.getServerRuntimeSection("Site/app").uploadReadAheadSize);
                HandlerSection handlers = f.getHandlerSection("Site/app");
                Assert.Equal(AccessPolicyAttribute.Script | AccessPolicyAttribute.Execute, handlers.accessPolicy);
                Assert.Equal("clear", handlers.LockElements);
            });
            // The serialized flag names appear as Execute,Script, not in the order the code set
            // them.
            Assert.Contains("accessPolicy=\"Execute,Script\"", folder.AppHost);
        }
    }

    [Fact]
    public void RewriteRulesOutboundRulesAndAllowedVariables()
    {
        using (ConfigFolder folder = new ConfigFolder())
        {
            folder.Change(f =>
            {
                RewriteRuleCollection rules = f.getRewriteRuleSection("Site/app").Rules;
                // The rule added next with true is expected at index 0 in Check, ahead of
                // "second", which was added first.
                rules.Add("second", false);
                RewriteRuleElement rule = rules.Add("first", true);
                rule.Match.Url = "^old/(.*)";
                // Add returns true when the condition is new.
                Assert.True(rule.Conditions.Add("{HTTPS}", "off", RewriteRuleConditionMatchType.Pattern, true, false));
                // This differs from the previous condition only in letter case, and Add returns
                // false; Check confirms a single condition, so conditions compare without regard
                // to case.
                Assert.False(rule.Conditions.Add("{https}", "OFF", RewriteRuleConditionMatchType.Pattern, true, false));
                rule.Conditions.LogicalGrouping = RewriteRuleConditionsLogicalGrouping.MatchAny;
                rule.ServerVariables.Add("HTTP_X_ORIGINAL", "{URL}");
                rule.Action.Type = RewriteRuleActionType.Redirect;
                rule.Action.RedirectType = RewriteRuleActionRedirectType.Found;
                rule.Action.Url = "new/{R:1}";
                RewriteOutboundRuleSection outbound = f.getRewriteOutboundRuleSection("Site/app");
                // The precondition named IsHtml gets one condition; the outbound rule below refers
                // to it by that name.
                outbound.PreConditions.Add("IsHtml").Conditions.Add("{RESPONSE_CONTENT_TYPE}", "^text/html");
                RewriteOutboundRuleElement outboundRule = outbound.Rules.Add("links");
                outboundRule.PreCondition = "IsHtml";
                // FilterByTags is a flags value holding two tags at once.
                outboundRule.Match.FilterByTags = RewriteOutboundRuleFilterByTagsMatchType.Anchor | RewriteOutboundRuleFilterByTagsMatchType.Img;
                // Check looks this condition up again with the same five arguments.
                outboundRule.Conditions.Add("{URL}", "x", RewriteOutboundRuleConditionMatchType.Pattern, false, true);
                outboundRule.Action.Type = RewriteOutboundRuleActionType.Rewrite;
                // The variable that the inbound rule sets is added to the allowed list at the same
                // location.
                f.getRewriteAllowedServerVariablesSection("Site/app").Variables.Add("HTTP_X_ORIGINAL");
            });
            folder.Check(f =>
            {
                RewriteRuleCollection rules = f.getRewriteRuleSection("Site/app").Rules;
                Assert.Equal("first", rules[0].Name);
                // Rule lookup by name ignores case: FIRST finds the rule added as first.
                RewriteRuleElement rule = rules["FIRST"];
                Assert.Equal(1, rule.Conditions.Count);
                Assert.Equal(RewriteRuleConditionsLogicalGrouping.MatchAny, rule.Conditions.LogicalGrouping);
                Assert.Equal("{URL}", rule.ServerVariables["HTTP_X_ORIGINAL"].Value);
                Assert.Equal(RewriteRuleActionType.Redirect, rule.Action.Type);
                Assert.Equal(RewriteRuleActionRedirectType.Found, rule.Action.RedirectType);
                RewriteOutboundRuleSection outbound = f.getRewriteOutboundRuleSection("Site/app");
                Assert.Equal("^text/html", outbound.PreConditions["IsHtml"].Conditions[0].Pattern);
                RewriteOutboundRuleElement outboundRule = outbound.Rules["links"];
                Assert.Equal(RewriteOutboundRuleFilterByTagsMatchType.Anchor | RewriteOutboundRuleFilterByTagsMatchType.Img, outboundRule.Match.FilterByTags);
                Assert.NotNull(outboundRule.Conditions.Get("{URL}", "x", RewriteOutboundRuleConditionMatchType.Pattern, false, true));
                Assert.Equal(RewriteOutboundRuleActionType.Rewrite, outboundRule.Action.Type);
                Assert.NotNull(f.getRewriteAllowedServerVariablesSection("Site/app").Variables["HTTP_X_ORIGINAL"]);
            });
        }
    }

    [Fact]
    public void CachingProfilesAndModSecurity()
    {
        using (ConfigFolder folder = new ConfigFolder())
        {
            folder.Change(f =>
            {
                CachingSection caching = f.getCachingSection("Site/app");
                caching.Enabled = true;
                CachingProfileElement profile = caching.Profiles.Add(".php");
                profile.KernelCachePolicy = CachePolicyType.CacheForTimePeriod;
                profile.Duration = TimeSpan.FromMinutes(5);
                // The configuration file path is read before any write, so it is inherited from
                // the global section, which Check shows still holds it after the location changes
                // its own.
                Assert.Equal("C:\\modsec\\main.conf", f.getModSecuritySection("Site/app").ConfigFile);
                f.getModSecuritySection("Site/app").ConfigFile = "C:\\modsec\\app.conf";
            });
            folder.Check(f =>
            {
                CachingProfileElement profile = f.getCachingSection("Site/app").Profiles[".php"];
                Assert.Equal(CachePolicyType.CacheForTimePeriod, profile.KernelCachePolicy);
                Assert.Equal(TimeSpan.FromMinutes(5), profile.Duration);
                // EnableKernelCache is never written, so enabling caching and adding a profile
                // leave it false.
                Assert.False(f.getCachingSection("Site/app").EnableKernelCache);
                Assert.Equal("C:\\modsec\\app.conf", f.getModSecuritySection("Site/app").ConfigFile);
                Assert.Equal("C:\\modsec\\main.conf", f.getGlobalModSecuritySection().ConfigFile);
            });
        }
    }
}
