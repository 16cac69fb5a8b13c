/*
 * Tests the factory's FTP accessors: site-level server, isolation, SSL, logging, connection and
 * message elements, plus global and per-site authentication, authorization rules, live sessions
 * and firewall ports. Each test edits elements inside a folder.Change callback and then asserts
 * inside folder.Check, so the edits must survive to the later read. The one test that terminates a
 * session works on a factory it opens itself.
 */
using Microsoft.Web.Administration;
using Xunit;

public class FtpTests
{
    [Fact]
    public void FtpSiteSettings()
    {
        using (ConfigFolder folder = new ConfigFolder())
        {
            folder.Change(f =>
            {
                Site site = f.getSite("Site");
                // Reading the attribute by name gives an untyped object, so it is cast to bool.
                // Writing goes through the typed ServerAutoStart property.
                Assert.True((bool)f.getFtpServerElement(site).GetAttributeValue("serverAutoStart"));
                f.getFtpServerElement(site).ServerAutoStart = false;
                Assert.Equal(UserIsolationMode.IsolateAllDirectories, f.getUserIsolationElement(site).Mode);
                f.getUserIsolationElement(site).Mode = UserIsolationMode.IsolateNone;
                FtpSslElement ssl = f.getFtpSslElement(site);
                Assert.Equal(ControlChannelPolicyType.cSslRequire, ssl.ControlChannelPolicy);
                ssl.DataChannelPolicy = DataChannelPolicyType.dSslDeny;
                FtpLogFileElement log = f.getFtpLogFileElement(site);
                Assert.Equal(LogExtFileFlagsType.Date | LogExtFileFlagsType.Time | LogExtFileFlagsType.ClientIP, log.LogExtFileFlags);
                // The |= keeps the existing Date, Time and ClientIP flags and adds UserName, as
                // Check confirms with HasFlag.
                log.LogExtFileFlags |= LogExtFileFlagsType.UserName;
                Assert.Equal(100u, f.getFtpConnectionsElement(site).MaxConnections);
                // Removing maxConnections makes it read back as 0 instead of 100, and removing
                // greetingMessage makes it read back as "".
                f.getFtpConnectionsElement(site).RemoveMaxConnectionsAttribute();
                Assert.Equal("Hello", f.getFtpMessageElement(site).GetAttributeValue("greetingMessage"));
                f.getFtpMessageElement(site).RemoveGreetingMessageAttribute();
            });
            folder.Check(f =>
            {
                Site site = f.getSite("Site");
                Assert.False((bool)f.getFtpServerElement(site).GetAttributeValue("serverAutoStart"));
                Assert.Equal(UserIsolationMode.IsolateNone, f.getUserIsolationElement(site).Mode);
                Assert.Equal(DataChannelPolicyType.dSslDeny, f.getFtpSslElement(site).DataChannelPolicy);
                // Changing DataChannelPolicy leaves the other SSL attributes, such as
                // ServerCertHash "AB12", untouched.
                Assert.Equal("AB12", f.getFtpSslElement(site).ServerCertHash);
                Assert.True(f.getFtpLogFileElement(site).LogExtFileFlags.HasFlag(LogExtFileFlagsType.UserName));
                Assert.Equal(0u, f.getFtpConnectionsElement(site).MaxConnections);
                Assert.Equal("", f.getFtpMessageElement(site).GetAttributeValue("greetingMessage"));
            });
        }
    }

    [Fact]
    public void FtpAuthenticationFallsBackToTheSiteDefaults()
    {
        using (ConfigFolder folder = new ConfigFolder())
        {
            folder.Change(f =>
            {
                // The global basic-authentication element is separate from each site's
                // authentication element.
                BasicAuthenticationElement global = f.getFtpGlobalBasicAuthenticationElement();
                Assert.True(global.Enabled);
                Assert.Equal("FTP", global.DefaultLogonDomain);
                global.DefaultLogonDomain = "CORP";
                AnonymousAuthenticationElement anonymous = f.getAuthenticationElement(f.getSite("Site")).AnonymousAuthentication;
                Assert.False(anonymous.Enabled);
                anonymous.UserName = "ftpuser";
                anonymous.Password = "pw";
                // Basic authentication is disabled only on "Other". The global element stays
                // enabled after the commit.
                f.getAuthenticationElement(f.getSite("Other")).BasicAuthentication.Enabled = false;
            });
            folder.Check(f =>
            {
                Assert.Equal("CORP", f.getFtpGlobalBasicAuthenticationElement().DefaultLogonDomain);
                Assert.Equal("ftpuser", f.getAuthenticationElement(f.getSite("Site")).AnonymousAuthentication.UserName);
                Assert.False(f.getAuthenticationElement(f.getSite("Other")).BasicAuthentication.Enabled);
                Assert.True(f.getFtpGlobalBasicAuthenticationElement().Enabled);
            });
        }
    }

    [Fact]
    public void FtpAuthorizationRules()
    {
        using (ConfigFolder folder = new ConfigFolder())
        {
            folder.Change(f =>
            {
                FtpAuthorizationCollection rules = f.getFtpAuthorizationCollection("Site");
                Assert.Equal(FtpPermissions.Read | FtpPermissions.Write, rules[0].Permissions);
                // The arguments are access type, users (empty), roles and permissions. The new
                // rule is appended after the existing rule at index 0, so Check reads it at index
                // 1.
                rules.Add(FtpAccessType.AccessDeny, "", "Guests", FtpPermissions.Write);
                // A site without its own rules returns an empty collection, not null.
                Assert.Equal(0, f.getFtpAuthorizationCollection("Other").Count);
            });
            folder.Check(f =>
            {
                FtpAuthorizationElement rule = f.getFtpAuthorizationCollection("Site")[1];
                Assert.Equal(FtpAccessType.AccessDeny, rule.AccessType);
                Assert.Equal("Guests", rule.Roles);
                Assert.Equal(FtpPermissions.Write, rule.Permissions);
            });
        }
    }

    [Fact]
    public void TerminatedFtpSessionLeavesTheSessions()
    {
        using (new ConfigFolder())
        using (ServerManagerFactory f = ServerManagerFactory.createInstance())
        {
            // Sessions come back as typed runtime values: bytesSent is a long and lastErrorStatus
            // is unsigned.
            FtpSessionsCollection sessions = f.getFtpSessionCollection(f.getSite("Site"));
            Assert.Equal(2048L, sessions[0].bytesSent);
            Assert.Equal(0u, sessions[0].lastErrorStatus);
            Assert.Equal("amy", sessions[1].userName);
            // Executed is cleared first so that only the Terminate call is recorded. Its entry is
            // the session element's path joined to the method name by a colon.
            ConfigurationMethod.Executed.Clear();
            sessions[0].Terminate();
            Assert.Equal(new[] { "system.applicationHost/sites/site/ftpServer/sessions/session:Terminate" }, ConfigurationMethod.Executed);
            // After Terminate, a fresh lookup returns only session "s2".
            Assert.Equal("s2", Assert.Single(f.getFtpSessionCollection(f.getSite("Site"))).sessionId);
        }
    }

    [Fact]
    public void FtpFirewallPorts()
    {
        using (ConfigFolder folder = new ConfigFolder())
        {
            folder.Change(f =>
            {
                Assert.Equal(5000, f.getFtpFirewallSupportSection().LowDataChannelPort);
                // Only the high port is changed. The low port read in the same callback is 5000.
                f.getFtpFirewallSupportSection().HighDataChannelPort = 7000;
            });
            folder.Check(f => Assert.Equal(7000, f.getFtpFirewallSupportSection().HighDataChannelPort));
        }
    }
}
