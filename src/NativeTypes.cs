// Types of the native half and of the C++ runtime that the managed code names. They are declared
// here in their plainest form so that the files compile: value types hold the one long that the
// code reads through *(long*)e; the product's native classes, used only through pointers, hold
// nothing. None of them is run in a C# build.
using System;

namespace std
{
    internal struct CompareKey { internal long value; }
    internal struct DateCache { internal long value; }
    internal struct ErrorState { internal long value; }
    internal struct FormatSpec { internal long value; }
    internal struct LocaleContext { internal long value; }
    /// <summary>
    /// These are three distinct types so that DestroyBlock can be declared three times in Module1,
    /// with each overload picked at compile time by the pointer's type.
    /// </summary>
    internal struct NativeLongBlock24C { internal long value; }
    internal struct NativeLongBlock24D { internal long value; }
    internal struct NativeLongBlock24E { internal long value; }
    internal struct NativeLongHolder6 { internal long value; }
    internal struct NativeLongHolder7 { internal long value; }
    internal struct ParseState { internal long value; }
    internal struct PathCache { internal long value; }
    internal struct ReadCounter { internal long value; }
    internal struct RefCounter { internal long value; }
    internal struct StreamCursor { internal long value; }
    internal struct StringPool { internal long value; }
    internal struct TaskQueue { internal long value; }
    internal struct TimeSpanValue { internal long value; }
    internal struct WriteBarrier { internal long value; }
    internal struct _Container_base0 { internal long value; }
    internal struct af { internal long value; }
    internal struct ao { internal long value; }
    internal struct ap { internal long value; }
    internal struct at { internal long value; }
    internal struct ax { internal long value; }
    internal struct ay { internal long value; }
    internal struct az { internal long value; }
    internal struct ba { internal long value; }
    internal struct bb { internal long value; }
    internal struct bg { internal long value; }
    internal struct bi { internal long value; }
    internal struct bk { internal long value; }
    internal struct bl { internal long value; }
    internal struct ev { internal long value; }
    internal struct ew { internal long value; }
    internal struct fp { internal long value; }
    internal struct fz { internal long value; }
    internal struct ia { internal long value; }
    internal struct ic { internal long value; }
    internal struct ih { internal long value; }
    internal struct il { internal long value; }
    internal struct im { internal long value; }
    internal struct iq { internal long value; }
    internal struct ir { internal long value; }
    internal struct it { internal long value; }
    internal struct iy { internal long value; }
    internal struct jb { internal long value; }
    internal struct jc { internal long value; }
    internal struct jd { internal long value; }
    internal struct jf { internal long value; }
    internal struct jh { internal long value; }
    internal struct ji { internal long value; }
    internal struct jz { internal long value; }
    internal struct ko { internal long value; }
    internal struct kp { internal long value; }
    internal struct kq { internal long value; }
    internal struct kx { internal long value; }
    internal struct ly { internal long value; }
    internal struct r { internal long value; }
    internal struct x { internal long value; }
    internal struct y { internal long value; }
    internal struct exception { internal long value; }

    /// <summary>
    /// This type is only a container for the nested id, so that the name std.locale.id resolves.
    /// </summary>
    internal struct locale
    {
        internal struct id { internal long value; }
    }
}

namespace a
{
    internal struct cz { internal long value; }
    internal struct db { internal long value; }
    internal struct dc { internal long value; }
    internal struct di { internal long value; }
    internal struct dk { internal long value; }
    internal struct dn { internal long value; }
    internal struct dq { internal long value; }
    internal struct fm { internal long value; }
    internal struct kv { internal long value; }
}

namespace msclr.interop.details
{
    internal struct MarshalState { internal long value; }
}

namespace CrtImplementationDetails
{
    internal class Progress
    {
        /// <summary>
        /// Uninitialized is the only value, and it is 0, so a State field left at its default is
        /// Uninitialized.
        /// </summary>
        internal enum State
        {
            Uninitialized = 0,
        }
    }

    /// <summary>
    /// Holds the GCHandle of the stage message that a failed module load reports.
    /// </summary>
    internal struct LanguageSupport { internal long value; }

    /// <summary>
    /// Thrown when a module load fails. The two-argument form keeps the failure that caused it as
    /// InnerException.
    /// </summary>
    internal class ModuleLoadException : Exception
    {
        public ModuleLoadException(string message) : base(message)
        {
        }

        public ModuleLoadException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }

