/*
 * Runs Module1 helpers that work through native structs and pointers against a ConfigFolder, which
 * is why the class is unsafe. Each test builds or reads configuration in Change and calls the
 * helper there. It then checks in Check that only the intended values moved: error-page settings
 * written at one location, pool and FastCGI settings copied from one entry to another, and
 * bindings told apart by their SNI bit.
 */
using System;
using Microsoft.Web.Administration;
using Xunit;

public unsafe class NativeClassTests
{
    [Fact]
    public void HttpErrorsAbsolutePathsAreSetAtTheObjectsLocation()
    {
        using (ConfigFolder folder = new ConfigFolder())
        {
            folder.Change(f =>
            {
                // The struct lives on the stack; its address is cast to IIS7HttpErrors* because
                // the constructor takes that type, and Release is called last, after the setter
                // that uses it.
                IIS75HttpErrors errors = new IIS75HttpErrors();
                Module1.ConstructIis7HttpErrors((IIS7HttpErrors*)&errors, f, "Site/app");
                // Check expects the flag at Site/app only, the location passed to the constructor,
                // with Site left false.
                Module1.SetIis75HttpErrorsAbsolutePaths(&errors, true);
                Module1.ReleaseIis75HttpErrors(&errors);
            });
            folder.Check(f =>
            {
                Assert.True(f.getHttpErrorSection("Site/app").AllowAbsolutePathsWhenDelegated);
                Assert.False(f.getHttpErrorSection("Site").AllowAbsolutePathsWhenDelegated);
            });
        }
    }

    [Fact]
    public void PoolSettingsAreCopiedAndIdleActionOnlyByTheLaterCopy()
    {
        using (ConfigFolder folder = new ConfigFolder())
        {
            folder.Change(f =>
            {
                // Copying only the process model leaves PoolB's idle action at Terminate; the
                // later full copy below is what brings PoolA's Suspend across.
                Module1.CopyApplicationPoolProcessModel(null, f.getApplicationPool("PoolA"), f.getApplicationPool("PoolB"));
                Assert.Equal(IdleTimeoutAction.Terminate, f.getApplicationPool("PoolB").ProcessModel.IdleTimeoutAction);
            });
            folder.Check(f =>
            {
                ApplicationPool pool = f.getApplicationPool("PoolB");
                // Every value in this block is what PoolB must hold after the process model copy,
                // covering identity, timeouts, CPU, pipeline, runtime and recycling settings.
                Assert.Equal(ProcessModelIdentityType.SpecificUser, pool.ProcessModel.IdentityType);
                Assert.Equal(TimeSpan.FromMinutes(10), pool.ProcessModel.IdleTimeout);
                Assert.Equal(2L, pool.ProcessModel.MaxProcesses);
                Assert.Equal("secret", pool.ProcessModel.Password);
                Assert.False(pool.ProcessModel.PingingEnabled);
                Assert.Equal(TimeSpan.FromMinutes(1), pool.ProcessModel.PingInterval);
                Assert.Equal(TimeSpan.FromMinutes(2), pool.ProcessModel.PingResponseTime);
                Assert.Equal(TimeSpan.FromMinutes(3), pool.ProcessModel.ShutdownTimeLimit);
                Assert.Equal(TimeSpan.FromMinutes(4), pool.ProcessModel.StartupTimeLimit);
                Assert.Equal("pool", pool.ProcessModel.UserName);
                Assert.Equal(ProcessorAction.Throttle, pool.Cpu.Action);
                Assert.Equal(50000L, pool.Cpu.Limit);
                Assert.Equal(TimeSpan.FromMinutes(6), pool.Cpu.ResetInterval);
                Assert.True(pool.Cpu.SmpAffinitized);
                Assert.Equal(15L, pool.Cpu.SmpProcessorAffinityMask);
                Assert.Equal(7L, pool.Cpu.SmpProcessorAffinityMask2);
                Assert.Equal(ManagedPipelineMode.Classic, pool.ManagedPipelineMode);
                Assert.Equal("v2.0", pool.ManagedRuntimeVersion);
                Assert.True(pool.Enable32BitAppOnWin64);
                Assert.Equal(TimeSpan.FromHours(2), pool.Recycling.PeriodicRestart.Time);
                Assert.Equal(100L, pool.Recycling.PeriodicRestart.Requests);
                Assert.Equal(1000L, pool.Recycling.PeriodicRestart.Memory);
                Assert.Equal(2000L, pool.Recycling.PeriodicRestart.PrivateMemory);
                Assert.Equal(IdleTimeoutAction.Terminate, pool.ProcessModel.IdleTimeoutAction);
            });
            // The full settings copy runs after the process model copy and its Check, so the last
            // Check can see the idle action change.
            folder.Change(f => Module1.CopyApplicationPoolSettings(null, f.getApplicationPool("PoolA"), f.getApplicationPool("PoolB")));
            folder.Check(f => Assert.Equal(IdleTimeoutAction.Suspend, f.getApplicationPool("PoolB").ProcessModel.IdleTimeoutAction));
        }
    }

