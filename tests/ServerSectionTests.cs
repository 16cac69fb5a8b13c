/*
 * Tests that server-wide sections read fixture values and that edits persist. Each test edits
 * inside ConfigFolder.Change, then reads everything again through Check, so an assertion in Check
 * only passes if the edit was written out and loaded back. Two tests skip that round trip: one
 * records the schema methods invoked, and one calls private section lookups through reflection to
 * check the exact error text for an unknown section.
 */
using System;
using System.Reflection;
using Microsoft.Web.Administration;
using Xunit;

public class ServerSectionTests
{
    [Fact]
    public void GlobalHttpErrorsFiltersAndStaticContent()
    {
        using (ConfigFolder folder = new ConfigFolder())
        {
            folder.Change(f =>
            {
                HttpErrorSection errors = f.getGlobalHttpErrorSection();
                // Errors are looked up by status code plus a second key; -1 is passed here and in
                // every other lookup in these tests.
                Assert.Equal("404.htm", errors.errors.Get(404, -1).path);
                Assert.Equal(HttpErrorResponseMode.ResponseModeFile, errors.errors.Get(404, -1).responseMode);
                errors.AllowAbsolutePathsWhenDelegated = true;
                // Add returns the new element, so its response mode is set before the change is
                // saved.
                errors.errors.Add(500, -1, "500.htm").responseMode = HttpErrorResponseMode.ResponseModeExecuteURL;
                Assert.Equal("C:\\filters\\compress.dll", f.getGlobalIsapiFilterSection().IsapiFilters["Compression"].Path);
                f.getGlobalIsapiFilterSection().IsapiFilters.Add("Auth", "C:\\filters\\auth.dll");
                Assert.Equal("text/plain", f.getGlobalStaticContentSection().mimeMaps.getAsDictionary()[".txt"].mimeType);
                // The extension is added in upper case but read back as ".json" in Check, so this
                // test needs mime map keys to match without regard to case.
                f.getGlobalStaticContentSection().mimeMaps.Add(".JSON", "application/json");
            });
            folder.Check(f =>
            {
                HttpErrorSection errors = f.getGlobalHttpErrorSection();
                Assert.True(errors.AllowAbsolutePathsWhenDelegated);
                Assert.Equal(HttpErrorResponseMode.ResponseModeExecuteURL, errors.errors.Get(500, -1).responseMode);
                // Two filters: the fixture's Compression entry plus the Auth filter added above.
                Assert.Equal(2, f.getGlobalIsapiFilterSection().IsapiFilters.Count);
                Assert.Equal("application/json", f.getGlobalStaticContentSection().mimeMaps.getAsDictionary()[".json"].mimeType);
            });
            // The response mode enum member is written to the applicationHost text as the
            // attribute value "ExecuteURL".
            Assert.Contains("responseMode=\"ExecuteURL\"", folder.AppHost);
        }
    }

    [Fact]
    public void GlobalAuthenticationAspAndRequestFiltering()
    {
        using (ConfigFolder folder = new ConfigFolder())
        {
            folder.Change(f =>
            {
                Assert.Equal("IUSR", f.getGlobalAnonymousAuthenticationSection().userName);
                f.getGlobalAnonymousAuthenticationSection().password = "pw";
                Assert.Equal("CORP", f.getGlobalBasicAuthenticationSection().defaultLogonDomain);
                f.getGlobalBasicAuthenticationSection().enabled = true;
                AspSection asp = f.getGlobalAspSection();
                Assert.Equal(1252L, asp.CodePage);
                // 4194304 is the buffering limit the fixture sets; the test only checks that it is
                // read as a long.
                Assert.Equal(4194304L, asp.Limits.BufferingLimit);
                asp.Limits.MaxRequestEntityAllowed = 1000;
                asp.ExecuteInMta = true;
                // After the attribute is removed, Check reads AppAllowClientDebug as false.
                asp.removeAppAllowClientDebug();
                Assert.Equal(30000000L, f.getGlobalRequestFilteringSection().RequestLimits.MaxAllowedContentLength);
                // The header is added as "Content-Type" but read back as "content-type", so header
                // limit keys must match without regard to case.
                f.getGlobalRequestFilteringSection().RequestLimits.HeaderLimits.Add("Content-Type", 100);
            });
            folder.Check(f =>
            {
                Assert.Equal("pw", f.getGlobalAnonymousAuthenticationSection().password);
                Assert.True(f.getGlobalBasicAuthenticationSection().enabled);
                AspSection asp = f.getGlobalAspSection();
                Assert.False(asp.AppAllowClientDebug);
                Assert.True(asp.ExecuteInMta);
                Assert.Equal(1000L, asp.Limits.MaxRequestEntityAllowed);
                Assert.Equal(100L, f.getGlobalRequestFilteringSection().RequestLimits.HeaderLimits["content-type"].SizeLimit);
            });
        }
    }

