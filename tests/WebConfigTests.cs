/*
 * Tests that sections stored outside applicationHost, in a site's web.config files and in
 * administration.config, are read and written in those files. Each test writes a fixture file into
 * the temporary folder before ConfigFolder.Change, edits it, checks the raw file text, then
 * reloads with Check. The assertions also show that virtual paths and scope paths are matched with
 * or without leading and trailing slashes and regardless of case.
 */
using System.IO;
using Xunit;

public class WebConfigTests
{
    const string AppWebConfig = @"<?xml version=""1.0"" encoding=""UTF-8""?>
<configuration>
  <system.webServer>
    <httpErrors>
      <error statusCode=""403"" path=""403.htm"" />
    </httpErrors>
    <rewrite>
      <rules>
        <rule name=""https"" stopProcessing=""true"">
          <match url=""(.*)"" />
        </rule>
      </rules>
    </rewrite>
  </system.webServer>
</configuration>";

    [Fact]
    public void SitesWebConfigSectionsAreReadAndWritten()
    {
        using (ConfigFolder folder = new ConfigFolder())
        {
            string appWebConfig = Path.Combine(folder.Root, "www", "app", "web.config");
            // The file must exist before Change so that the factory reads the 403 error and the
            // https rule from it.
            File.WriteAllText(appWebConfig, AppWebConfig);
            folder.Change(f =>
            {
                HttpErrorSection errors = f.getHttpErrorSectionWebconfig("Site", "/app/", null);
                Assert.Equal("403.htm", errors.errors.Get(403, -1).path);
                // The fixture's httpErrors element has no such attribute, so the property reads as
                // false.
                Assert.False(errors.AllowAbsolutePathsWhenDelegated);
                errors.errors.Add(404, -1, "404-app.htm");
                // "app" with no slashes reaches the same web.config as "/app/" above and "/app" in
                // Check.
                RewriteRuleElement rule = f.getRewriteRuleSectionWebconfig("Site", "app", null).Rules["https"];
                Assert.True(rule.StopProcessing);
                rule.Match.IgnoreCase = true;
                f.getRewriteOutboundRuleSectionWebconfig("Site", "app", null).Rules.Add("out").Match.Pattern = "x";
                // No web.config exists for /docs yet; the asserts below expect saving to create
                // one.
                f.getDirectoryBrowseSectionWebconfig("Site", "/docs", null).Enabled = true;
                TraceFailedRequestsRuleElement trace = f.getTraceFailedRequestsSectionWebconfig("Site", "/app/sub", null).Rules.Add("*.php");
                trace.FailureDefinitions.StatusCodes = "500-599";
                trace.Areas.Add("WWW Server").Verbosity = TraceAreaVerbosityType.Warning;
            });
            Assert.Contains("404-app.htm", File.ReadAllText(appWebConfig));
            // The new error must go only into the app's web.config, never into applicationHost.
            Assert.DoesNotContain("404-app.htm", folder.AppHost);
            Assert.True(File.Exists(Path.Combine(folder.Root, "docs", "web.config")));
            // The trace rule set for /app/sub is expected in a web.config under Root/sub.
            Assert.Contains("500-599", File.ReadAllText(Path.Combine(folder.Root, "sub", "web.config")));
            folder.Check(f =>
            {
                Assert.NotNull(f.getHttpErrorSectionWebconfig("Site", "/app", null).errors.Get(404, -1));
                Assert.True(f.getRewriteRuleSectionWebconfig("Site", "/app", null).Rules["https"].Match.IgnoreCase);
                Assert.Equal("x", f.getRewriteOutboundRuleSectionWebconfig("Site", "/app", null).Rules["out"].Match.Pattern);
                Assert.True(f.getDirectoryBrowseSectionWebconfig("Site", "/docs", null).Enabled);
                // The web.config setting does not change what the applicationHost lookup for
                // Site/docs returns, which stays false.
                Assert.False(f.getDirectoryBrowseSection("Site/docs").Enabled);
                TraceFailedRequestsRuleElement trace = f.getTraceFailedRequestsSectionWebconfig("Site", "/app/sub", null).Rules["*.php"];
                Assert.Equal(TraceAreaVerbosityType.Warning, trace.Areas["WWW Server"].Verbosity);
            });
        }
    }

    const string Administration = @"<configuration>
  <system.webServer>
    <management>
      <authorization>
        <authorizationRules>
          <scope path=""/Site"">
            <add name=""owner"" />
          </scope>
          <scope path=""/Site/app"" />
          <scope path=""/SiteX"" />
        </authorizationRules>
      </authorization>
      <delegation>
        <rule providers=""ALL"" actions=""Read"" path=""Site"" />
      </delegation>
    </management>
  </system.webServer>
</configuration>";

    [Fact]
    public void AdministrationConfigAuthorizationAndDelegation()
    {
        using (ConfigFolder folder = new ConfigFolder())
        {
            string administration = Path.Combine(folder.Root, "inetsrv", "config", "administration.config");
            // Written before Change so the authorization scopes and delegation rule below are
            // loaded from it.
            File.WriteAllText(administration, Administration);
            folder.Change(f =>
            {
                AuthorizationRuleCollection rules = f.getManagementAuthorizationSection().AuthorizationRules;
                // "/site" returns /Site and its child /Site/app but not /SiteX, so children are
                // matched by whole path segment and without regard to case.
                Assert.Equal(new[] { "/Site", "/Site/app" }, rules.getWithChildren("/site").ConvertAll(r => r.Path));
                Assert.NotNull(rules["/SITE"].Accounts["owner"]);
                rules.Add("/Other").Accounts.Add("admins").IsRole = true;
                ManagementDelegationRuleElement rule = f.getManagementDelegationSection().Rules.Get("ALL", "Read", "Site");
                // The fixture rule has no pathType attribute, so this is the value read when it is
                // absent.
                Assert.Equal(DelegationRulePathType.PathPrefix, rule.PathType);
                rule.Users.Add("owner").AccessType = PermissionAccessType.Deny;
            });
            Assert.Contains("admins", File.ReadAllText(administration));
            // Management sections are saved to administration.config; the new account must not
            // appear in applicationHost.
            Assert.DoesNotContain("admins", folder.AppHost);
            folder.Check(f =>
            {
                Assert.True(f.getManagementAuthorizationSection().AuthorizationRules["/Other"].Accounts["admins"].IsRole);
                ManagementDelegationUserElement user = f.getManagementDelegationSection().Rules.Get("ALL", "Read", "Site").Users["owner"];
                Assert.Equal(PermissionAccessType.Deny, user.AccessType);
                // IsRole was never set for this user, so it must read false after reload.
                Assert.False(user.IsRole);
            });
        }
    }
}
