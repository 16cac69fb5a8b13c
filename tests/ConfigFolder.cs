using System;
using System.IO;

/// <summary>
/// A test's own working folder holding inetsrv/config/applicationHost.config (tests/data's, unless a
/// test gives its own) and the folders its physical paths name; the factory finds the file there,
/// since Environment.SystemDirectory is "" under Mono.
/// </summary>
sealed class ConfigFolder : IDisposable
{
    readonly string previous = Environment.CurrentDirectory;
    public readonly string Root = Path.Combine(Path.GetTempPath(), "iis-provider-" + Guid.NewGuid().ToString("N"));

    public ConfigFolder(string applicationHost = null)
    {
        Directory.CreateDirectory(Path.Combine(Root, "inetsrv", "config"));
        foreach (string folder in new[] { "www/app/deep", "docs", "images", "sub", "other" })
        {
            Directory.CreateDirectory(Path.Combine(Root, folder));
        }
        File.WriteAllText(AppHostPath, applicationHost ?? File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", "applicationHost.config")));
        Environment.CurrentDirectory = Root;
    }

    public string AppHostPath
    {
        get { return Path.Combine(Root, "inetsrv", "config", "applicationHost.config"); }
    }

    public string AppHost
    {
        get { return File.ReadAllText(AppHostPath); }
    }

    /// <summary>
    /// Runs the change on a new factory, commits it and releases the factory.
    /// </summary>
    public void Change(Action<ServerManagerFactory> change)
    {
        using (ServerManagerFactory factory = ServerManagerFactory.createInstance())
        {
            change(factory);
            factory.commit();
        }
    }

    /// <summary>
    /// Reads back through a new factory.
    /// </summary>
    public void Check(Action<ServerManagerFactory> check)
    {
        using (ServerManagerFactory factory = ServerManagerFactory.createInstance())
        {
            check(factory);
        }
    }

    public void Dispose()
    {
        Environment.CurrentDirectory = previous;
        Directory.Delete(Root, true);
    }
}
