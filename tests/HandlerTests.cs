/*
 * Tests the Module1 handler-mapping helpers. One group of builders turns install directories and
 * versions into HandlerInfo lists for each script engine. Other helpers give fixed handler-name
 * lists and compare a HandlerInfo or a list of them with a configured HandlerElement. A third
 * group creates, replaces, filters, copies and configures HandlerElements in the "Site/app"
 * handler collection. Those helpers take an IIS7Handlers pointer that WithHandlers builds on its
 * own stack and always destroys when the callback ends.
 */
using System;
using System.Collections.Generic;
using Xunit;

/// <summary>
/// The class is unsafe because IIS7Handlers is a stack local whose address is passed around.
/// </summary>
public unsafe class HandlerTests
{
    /// <summary>
    /// Runs the action with an IIS7Handlers made as the native class makes it, for location Site/app.
    /// </summary>
    static void WithHandlers(ServerManagerFactory factory, string installDir, string second, Action<IntPtr> action)
    {
        // The struct starts zeroed and is filled by ConstructIis7Handlers. DestroyIis7Handlers
        // runs in finally, so it pairs with the construct call even when an assertion inside the
        // action throws.
        IIS7Handlers handlers = new IIS7Handlers();
        Module1.ConstructIis7Handlers(&handlers, factory, "Site/app", installDir, second);
        try
        {
            // The pointer refers to this frame's local, so it is valid only while the action runs,
            // and callers must not keep it. It travels as IntPtr because pointer types cannot be
            // generic type arguments.
            action((IntPtr)(&handlers));
        }
        finally
        {
            Module1.DestroyIis7Handlers(&handlers);
        }
    }

    static IIS7Handlers* AsHandlers(IntPtr e)
    {
        return (IIS7Handlers*)e;
    }

    [Fact]
    public void EngineBuildersGiveTheirMappings()
    {
        Assert.Equal("C:\\php\\php.exe", Module1.GetPhpCgiHandlerInfos(null, "C:\\php", "4")[2].ScriptProcessor);
        Assert.Equal("C:\\php\\php-cgi.exe", Module1.GetPhpCgiHandlerInfos(null, "C:\\php", null)[0].ScriptProcessor);
        Assert.Equal("C:\\php\\sapi\\php4isapi.dll", Module1.GetPhpIsapiHandlerInfos(null, "C:\\php", "4")[0].ScriptProcessor);
        Assert.Equal("*.php3", Module1.GetPhpIsapiHandlerInfos(null, "C:\\php", "5")[1].Path);
        Assert.Equal("C:\\php\\php-cgi.exe|-c x.ini", Module1.GetPhpFastCgiHandlerInfos(null, "C:\\php", "5", "-c x.ini")[0].ScriptProcessor);
        Assert.Equal("C:\\php\\php.exe", Module1.GetPhpFastCgiHandlerInfos(null, "C:\\php", "4", "")[0].ScriptProcessor);
        Assert.Equal("C:\\perl\\bin\\perl.exe \"%s\" %s", Module1.GetPerlCgiHandlerInfos(null, "C:\\perl")[0].ScriptProcessor);
        Assert.Equal("*.plx", Module1.GetPerlIsapiHandlerInfos(null, "C:\\perl")[0].Path);
        Assert.Equal("*.cgi", Module1.GetPerlCgiPlHandlerInfos(null, "C:\\perl")[0].Path);
        Assert.Equal("C:\\py\\python.exe -u \"%s\" %s", Module1.GetPythonCgiHandlerInfos(null, "C:\\py")[0].ScriptProcessor);
        Assert.Equal("C:\\miva\\mivavmiis.dll", Module1.GetMivaHandlerInfos(null, "C:\\miva")[0].ScriptProcessor);
        // ColdFusion 8 gives nine mappings, and the last one uses the wildcard DLL from the second
        // directory. ColdFusion 8 marks its mappings "Unspecified", while ColdFusion 9 marks them
        // "Either".
        List<HandlerInfo> cf8 = Module1.GetColdFusion8HandlerInfos(null, "C:\\cf", "C:\\wild");
        Assert.Equal(9, cf8.Count);
        Assert.Equal("C:\\wild\\jrun_iis6_wildcard.dll", cf8[8].ScriptProcessor);
        Assert.Equal("Unspecified", cf8[0].ResourceType);
        Assert.Equal("Either", Module1.GetColdFusion9HandlerInfos(null, "C:\\cf", "C:\\wild")[0].ResourceType);
        Assert.Equal(3, Module1.GetZalnotorFastCgiHandlerInfos(null, "C:\\z").Count);
        Assert.Equal("C:\\php\\php-cgi.exe|-c \"C:\\d\\dispatcher-php.ini\"", Module1.GetDispatcherFastCgiHandlerInfos(null, "C:\\php", "C:\\d")[0].ScriptProcessor);
        Assert.Equal("agent.cgi", Module1.GetZalnotorAgentHandlerInfos(null, "C:\\z")[0].Path);
        Assert.Equal("C:\\php\\php-cgi.exe|-c \"C:\\horde\\conf\\php.ini\"", Module1.GetHordeFastCgiHandlerInfos(null, "C:\\php", "C:\\horde")[0].ScriptProcessor);
        Assert.Equal("ZalnotorPerl-pl", Module1.GetZalnotorPerlHandlerInfos(null, "C:\\perl")[0].Name);
    }

