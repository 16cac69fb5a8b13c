/*
 * Lists every site, application and virtual directory that the factory returns, then works on one
 * site path. It replaces that path's default documents with index.php and index.html and passes
 * the PHP 5 FastCGI mappings through Module1 to ReplaceHandlerAtTop before it commits. All of
 * these calls share one IIS7Handlers value, and all of them run while the factory is still open.
 */
using System;
using System.Collections.Generic;
using Microsoft.Web.Administration;

/// <summary>
/// Does the native caller's part. Started in a folder that holds inetsrv/config/applicationHost.config:
/// Example.exe &lt;site&gt; &lt;virtual path&gt; &lt;PHP install directory&gt;
/// </summary>
static unsafe class Program
{
    static int Main(string[] args)
    {
        // Exactly three arguments are needed. Any other count prints the usage to standard error
        // and exits with 2, before any configuration is opened.
        if (args.Length != 3)
        {
            Console.Error.WriteLine("usage: Example.exe <site> <virtual path> <PHP install directory>");
            return 2;
        }
        string siteName = args[0], virtualPath = args[1], phpDir = args[2];
        using (ServerManagerFactory factory = ServerManagerFactory.createInstance())
        {
            foreach (Site site in factory.getSites())
            {
                Console.WriteLine("site " + site.Name);
                foreach (Application app in site.Applications)
                {
                    Console.WriteLine("  application " + app.Path);
                    foreach (VirtualDirectory vd in app.VirtualDirectories)
                    {
                        Console.WriteLine("    virtual directory " + vd.Path + " -> " + vd.PhysicalPath);
                    }
                }
            }
            // When the lookup returns null, "no folder" is printed instead.
            Console.WriteLine(virtualPath + " is served from " + (factory.getPhysicalDirPathFromVirtual(siteName, virtualPath) ?? "no folder"));

            string location = Module1.makeLocation(siteName, virtualPath);
            DefaultDocumentCollection files = factory.getDefaultDocumentSection(location).files;
            // Clearing the list first leaves exactly index.php and then index.html at this
            // location, in that order.
            files.Clear();
            files.Add("index.php");
            files.Add("index.html");
            Console.WriteLine("default documents at " + location + ": index.php, index.html");

            // The struct is a local, so &handlers is a stack address that stays valid for the rest
            // of Main without pinning.
            IIS7Handlers handlers = new IIS7Handlers();
            // The empty last argument becomes the object's second value, which
            // GetHandlerInfosByType passes on in the PHP FastCGI case.
            Module1.ConstructIis7Handlers(&handlers, factory, location, phpDir, "");
            // The finally block frees the handles even when the handler work throws. In that case
            // the commit below is skipped.
            try
            {
                HandlerCollection collection = Module1.GetHandlerCollectionFromIis7(&handlers);
                List<HandlerElement> php = Module1.ApplyHandlerTypeSettings(&handlers, collection, IHandlers.HandlerType.IHandlers_HandlerType_HT_PHP5_FASTCGI);
                // The list is reversed so that, if each call puts its handler first, the handlers
                // end up on top in their original order. For example, [A, B] is placed B and then
                // A, which leaves A, B.
                php.Reverse();
                foreach (HandlerElement handler in php)
                {
                    Module1.ReplaceHandlerAtTop(&handlers, handler, collection);
                }
                foreach (HandlerElement handler in collection)
                {
                    Console.WriteLine("handler at " + location + ": " + handler.Name + " " + handler.Path + " -> " + handler.ScriptProcessor);
                }
            }
            finally
            {
                Module1.DestroyIis7Handlers(&handlers);
            }
            // This line is reached only after the handles are freed and every step above has
            // succeeded.
            factory.commit();
            Console.WriteLine("committed inetsrv/config/applicationHost.config");
        }
        return 0;
    }
}
