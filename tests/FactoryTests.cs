/*
 * Tests ServerManagerFactory against the sample configuration that ConfigFolder sets up. Each test
 * opens the ConfigFolder before the factory, so the factory reads that configuration, and disposes
 * them in reverse order. The checks cover several behaviours. Lookups hand back one cached object
 * until its key is removed, the cache is cleaned or the factory is invalidated. Missing items give
 * null. Paths translate between virtual and physical forms. Removals and commits reach the file
 * that folder.AppHost reads back. Commit waits for a locked file. A registry value turns on backup
 * and validation. An exclusive mode holds a named mutex.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Web.Administration;
using Microsoft.Win32;
using Xunit;

public class FactoryTests
{
    [Fact]
    public void FactoryGivesSitesPoolsAndApplicationsFromTheCache()
    {
        using (new ConfigFolder())
        using (ServerManagerFactory factory = ServerManagerFactory.createInstance())
        {
            // The sample holds two sites and two pools. Assert.Same shows that a second lookup
            // returns the cached instance, not a new wrapper.
            Assert.Equal(2, factory.getSites().Count);
            Site site = factory.getSite("Site");
            Assert.Equal("Site", site.Name);
            Assert.Same(site, factory.getSite("Site"));
            Assert.Equal(2, factory.getApplicationPools().Count);
            Assert.Same(factory.getApplicationPool("PoolA"), factory.getApplicationPool("PoolA"));
            Assert.Equal(ManagedPipelineMode.Classic, factory.getApplicationPool("PoolA").ManagedPipelineMode);
            Assert.Equal("v4.0", factory.getApplicationPoolDefaults().ManagedRuntimeVersion);
            // Backslashes, a missing leading slash and a trailing separator all normalize to
            // "/app/sub". Since "app/sub" then returns the same object, the cache key is built
            // from the normalized path.
            Application app = factory.getApplication("Site", "\\app\\sub\\");
            Assert.Equal("/app/sub", app.Path);
            Assert.Same(app, factory.getApplication("Site", "app/sub"));
        }
    }

    [Fact]
    public void MissingSitePoolOrApplicationIsNullAndNotCached()
    {
        using (new ConfigFolder())
        using (ServerManagerFactory factory = ServerManagerFactory.createInstance())
        {
            // A missing site, a missing application in an existing site and an unknown pool all
            // give null instead of throwing.
            Assert.Null(factory.getSite("Nowhere"));
            Assert.Null(factory.getApplication("Nowhere", "/"));
            Assert.Null(factory.getApplication("Site", "/missing"));
            Assert.Null(factory.getApplicationPool("PoolC"));
            // PoolC is added after a null lookup and is then found, so the earlier miss was not
            // cached.
            ApplicationPool pool = factory.getApplicationPools().CreateElement();
            pool.SetAttributeValue("name", "PoolC");
            factory.getApplicationPools().Add(pool);
            Assert.NotNull(factory.getApplicationPool("PoolC"));
        }
    }

    [Fact]
    public void RemovedKeysAndCleanedCacheGiveNewObjects()
    {
        using (new ConfigFolder())
        using (ServerManagerFactory factory = ServerManagerFactory.createInstance())
        {
            Site site = factory.getSite("Site");
            Application app = factory.getApplication("Site", "/app");
            // Site and application objects sit under separate keys, "Site:<name>" and
            // "Application:<site>:<path>". Removing the site key leaves the cached application in
            // place until its prefix is removed.
            factory.removeKey("Site:Site");
            Assert.NotSame(site, factory.getSite("Site"));
            Assert.Same(app, factory.getApplication("Site", "/app"));
            factory.removeKeysByPrefix("Application:Site:");
            Assert.NotSame(app, factory.getApplication("Site", "/app"));
            site = factory.getSite("Site");
            // cleanupCache drops every cached wrapper, so the next lookup builds a new Site
            // object.
            factory.cleanupCache();
            Assert.NotSame(site, factory.getSite("Site"));
        }
    }

    [Fact]
    public void InvalidateDropsTheManagerAndItsUncommittedChanges()
    {
        using (new ConfigFolder())
        using (ServerManagerFactory factory = ServerManagerFactory.createInstance())
        {
            // The change is never committed. After invalidate the pool is read again from the file
            // and still shows v4.0.
            factory.getApplicationPool("PoolB").ManagedRuntimeVersion = "v9.9";
            factory.invalidate();
            Assert.Equal("v4.0", factory.getApplicationPool("PoolB").ManagedRuntimeVersion);
        }
    }

    [Fact]
    public void LastDisposedReferenceDropsTheSharedManager()
    {
        using (new ConfigFolder())
        {
            // Both instances share one manager, which lives until the last instance is disposed.
            // Disposing first leaves the cached site reachable through second, while a factory
            // created after both are gone builds new objects.
            ServerManagerFactory first = ServerManagerFactory.createInstance();
            Site site = first.getSite("Site");
            ServerManagerFactory second = ServerManagerFactory.createInstance();
            first.Dispose();
            Assert.Same(site, second.getSite("Site"));
            second.Dispose();
            using (ServerManagerFactory third = ServerManagerFactory.createInstance())
            {
                Assert.NotSame(site, third.getSite("Site"));
            }
        }
    }

    [Fact]
    public void ParentApplicationIsTheDeepestOneAbove()
    {
        using (new ConfigFolder())
        using (ServerManagerFactory factory = ServerManagerFactory.createInstance())
        {
            // With false, the path itself counts, so "app/sub" gives "/app/sub". With true, an
            // exact match is skipped and the next application above is used, so "app/sub" gives
            // "/app". Paths under no application fall back to the root "/", even an empty path.
            Assert.Equal("/app/sub", factory.getParentApplicationForPath("Site", "app/sub/x", false).Path);
            Assert.Equal("/app/sub", factory.getParentApplicationForPath("Site", "app/sub", false).Path);
            Assert.Equal("/app", factory.getParentApplicationForPath("Site", "app/sub", true).Path);
            Assert.Equal("/", factory.getParentApplicationForPath("Site", "nothing/here", false).Path);
            Assert.Equal("/", factory.getParentApplicationForPath("Site", "", true).Path);
        }
    }

    [Fact]
    public void VirtualDirectoriesAreFoundInTheirApplication()
    {
        using (new ConfigFolder())
        using (ServerManagerFactory factory = ServerManagerFactory.createInstance())
        {
            // A virtual directory's Path is relative to its application: "app/img" resolves to
            // "/img" inside "/app", and "/docs/" to "/docs" in the root application.
            Assert.Equal("/img", factory.getVirtualDirectory("Site", "app/img").Path);
            Assert.Equal("/docs", factory.getVirtualDirectory("Site", "/docs/").Path);
            Assert.Null(factory.getVirtualDirectory("Site", "app/missing"));
            Assert.Null(factory.getVirtualDirectory("Nowhere", "app"));
            // Traced values: "app/img/x/y" gives "app/img", while "app/x/y" gives the application
            // root "/app". The root path "/" has no parent and gives null.
            Assert.Equal("app/img", factory.getParentVirtualDirectoryPath("Site", "app/img/x/y"));
            Assert.Equal("/app", factory.getParentVirtualDirectoryPath("Site", "app/x/y"));
            Assert.Null(factory.getParentVirtualDirectoryPath("Site", "/"));
        }
    }

    [Fact]
    public void PhysicalPathFromVirtualNeedsAnExistingFolder()
    {
        using (new ConfigFolder())
        using (ServerManagerFactory factory = ServerManagerFactory.createInstance())
        {
            // The physical path is the nearest virtual directory's folder plus the rest of the
            // path. "/app/deep/" maps to the "/app" folder ".\www\app" plus "deep", and "app/img"
            // maps to ".\images". Per the test name, a result only comes back when the mapped
            // folder exists, and "app/img/missing" gives null.
            Assert.Equal(".\\images", factory.getPhysicalDirPathFromVirtual("Site", "app/img"));
            Assert.Equal(".\\www\\app\\deep", factory.getPhysicalDirPathFromVirtual("Site", "/app/deep/"));
            Assert.Equal(".\\www", factory.getPhysicalDirPathFromVirtual("Site", "/"));
            Assert.Null(factory.getPhysicalDirPathFromVirtual("Site", "app/img/missing"));
            Assert.Null(factory.getPhysicalDirPathFromVirtual("Nowhere", "app"));
        }
    }

    [Fact]
    public void VirtualPathFromPhysicalSkipsFoldersThatADeeperDirectoryServes()
    {
        using (new ConfigFolder())
        using (ServerManagerFactory factory = ServerManagerFactory.createInstance())
        {
            // The reverse lookup returns the virtual path that serves a folder, and a trailing
            // separator is ignored. ".\www\missing" and ".\other" give null.
            Assert.Equal("/app", factory.getVirtualDirPathFromPhysical("Site", ".\\www\\app"));
            Assert.Equal("/app/deep", factory.getVirtualDirPathFromPhysical("Site", ".\\www\\app\\deep"));
            Assert.Equal("/app/img", factory.getVirtualDirPathFromPhysical("Site", ".\\images\\"));
            Assert.Null(factory.getVirtualDirPathFromPhysical("Site", ".\\www\\missing"));
            Assert.Null(factory.getVirtualDirPathFromPhysical("Site", ".\\other"));
        }
    }

    [Fact]
    public void RemovedVirtualDirectoriesAndApplicationsTakeTheirLocationsAlong()
    {
        using (ConfigFolder folder = new ConfigFolder())
        {
            using (ServerManagerFactory factory = ServerManagerFactory.createInstance())
            {
                // Removing the "/img" directory also drops its "Site/app/img" location and its
                // ".\images" path after commit, while the application's own ".\www\app" stays.
                factory.removeVirtualDirectoriesInApplication("Site", factory.getApplication("Site", "/app"), "/img");
                factory.commit();
                Assert.DoesNotContain("Site/app/img", folder.AppHost);
                Assert.DoesNotContain(".\\images", folder.AppHost);
                Assert.Contains(".\\www\\app", folder.AppHost);
                // Removing the application drops every "/app…" and "Site/app…" entry but keeps the
                // root's ".\docs". A new factory then finds only the root application.
                factory.removeApplications(factory.getSite("Site"), "/app");
                factory.commit();
            }
            Assert.DoesNotContain("\"/app", folder.AppHost);
            Assert.DoesNotContain("\"Site/app", folder.AppHost);
            Assert.Contains(".\\docs", folder.AppHost);
            using (ServerManagerFactory factory = ServerManagerFactory.createInstance())
            {
                Assert.Equal(1, factory.getSite("Site").Applications.Count);
            }
        }
    }

    [Fact]
    public void RemovedLocationConfigurationIsGoneAfterCommit()
    {
        using (ConfigFolder folder = new ConfigFolder())
        using (ServerManagerFactory factory = ServerManagerFactory.createInstance())
        {
            // The location "site/APP" matches "Site/app" without regard to case, and only the
            // exact location is removed: "Site/app/sub" stays.
            factory.removeLocationConfiguration("site/APP");
            factory.commit();
            Assert.DoesNotContain("\"Site/app\"", folder.AppHost);
            Assert.Contains("\"Site/app/sub\"", folder.AppHost);
        }
    }

    [Fact]
    public void CommittedChangeIsReadBackByANewFactory()
    {
        using (new ConfigFolder())
        {
            using (ServerManagerFactory factory = ServerManagerFactory.createInstance())
            {
                // The first factory is disposed before the second is created. That releases the
                // shared manager, so the second one reads the committed file.
                factory.getApplicationPool("PoolB").ManagedRuntimeVersion = "v2.0";
                factory.commit();
            }
            using (ServerManagerFactory factory = ServerManagerFactory.createInstance())
            {
                Assert.Equal("v2.0", factory.getApplicationPool("PoolB").ManagedRuntimeVersion);
            }
        }
    }

    [Fact]
    public async Task CommitRetriesWhileTheFileIsHeldOpen()
    {
        using (ConfigFolder folder = new ConfigFolder())
        using (ServerManagerFactory factory = ServerManagerFactory.createInstance())
        {
            factory.getApplicationPool("PoolB").ManagedRuntimeVersion = "v2.0";
            // FileShare.None keeps commit from writing until the background task disposes the
            // stream after about one second. Because of the 900 ms floor, commit must have retried
            // instead of failing, and the value still lands in the file.
            FileStream held = new FileStream(folder.AppHostPath, FileMode.Open, FileAccess.Read, FileShare.None);
            Task release = Task.Run(() => { Thread.Sleep(1000); held.Dispose(); });
            DateTime start = DateTime.UtcNow;
            factory.commit();
            Assert.True(DateTime.UtcNow - start >= TimeSpan.FromMilliseconds(900));
            await release;
            Assert.Contains("v2.0", folder.AppHost);
        }
    }

    [Fact]
    public void RegistrySwitchBacksUpAndValidatesTheCommittedFile()
    {
        using (ConfigFolder folder = new ConfigFolder())
        using (RegistryKey baseKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32))
        {
            // The value is written under the 32-bit view of HKLM. Resetting
            // validateAppHostConfigRead makes the next commit read the switch again.
            using (RegistryKey key = baseKey.CreateSubKey("SOFTWARE\\Zalnotor\\PSA Config\\Config"))
            {
                key.SetValue("validateAppHostConfig", 1);
            }
            Module1.validateAppHostConfigRead = false;
            try
            {
                using (ServerManagerFactory factory = ServerManagerFactory.createInstance())
                {
                    factory.getApplicationPool("PoolB").ManagedRuntimeVersion = "v7.7";
                    factory.commit();
                }
                Assert.True(Module1.validateAppHostConfig);
                // With the switch on, commit leaves exactly one .bak holding the old content and
                // writes the new value. No ".corrupted" copy appears, since the written file
                // passes validation.
                string[] backups = Directory.GetFiles(Path.GetDirectoryName(folder.AppHostPath), "*.bak");
                Assert.Single(backups);
                Assert.DoesNotContain("v7.7", File.ReadAllText(backups[0]));
                Assert.Contains("v7.7", folder.AppHost);
                Assert.False(File.Exists(folder.AppHostPath + ".corrupted"));
            }
            finally
            {
                // The key and both static flags are reset even if an assertion fails, so later
                // tests commit without the switch. With the flags reset and the key deleted,
                // isValidateAppHostConfig reports false.
                baseKey.DeleteSubKeyTree("SOFTWARE\\Zalnotor");
                Module1.validateAppHostConfigRead = false;
                Module1.validateAppHostConfig = false;
            }
            Assert.False(Module1.isValidateAppHostConfig());
        }
    }

    [Fact]
    public void ExclusiveTaskHoldsTheMutexWhileTheManagerLives()
    {
        // The mutex is probed from a new thread because a Mutex can be taken again by the thread
        // that already owns it. A WaitOne(0) here would succeed even while the factory holds it.
        Func<bool> free = () =>
        {
            bool taken = false;
            Thread other = new Thread(() =>
            {
                using (Mutex mutex = new Mutex(false, "Global\\{84D6D206-3ADB-41de-BD3F-AD3606673FCF}"))
                {
                    taken = mutex.WaitOne(0);
                    if (taken) mutex.ReleaseMutex();
                }
            });
            other.Start();
            other.Join();
            return taken;
        };
        using (new ConfigFolder())
        using (ServerManagerFactory factory = ServerManagerFactory.createInstance())
        {
            // Once the flag is set, creating the manager (through getSites) takes the mutex, and
            // invalidate releases it along with the manager.
            factory.useExclusiveTask();
            try
            {
                factory.getSites();
                Assert.False(free());
                factory.invalidate();
                Assert.True(free());
            }
            finally
            {
                // m_useExclusiveTask is a private static field, so it is reset through reflection
                // to keep the mode from carrying into other tests.
                typeof(ServerManagerFactory).GetField("m_useExclusiveTask", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, false);
            }
        }
    }
}