    [Fact]
    public void BuildersGiveNothingWithoutTheirDirectories()
    {
        // A null or empty value for any required directory, first or second, makes a builder
        // return an empty list.
        Assert.Empty(Module1.GetPhpCgiHandlerInfos(null, "", "5"));
        Assert.Empty(Module1.GetPhpFastCgiHandlerInfos(null, null, "5", "x"));
        Assert.Empty(Module1.GetColdFusion8HandlerInfos(null, "C:\\cf", ""));
        Assert.Empty(Module1.GetColdFusion9HandlerInfos(null, null, "C:\\wild"));
        Assert.Empty(Module1.GetDispatcherFastCgiHandlerInfos(null, "C:\\php", null));
        Assert.Empty(Module1.GetHordeFastCgiHandlerInfos(null, "", "C:\\horde"));
    }

    [Fact]
    public void NameListsAndHandlerInfoComparisons()
    {
        List<string> all = Module1.GetAllHandlerNames(null);
        Assert.Equal(52 + 29 + 6, all.Count);
        // The first and last entries fix the list's order, not just its contents.
        Assert.Equal("TraceHandler-Integrated-4.0", all[0]);
        Assert.Equal("ASPNET-ISAPI-1.1-AXD", all[all.Count - 1]);
        Assert.Equal(new[] { "SSINC-htm", "SSINC-html" }, Module1.GetSsincExtensionHandlerNames(null));
        Assert.Contains("StaticFile", Module1.GetStaticHandlerNames(null));
        Assert.Contains("ASPClassic", Module1.GetAspClassicHandlerNames(null));
        using (new ConfigFolder())
        using (ServerManagerFactory f = ServerManagerFactory.createInstance())
        {
            HandlerCollection handlers = f.getHandlerSection("Site/app").Handlers;
            // The sample's "Site/app" collection starts with the "*.shtml" mapping at index 0 and
            // the old "*.php" CGI mapping at index 1.
            HandlerElement php = handlers[1];
            HandlerInfo same = new HandlerInfo("x", "*.php", "CgiModule", "GET", "c:\\OLD\\PHP.EXE", "File");
            // Traced comparisons: "c:\OLD\PHP.EXE" matches the stored processor, so
            // scriptProcessor is compared without regard to case. "*.PHP" makes the path differ,
            // and "C:\new\php.exe" makes the processor differ.
            Assert.True(same.isEqualTo(php));
            Assert.False(new HandlerInfo("x", "*.PHP", "CgiModule", "*", "C:\\old\\php.exe", "Either").isEqualTo(php));
            Assert.False(new HandlerInfo("x", "*.php", "CgiModule", "*", "C:\\new\\php.exe", "Either").isEqualTo(php));
            php.Type = "Some.Type";
            // Once the element has a Type, a HandlerInfo with a different scriptProcessor counts
            // as equal.
            Assert.True(new HandlerInfo("x", "*.php", "CgiModule", "*", "C:\\new\\php.exe", "Either").isEqualTo(php));
            // The list check is true when any item matches, here the "*.shtml" one, and false for
            // an empty list.
            Assert.True(HandlerInfo.isHandlerEqualToHandlerInfoListItem(handlers[0], new List<HandlerInfo> { same, new HandlerInfo("y", "*.shtml", "ServerSideIncludeModule", "*", "", "File") }));
            Assert.False(HandlerInfo.isHandlerEqualToHandlerInfoListItem(handlers[0], new List<HandlerInfo>()));
            // exists compares names with case, so "CFMHANDLER" is not found.
            Assert.True(handlers.exists("cfmHandler"));
            Assert.False(handlers.exists("CFMHANDLER"));
        }
    }