    [Fact]
    public void FastCgiSettingsAreCopiedAndEqualOnesLeftUnset()
    {
        using (ConfigFolder folder = new ConfigFolder())
        {
            folder.Change(f =>
            {
                FastCgiCollection apps = f.getFastCgiSection().Applications;
                // The target is added empty and then filled from the existing php-cgi entry; Check
                // reads its seven limits back.
                Module1.CopyFastCgiSettings(null, apps.Get("C:\\php\\php-cgi.exe", ""), apps.Add("C:\\php8\\php-cgi.exe", ""));
                FastCgiElement unchanged = apps.Add("C:\\php9\\php-cgi.exe", "");
                // unchanged is new, so its maxInstances is the default; the assertion requires the
                // copy not to write it, leaving it inherited from the default.
                Module1.CopyFastCgiSettings(null, apps.Get("C:\\php7\\php-cgi.exe", "-d x=1"), unchanged);
                Assert.True(unchanged.GetAttribute("maxInstances").IsInheritedFromDefaultValue);
            });
            folder.Check(f =>
            {
                FastCgiElement copy = f.getFastCgiSection().Applications.Get("C:\\php8\\php-cgi.exe", "");
                // The arrays compare in order: MaxInstances, ActivityTimeout, IdleTimeout,
                // RequestTimeout, InstanceMaxRequests, QueueLength, RapidFailsPerMinute.
                Assert.Equal(new long[] { 4, 30, 300, 90, 200, 1000, 10 }, new[] { copy.MaxInstances, copy.ActivityTimeout, copy.IdleTimeout, copy.RequestTimeout, copy.InstanceMaxRequests, copy.QueueLength, copy.RapidFailsPerMinute });
            });
        }
    }

    [Fact]
    public void SniBindingsAreThoseWithTheSniBit()
    {
        // The ConfigFolder is kept open without a variable while the sites are read through a
        // factory created directly.
        using (new ConfigFolder())
        using (ServerManagerFactory f = ServerManagerFactory.createInstance())
        {
            Binding sni = f.getSite("Site").Bindings[0];
            Binding plain = f.getSite("Site").Bindings[1];
            // The null pointer casts pick each of the three IsSniBinding overloads; all must agree
            // that the first binding has the SNI bit and the second does not.
            Assert.True(Module1.IsSniBinding((IIS8ServerManager*)null, sni));
            Assert.True(Module1.IsSniBinding((IIS8WebSite*)null, sni));
            Assert.True(Module1.IsSniBinding((IIS85ServerManager*)null, sni));
            Assert.False(Module1.IsSniBinding((IIS8ServerManager*)null, plain));
            Assert.False(Module1.IsSniBinding((IIS8WebSite*)null, plain));
            Assert.False(Module1.IsSniBinding((IIS85ServerManager*)null, plain));
        }
    }
}