    [Fact]
    public void FastCgiApplicationsAndIsapiCgiRestrictions()
    {
        using (ConfigFolder folder = new ConfigFolder())
        {
            folder.Change(f =>
            {
                FastCgiCollection apps = f.getFastCgiSection().Applications;
                // FastCGI applications are keyed by executable path together with arguments.
                Assert.Equal(4L, apps.Get("C:\\php\\php-cgi.exe", "").MaxInstances);
                // An unknown path and argument pair returns null rather than throwing.
                Assert.Null(apps.Get("C:\\php7\\php-cgi.exe", ""));
                // The same executable with "-d x=1" as its arguments is a separate fixture entry,
                // so this Get finds it where the line above found nothing.
                apps.Get("C:\\php7\\php-cgi.exe", "-d x=1").QueueLength = 5;
                apps.Add("C:\\php8\\php-cgi.exe", "");
                IsapiCgiRestrictionCollection restrictions = f.getGlobalIsapiCgiRestrictionSection().Restrictions;
                // The lower-case "c:" finds the fixture's restriction, so restriction paths match
                // without regard to case.
                Assert.True(restrictions["c:\\php\\php-cgi.exe"].Allowed);
                restrictions.Add("C:\\perl\\perl.exe").Allowed = true;
            });
            folder.Check(f =>
            {
                Assert.Equal(5L, f.getFastCgiSection().Applications.Get("C:\\php7\\php-cgi.exe", "-d x=1").QueueLength);
                Assert.NotNull(f.getFastCgiSection().Applications.Get("C:\\php8\\php-cgi.exe", ""));
                Assert.True(f.getGlobalIsapiCgiRestrictionSection().Restrictions["C:\\perl\\perl.exe"].Allowed);
            });
        }
    }

    [Fact]
    public void ProxyTraceProvidersAndModSecurity()
    {
        using (ConfigFolder folder = new ConfigFolder())
        {
            folder.Change(f =>
            {
                Assert.True(f.getProxySection().Enabled);
                f.getProxySection().ReverseRewriteHostInResponseHeaders = true;
                TraceProviderDefinitionElement provider = f.getTraceProviderDefinitionsSection().Providers["www server"];
                Assert.Equal("Security", provider.Areas[0].Name);
                ModSecuritySection modSecurity = f.getGlobalModSecuritySection();
                Assert.Equal("C:\\modsec\\main.conf", modSecurity.ConfigFile);
                // With no lockAttributes value present, the property reads as an empty string, not
                // null.
                Assert.Equal("", modSecurity.LockAttributes);
                modSecurity.Enabled = true;
                modSecurity.LockAttributes = "configFile";
            });
            folder.Check(f =>
            {
                Assert.True(f.getProxySection().ReverseRewriteHostInResponseHeaders);
                // PreserveHostHeader is never set, so it must stay false after the save.
                Assert.False(f.getProxySection().PreserveHostHeader);
                Assert.True(f.getGlobalModSecuritySection().Enabled);
                Assert.Equal("configFile", f.getGlobalModSecuritySection().LockAttributes);
            });
        }
    }

    [Fact]
    public void SchemaMethodsAreHandedToTheServices()
    {
        // The folder is only needed for its setup and cleanup, so it is not named. The factory is
        // created directly with no Change, because only method calls are checked here and nothing
        // is saved.
        using (new ConfigFolder())
        using (ServerManagerFactory f = ServerManagerFactory.createInstance())
        {
            // Executed is static and shared across tests, so it is emptied first; otherwise
            // entries left by earlier calls would break the exact comparison below.
            ConfigurationMethod.Executed.Clear();
            f.getApplicationPoolsSection().ApplicationPoolsControl.FlushTokenCache();
            f.getFtpCachingSection().CredentialsCache.Flush();
            // Each entry is the section path, then the element path, then a colon and the method
            // name, in the order the calls were made.
            Assert.Equal(new[] { "system.applicationHost/applicationPools/applicationPoolsControl:FlushTokenCache", "system.ftpServer/caching/credentialsCache:Flush" }, ConfigurationMethod.Executed);
        }
    }

    [Fact]
    public void MissingSectionThrowsWithItsName()
    {
        using (new ConfigFolder())
        using (ServerManagerFactory f = ServerManagerFactory.createInstance())
        {
            BindingFlags flags = BindingFlags.NonPublic | BindingFlags.Instance;
            // The lookups are non-public, so they are called through reflection; Invoke wraps
            // whatever they throw in a TargetInvocationException, and the real message is on
            // InnerException.
            TargetInvocationException located = Assert.Throws<TargetInvocationException>(() => typeof(ServerManagerFactory).GetMethod("getSectionInternal", flags).Invoke(f, new object[] { "system.webServer/nothing", typeof(ConfigurationSection), "Site" }));
            Assert.Equal("Unable to find section: system.webServer/nothing for location: Site", located.InnerException.Message);
            TargetInvocationException global = Assert.Throws<TargetInvocationException>(() => typeof(ServerManagerFactory).GetMethod("getGlobalSectionInternal", flags).Invoke(f, new object[] { "system.webServer/nothing", typeof(ConfigurationSection) }));
            // The global message has no space after the colon, unlike the located one, and both
            // are compared exactly.
            Assert.Equal("Unable to find global section:system.webServer/nothing", global.InnerException.Message);
        }
    }
}