    [Fact]
    public void MappingsAreCreatedAndReplacedAtTheTop()
    {
        using (ConfigFolder folder = new ConfigFolder())
        {
            folder.Change(f => WithHandlers(f, "C:\\php", "", e =>
            {
                HandlerCollection handlers = Module1.GetHandlerCollectionFromIis7(AsHandlers(e));
                // An empty directory gives null. The Create helpers return elements without adding
                // them, so the collection still holds its three original mappings.
                Assert.Null(Module1.CreatePhpCgiHandler(AsHandlers(e), "php", handlers, "", "5"));
                Assert.Equal("C:\\php\\php-cgi.exe", Module1.CreatePhpCgiHandler(AsHandlers(e), "php", handlers, "C:\\php", "5").ScriptProcessor);
                Assert.Equal("C:\\php\\sapi\\php4isapi.dll", Module1.CreatePhpIsapiHandler(AsHandlers(e), "php", handlers, "C:\\php", "4").ScriptProcessor);
                Assert.Equal("C:\\perl\\bin\\perl.exe \"%s\" %s", Module1.CreatePerlCgiHandler(AsHandlers(e), "pl", handlers, "C:\\perl").ScriptProcessor);
                Assert.Equal("Python-py", Module1.CreatePythonCgiHandler(AsHandlers(e), "py", handlers, "C:\\py").Name);
                HandlerElement fastCgi = Module1.CreatePhpFastCgiHandler(AsHandlers(e), "php", handlers, "C:\\php", "5", "-c x.ini");
                Assert.Equal("C:\\php\\php-cgi.exe|-c x.ini", fastCgi.ScriptProcessor);
                Assert.Equal(3, handlers.Count);
                // The FastCGI element ends up first and the old php.exe mapping is gone, as the
                // Check order and the file content show.
                Module1.ReplaceHandlerAtTop(AsHandlers(e), fastCgi, handlers);
                // CreateHandlersFromInfo only builds elements, and AddRange appends them after the
                // existing mappings. The empty scriptProcessor of "Static-x" is not written, as
                // the check on the file shows.
                List<HandlerElement> created = Module1.CreateHandlersFromInfo(AsHandlers(e), handlers, Module1.GetPerlCgiHandlerInfos(AsHandlers(e), "C:\\perl"));
                created.AddRange(Module1.CreateHandlersFromInfo(AsHandlers(e), handlers, new List<HandlerInfo> { new HandlerInfo("Static-x", "*.x", "StaticFileModule", "*", "", "File") }));
                handlers.AddRange(created);
            }));
            folder.Check(f =>
            {
                HandlerCollection handlers = f.getHandlerSection("Site/app").Handlers;
                Assert.Equal(new[] { "PHP-php", "SSINC-shtml", "cfmHandler", "Perl-pl", "Static-x" }, ToNames(handlers));
                Assert.Equal("FastCgiModule", handlers[0].Modules);
                Assert.Equal("C:\\perl\\bin\\perl.exe \"%s\" %s", handlers[3].ScriptProcessor);
            });
            Assert.DoesNotContain("C:\\old\\php.exe", folder.AppHost);
            Assert.DoesNotContain("scriptProcessor=\"\"", folder.AppHost);
        }
    }