    /// <summary>
    /// A failure while cleaning up after a failed load; the cleanup's exception is kept too.
    /// </summary>
    internal class ModuleLoadExceptionHandlerException : ModuleLoadException
    {
        /// <summary>
        /// The load's failure reaches InnerException through the base constructor, and the
        /// cleanup's failure goes to NestedException, so a handler sees both.
        /// </summary>
        public ModuleLoadExceptionHandlerException(string message, Exception innerException, Exception nestedException) : base(message, innerException)
        {
            NestedException = nestedException;
        }

        /// <summary>
        /// This is set only by the constructor, and it stays null if the caller passed null.
        /// </summary>
        public Exception NestedException { get; private set; }
    }

    internal class ModuleUninitializer
    {
        internal class _ModuleUninitializer
        {
            /// <summary>
            /// Each call adds one more subscription to the current domain's DomainUnload, and
            /// nothing here removes them. A handler added twice therefore runs twice when the
            /// domain unloads.
            /// </summary>
            internal static void AddHandler(EventHandler handler)
            {
                AppDomain.CurrentDomain.DomainUnload += handler;
            }
        }
    }

    internal class ThisModule
    {
    }
}

internal struct _s__ThrowInfo { internal long value; }

internal struct _EXCEPTION_POINTERS { internal long value; }

/// <summary>
/// One slot each: the GCHandle that Module1's helpers allocate, read and free.
/// </summary>
internal struct StringHandle { internal long value; }

/// <summary>
/// SetHandleServerManagerFactory writes the factory's GCHandle into this slot as a long. The slot
/// is later passed to GetHandleServerManagerFactory and FreeGcHandle, so between construct and
/// destroy it must hold that handle and nothing else.
/// </summary>
internal struct FactoryHandle { internal long value; }

internal struct StringEnumeratorHandle { internal long value; }

internal struct StringPairEnumeratorHandle { internal long value; }

internal struct StringPairHandle { internal long value; }

/// <summary>
/// The IIS-side types from here on have no fields. In Module1's imports they appear only as pointer
/// parameters, such as DestroyIis7HttpError(IIS7HttpError*) and DestroyIpSecurity(IISIpSecurity*),
/// so nothing may be read through such a pointer on the managed side.
/// </summary>
internal struct IIS75HttpError { }

internal struct IIS75IpSecurity { }

internal struct IIS75IpSecurityRestrictions { }

internal struct IIS75ServerManager { }

internal struct IIS75VirtualDir { }

internal struct IIS7ApplicationPool { }

internal struct IIS7HttpError { }

internal struct IIS7IpSecurity { }

internal struct IIS7IpSecurityRestrictions { }

internal struct IIS7ServerManager { }

internal struct IIS7WebSite { }

internal struct IIS85ServerManager { }

internal struct IIS8ServerManager { }

internal struct IIS8WebSite { }

internal struct IISClientMappingsAuth { }

internal struct IISDynamicIpSecurity { }

internal struct IISDynamicIpSecurityDenyByConcurrentRequests { }

internal struct IISDynamicIpSecurityDenyByRequestRate { }

internal struct IISIpSecurity { }

internal struct IISIpSecurityRestrictions { }

internal struct IISManagerFactory { }

internal struct IISVirtualDir { }

internal struct IFastCgiApplication { }

/// <summary>
/// Each collection type nests an empty Enum so that names like IISVirtualDirs.Enum resolve.
/// DestroyVirtualDirsEnum and DestroyApplicationPoolsEnum take pointers to the IISVirtualDirs and
/// IISApplicationPools ones.
/// </summary>
internal struct IIS75VirtualDirs
{
    internal struct Enum { }
}

internal struct IIS7VirtualDirs
{
    internal struct Enum { }
}

internal struct IIS8VirtualDirs
{
    internal struct Enum { }
}

internal struct IISVirtualDirs
{
    internal struct Enum { }
}

internal struct IIS7ApplicationPools
{
    internal struct Enum { }
}

internal struct IIS8ApplicationPools
{
    internal struct Enum { }
}

internal struct IIS85ApplicationPools
{
    internal struct Enum { }
}

internal struct IISApplicationPools
{
    internal struct Enum { }
}

/// <summary>
/// Its only member is 0, so Module1.__native_startup_state, which has no initialiser, starts as
/// __uninitialized.
/// </summary>
internal enum __enative_startup_state
{
    __uninitialized = 0,
}
