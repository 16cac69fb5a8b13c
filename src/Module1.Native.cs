/*
 * Declares the native entry points through P/Invoke and holds the C++ runtime's start-up and exit
 * state in fixed-address statics. It also keeps one object slot per thread and builds and tears
 * down the GCHandle slots of IIS7Handlers and IIS7HttpErrors. A Construct call stores a GCHandle
 * to the factory and to each string in the object. The section getters and GetHandlerInfosByType
 * read those handles back, and the matching Destroy call frees every slot. Each Construct must
 * therefore be paired with one Destroy, and nothing may read the object after the Destroy.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;

/// <summary>
/// What Module1 uses and the first files do not hold: the native half's and the C++ runtime's entry
/// points and start-up state (declared, not run in a C# build), and the managed members of the
/// native classes IIS7Handlers and IIS7HttpErrors.
/// </summary>
internal partial class Module1
{
    /// <summary>
    /// SetLastError on every import makes the runtime save the native last-error code after each
    /// call, where Marshal.GetLastWin32Error can read it. The compiler picks between the two
    /// TidyString overloads by the pointer type of the first argument. The bool is marshalled as a
    /// single byte (U1) to match a C++ bool, not the four-byte BOOL default.
    /// </summary>
    [DllImport("TidyString", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void TidyString(std.y* p0, [MarshalAs(UnmanagedType.U1)] bool p1, ulong p2);

    [DllImport("TidyString", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void TidyString(std.x* p0, [MarshalAs(UnmanagedType.U1)] bool p1, ulong p2);

    [DllImport("AssignStdStringCopy", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe std.y* AssignStdStringCopy(std.y* p0, std.y* p1);

    [DllImport("AssignStdStringRange", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe std.y* AssignStdStringRange(std.y* p0, std.y* p1, ulong p2, ulong p3);

    /// <summary>
    /// There are three overloads of the same native DestroyBlock, one for each NativeLongBlock24
    /// type, each chosen by the argument's pointer type.
    /// </summary>
    [DllImport("DestroyBlock", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void DestroyBlock(std.NativeLongBlock24C* p0);

    [DllImport("DestroyBlock", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void DestroyBlock(std.NativeLongBlock24D* p0);

    [DllImport("DestroyBlock", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void DestroyBlock(std.NativeLongBlock24E* p0);

    /// <summary>
    /// Deallocate is likewise overloaded by the type of its pointer. The second argument is passed
    /// through unchanged as an unsigned 64-bit value.
    /// </summary>
    [DllImport("Deallocate", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void Deallocate(std.ev* p0, ulong p1);

    [DllImport("Deallocate", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void Deallocate(std.ew* p0, ulong p1);

    [DllImport("DestroyIis7HttpError", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void DestroyIis7HttpError(IIS7HttpError* p0);

    [DllImport("DestroyIpSecurity", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void DestroyIpSecurity(IISIpSecurity* p0);

    [DllImport("DestroyIpSecurityRestrictions", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void DestroyIpSecurityRestrictions(IISIpSecurityRestrictions* p0);

    [DllImport("DestroyVirtualDir", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void DestroyVirtualDir(IISVirtualDir* p0);

    [DllImport("DestroyVirtualDirsEnum", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void DestroyVirtualDirsEnum(IISVirtualDirs.Enum* p0);

    [DllImport("DestroyApplicationPoolsEnum", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void DestroyApplicationPoolsEnum(IISApplicationPools.Enum* p0);

    [DllImport("InitializeModule", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void InitializeModule(CrtImplementationDetails.LanguageSupport* p0);

    [DllImport("UninitializeNative", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern void UninitializeNative();

    [DllImport("FinishNativeStartup", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern void FinishNativeStartup();

    /// <summary>
    /// The return value is read as a single byte (U1), so any nonzero byte gives true.
    /// </summary>
    [DllImport("IsNativeShutdownPending", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static extern bool IsNativeShutdownPending();

    [DllImport("_exit_callback", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern void _exit_callback();

    [DllImport("_app_exit_callback", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern void _app_exit_callback();

    /// <summary>
    /// FixedAddressValueType keeps each of these statics at one address for the life of the domain,
    /// so a pointer that native code holds to it stays valid.
    /// </summary>
    [FixedAddressValueType]
    internal static int moduleRefCount;

    /// <summary>
    /// This starts at uint.MaxValue, all bits set, rather than the default 0.
    /// </summary>
    [FixedAddressValueType]
    internal static uint __native_dllmain_reason = uint.MaxValue;

    /// <summary>
    /// It has no initialiser, so it starts at 0, which is __uninitialized.
    /// </summary>
    [FixedAddressValueType]
    internal static __enative_startup_state __native_startup_state;

    [FixedAddressValueType]
    internal static bool appDomainInitialized;

    [FixedAddressValueType]
    internal static bool processInitialized;

    [FixedAddressValueType]
    internal static bool nativeEntered;

    [FixedAddressValueType]
    internal static bool unloadPending;

    /// <summary>
    /// These are pointers to parameterless managed function pointers. They are null until something
    /// assigns them.
    /// </summary>
    [FixedAddressValueType]
    internal static unsafe delegate*<void>* exitListBegin;

    [FixedAddressValueType]
    internal static unsafe delegate*<void>* exitListEnd;

    [FixedAddressValueType]
    internal static ulong exitListSize;

    /// <summary>
    /// Every thread sees its own copy. An initialiser would run only for the first thread, so the
    /// field has none and starts null on every thread.
    /// </summary>
    [ThreadStatic]
    static object threadDataObject;

    /// <summary>
    /// The validateAppHostConfig switch, cached by isValidateAppHostConfig once read.
    /// </summary>
    internal static bool validateAppHostConfig;

    /// <summary>
    /// Both flags start false. validateAppHostConfig alone cannot tell an unread switch from one
    /// read as false, and this flag is what separates the two cases.
    /// </summary>
    internal static bool validateAppHostConfigRead;

    /// <summary>
    /// Returns null on a thread that never set a value, and also after ClearThreadDataObject.
    /// </summary>
    internal static object GetThreadDataObject()
    {
        return threadDataObject;
    }

    internal static void SetThreadDataObject(object value)
    {
        threadDataObject = value;
    }

    internal static void ClearThreadDataObject()
    {
        threadDataObject = null;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool IsDefaultAppDomain()
    {
        return AppDomain.CurrentDomain.IsDefaultAppDomain();
    }

    /// <summary>
    /// Writes one diagnostic line to the trace log.
    /// </summary>
    internal static void logmsg(string message)
    {
        // Trace.WriteLine is conditional on TRACE, so the call is compiled away unless TRACE is
        // defined for this assembly. SDK-style projects define TRACE by default.
        Trace.WriteLine(message);
    }

    internal unsafe static void haq(sbyte* p)
    {
        DeleteArray(p);
    }

    /// <summary>
    /// GCHandle.Alloc makes a normal handle, which keeps the factory alive until the handle is
    /// freed. The handle's IntPtr is widened to long and stored in the slot. Call this only on an
    /// empty slot, because the old value is overwritten without being freed. Returning e lets
    /// callers chain the call.
    /// </summary>
    [SecuritySafeCritical]
    internal unsafe static FactoryHandle* SetHandleServerManagerFactory(FactoryHandle* e, ServerManagerFactory factory)
    {
        *(long*)e = (long)GCHandle.ToIntPtr(GCHandle.Alloc(factory));
        return e;
    }

    /// <summary>
    /// Fills the object's handles: the factory, the location, the engine's install directory and
    /// its second value (ColdFusion's wildcard directory or PHP FastCGI's arguments).
    /// </summary>
    internal unsafe static IIS7Handlers* ConstructIis7Handlers(IIS7Handlers* e, ServerManagerFactory factory, string location, string installDir, string second)
    {
        // Four handles are created here, and DestroyIis7Handlers frees exactly these four. The
        // object is therefore usable only between those two calls.
        SetHandleServerManagerFactory(&e->factory, factory);
        SetHandleString(AllocateGcHandle(&e->location), location);
        SetHandleString(AllocateGcHandle(&e->installDir), installDir);
        SetHandleString(AllocateGcHandle(&e->second), second);
        return e;
    }

    internal unsafe static void DestroyIis7Handlers(IIS7Handlers* e)
    {
        FreeGcHandle(&e->factory);
        FreeGcHandle(&e->location);
        FreeGcHandle(&e->installDir);
        FreeGcHandle(&e->second);
    }

    internal unsafe static HandlerSection GetIis7HandlersSection(IIS7Handlers* e)
    {
        // Every call asks the factory again, using the stored location, so nothing is cached
        // between calls.
        return GetHandleServerManagerFactory(&e->factory).getHandlerSection(GetHandleString(&e->location));
    }

    /// <summary>
    /// The handlers of the object's location whose names are in the list, in collection order.
    /// </summary>
    internal unsafe static List<HandlerElement> FindHandlersByNames(IIS7Handlers* e, List<string> names)
    {
        List<HandlerElement> list = new List<HandlerElement>();
        // The loop runs over the collection rather than over names, so duplicate names never yield
        // a handler twice and an empty list of names yields an empty result. List.Contains
        // compares strings ordinally and case-sensitively, so "php" does not match "PHP".
        foreach (HandlerElement handler in GetHandlerCollectionFromIis7(e))
        {
            if (names.Contains(handler.Name))
            {
                list.Add(handler);
            }
        }
        return list;
    }

    /// <summary>
    /// The mappings of one engine type from the install directory and second value the object holds;
    /// an empty list for other types.
    /// </summary>
    internal unsafe static List<HandlerInfo> GetHandlerInfosByType(IIS7Handlers* e, IHandlers.HandlerType type)
    {
        // Both strings are read once, before the switch. The PHP cases add the major version "5",
        // and the ISAPI case ignores the second value. For example, HT_PHP5_FASTCGI with the
        // install directory phpDir and "" becomes GetPhpFastCgiHandlerInfos(e, phpDir, "5", "").
        string installDir = GetHandleString(&e->installDir);
        string second = GetHandleString(&e->second);
        switch (type)
        {
            case IHandlers.HandlerType.IHandlers_HandlerType_HT_COLDFUSION8:
                return GetColdFusion8HandlerInfos(e, installDir, second);
            case IHandlers.HandlerType.IHandlers_HandlerType_HT_COLDFUSION9:
                return GetColdFusion9HandlerInfos(e, installDir, second);
            case IHandlers.HandlerType.IHandlers_HandlerType_HT_PHP5_FASTCGI:
                return GetPhpFastCgiHandlerInfos(e, installDir, "5", second);
            case IHandlers.HandlerType.IHandlers_HandlerType_HT_PHP5_MODULE:
                return GetPhpIsapiHandlerInfos(e, installDir, "5");
        }
        // Any type not listed above returns a new empty list, never null.
        return new List<HandlerInfo>();
    }

    internal unsafe static IIS7HttpErrors* ConstructIis7HttpErrors(IIS7HttpErrors* e, ServerManagerFactory factory, string location)
    {
        // Only two handles are created here, the factory and the location, and
        // DestroyIis7HttpErrors frees exactly these two.
        SetHandleServerManagerFactory(&e->factory, factory);
        SetHandleString(AllocateGcHandle(&e->location), location);
        return e;
    }

    internal unsafe static void DestroyIis7HttpErrors(IIS7HttpErrors* e)
    {
        FreeGcHandle(&e->factory);
        FreeGcHandle(&e->location);
    }

    internal unsafe static HttpErrorSection GetIis7HttpErrorsSection(IIS7HttpErrors* e)
    {
        return GetHandleServerManagerFactory(&e->factory).getHttpErrorSection(GetHandleString(&e->location));
    }
}