    [Fact]
    public void SsincMappingsAndCopiesKeepOnlyTheSetAttributes()
    {
        using (ConfigFolder folder = new ConfigFolder())
        {
            folder.Change(f => WithHandlers(f, "C:\\cf", "C:\\wild", e =>
            {
                HandlerCollection handlers = Module1.GetHandlerCollectionFromIis7(AsHandlers(e));
                // Both SSINC mappings get RequireAccess "Script".
                List<HandlerElement> ssinc = Module1.CreateSsincHandlers(AsHandlers(e), handlers);
                Assert.Equal(new[] { "SSINC-htm", "SSINC-html" }, ToNames(ssinc));
                Assert.Equal("*.html", ssinc[1].Path);
                Assert.Equal("Script", ssinc[1].RequireAccess);
                handlers.AddRange(ssinc);
                // From the collection, the filter keeps only "cfmHandler".
                List<HandlerElement> coldFusion = Module1.FilterHandlersByName(AsHandlers(e), handlers);
                Assert.Equal(new[] { "cfmHandler" }, ToNames(coldFusion));
                // The copies go into the "Site" collection and match their sources. Attributes
                // left unset on the sources stay unset, so no responseBufferLimit reaches the
                // file.
                List<HandlerElement> copies = Module1.CopyHandlerList(AsHandlers(e), f.getHandlerSection("Site").Handlers, coldFusion);
                Assert.True(copies[0].isEqualToHandlerListItem(coldFusion));
                f.getHandlerSection("Site").Handlers.AddRange(copies);
                // No "StaticFile" mapping is found for this location.
                Assert.Empty(Module1.FindHandlersByNames(AsHandlers(e), new List<string> { "StaticFile" }));
            }));
            Assert.Contains("path=\"*.htm\"", folder.AppHost);
            Assert.DoesNotContain("responseBufferLimit", folder.AppHost);
        }
    }

    [Fact]
    public void EngineTypeSettingsAreApplied()
    {
        using (new ConfigFolder())
        using (ServerManagerFactory f = ServerManagerFactory.createInstance())
        {
            WithHandlers(f, "C:\\cf", "C:\\wild", e =>
            {
                HandlerCollection handlers = Module1.GetHandlerCollectionFromIis7(AsHandlers(e));
                // Wildcard mappings keep RequireAccess "None" and the default responseBufferLimit.
                // The other ColdFusion mappings get an explicit limit of 0 and an empty
                // RequireAccess. Nothing is committed in this test, so the file is not changed.
                List<HandlerElement> cf8 = Module1.ApplyHandlerTypeSettings(AsHandlers(e), handlers, IHandlers.HandlerType.IHandlers_HandlerType_HT_COLDFUSION8);
                Assert.Equal(9, cf8.Count);
                Assert.Equal("None", cf8[8].RequireAccess);
                Assert.True(cf8[8].GetAttribute("responseBufferLimit").IsInheritedFromDefaultValue);
                Assert.False(cf8[0].GetAttribute("responseBufferLimit").IsInheritedFromDefaultValue);
                Assert.Equal(0L, cf8[0].ResponseBufferLimit);
                Assert.Equal("", cf8[0].RequireAccess);
                Assert.Equal("ColdFusion9-wildcard", Module1.ApplyHandlerTypeSettings(AsHandlers(e), handlers, IHandlers.HandlerType.IHandlers_HandlerType_HT_COLDFUSION9)[8].Name);
            });
            WithHandlers(f, "C:\\php", "-c x.ini", e =>
            {
                HandlerCollection handlers = Module1.GetHandlerCollectionFromIis7(AsHandlers(e));
                // The second string given to WithHandlers becomes the FastCGI arguments. The third
                // mapping gets an explicit responseBufferLimit.
                List<HandlerElement> fastCgi = Module1.ApplyHandlerTypeSettings(AsHandlers(e), handlers, IHandlers.HandlerType.IHandlers_HandlerType_HT_PHP5_FASTCGI);
                Assert.Equal("C:\\php\\php-cgi.exe|-c x.ini", fastCgi[0].ScriptProcessor);
                Assert.False(fastCgi[2].GetAttribute("responseBufferLimit").IsInheritedFromDefaultValue);
                List<HandlerElement> module = Module1.ApplyHandlerTypeSettings(AsHandlers(e), handlers, IHandlers.HandlerType.IHandlers_HandlerType_HT_PHP5_MODULE);
                // The PHP 5 module mapping points at php5isapi.dll directly under the install
                // directory. An unknown type value gives an empty list.
                Assert.Equal("C:\\php\\php5isapi.dll", module[0].ScriptProcessor);
                Assert.Empty(Module1.ApplyHandlerTypeSettings(AsHandlers(e), handlers, (IHandlers.HandlerType)99));
            });
        }
    }

    /// <summary>
    /// Names are collected in enumeration order, so comparisons with an expected array also check
    /// the order.
    /// </summary>
    static string[] ToNames(IEnumerable<HandlerElement> handlers)
    {
        List<string> names = new List<string>();
        foreach (HandlerElement handler in handlers)
        {
            names.Add(handler.Name);
        }
        return names.ToArray();
    }
}
