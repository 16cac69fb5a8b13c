/*
 * Helpers for changing IIS configuration through Microsoft.Web.Administration, together with the
 * load, unload and lock plumbing of a mixed native and managed module. Handler mappings are built
 * in two steps: name lists pick out existing handlers, and HandlerInfo lists describe new ones per
 * script engine and install directory. CreateHandlersFromInfo or the Create*Handler methods then
 * turn these into detached HandlerElement objects taken from a HandlerCollection. Path helpers
 * normalize virtual and physical paths so that sites, applications and virtual directories can be
 * walked and compared by prefix. Many small unsafe methods treat a native struct whose first eight
 * bytes hold a pointer or GCHandle value, and read, set, free or zero that slot. The rest tracks
 * module load and unload through shared static counters, progress states, a reference count and
 * encoded exit-callback lists.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;
using System.Runtime.ConstrainedExecution;
using System.Runtime.CompilerServices;
using Microsoft.Web.Administration;
using Microsoft.Win32;
using System.Net;
using System.Net.Sockets;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;


internal partial class Module1
{
    /// <summary>
    /// Records how far per-domain initialization has got. It is one of four Progress.State fields,
    /// with processProgress, exitProgress and startupProgress, and each has a Reset method that
    /// sets it back to Uninitialized. [FixedAddressValueType] keeps each of these statics at one
    /// fixed address, so native code can hold pointers to them.
    /// </summary>
    [FixedAddressValueType]
    internal static CrtImplementationDetails.Progress.State domainProgress;

    [FixedAddressValueType]
    internal static bool isInitialized;

    [FixedAddressValueType]
    internal static CrtImplementationDetails.Progress.State processProgress;

    [FixedAddressValueType]
    internal static CrtImplementationDetails.Progress.State exitProgress;

    /// <summary>
    /// Works as a one-shot latch. OnDomainUnload swaps in 1 with Interlocked.Exchange and continues
    /// only when the old value was 0. Repeated or concurrent unload events therefore run the exit
    /// callback once, until ResetShutdownStarted sets the latch back to 0.
    /// </summary>
    [FixedAddressValueType]
    internal static int shutdownStarted;

    /// <summary>
    /// OnDomainUnload does nothing while this is 0, so an unload event that arrives before
    /// registration is marked is ignored. ResetUnloadHandlersRegistered puts it back to 0.
    /// </summary>
    [FixedAddressValueType]
    internal static int unloadHandlersRegistered;

    [FixedAddressValueType]
    internal static CrtImplementationDetails.Progress.State startupProgress;

    /// <summary>
    /// _initatexit_app_domain sets this to 32, the number of eight-byte slots in the 256-byte block
    /// it allocates for the domain exit list.
    /// </summary>
    [FixedAddressValueType]
    internal static ulong __exit_list_size_app_domain;

    /// <summary>
    /// Holds the start of the domain exit list only as an EncodePointer result, so it has to pass
    /// through DecodePointer before it is dereferenced.
    /// </summary>
    [FixedAddressValueType]
    internal static unsafe delegate*<void>* __onexitbegin_app_domain;

    /// <summary>
    /// Starts equal to the encoded begin pointer, which marks the list as empty. It is stored in
    /// the same encoded form.
    /// </summary>
    [FixedAddressValueType]
    internal static unsafe delegate*<void>* __onexitend_app_domain;

    /// <summary>
    /// Nesting depth kept by IncrementNativeInitCount and DecrementNativeInitCount. It restarts
    /// from 0 whenever the thread-data object is missing, and a decrement that brings it back to 0
    /// clears that object.
    /// </summary>
    [FixedAddressValueType]
    internal static int nativeInitCount;

    /// <summary>
    /// Raw GCHandle value read by GetThreadDataValue. While it is null, that method returns null.
    /// SetThreadDataValue zeroes it before storing a new object.
    /// </summary>
    [FixedAddressValueType]
    internal static unsafe void* threadDataHandle;

    [FixedAddressValueType]
    internal static a.cz nativeGlobal01;

    [FixedAddressValueType]
    internal static a.cz nativeGlobal02;

    [FixedAddressValueType]
    internal static a.dn nativeGlobal03;

    [FixedAddressValueType]
    internal static a.dc nativeGlobal04;

    [FixedAddressValueType]
    internal static a.dc nativeGlobal05;

    [FixedAddressValueType]
    internal static a.dq nativeGlobal06;

    [FixedAddressValueType]
    internal static a.dq nativeGlobal07;

    [FixedAddressValueType]
    internal static a.dk nativeGlobal08;

    [FixedAddressValueType]
    internal static a.di nativeGlobal09;

    [FixedAddressValueType]
    internal static a.db nativeGlobal10;

    [FixedAddressValueType]
    internal static a.fm nativeGlobal11;

    [FixedAddressValueType]
    internal static a.di nativeGlobal12;

    [FixedAddressValueType]
    internal static a.cz nativeGlobal13;

    [FixedAddressValueType]
    internal static a.cz nativeGlobal14;

    [FixedAddressValueType]
    internal static a.di nativeGlobal15;

    [FixedAddressValueType]
    internal static a.dc nativeGlobal16;

    [FixedAddressValueType]
    internal static a.dq nativeGlobal17;

    [FixedAddressValueType]
    internal static a.dk nativeGlobal18;

    [FixedAddressValueType]
    internal static a.di nativeGlobal19;

    [FixedAddressValueType]
    internal static a.db nativeGlobal20;

    [FixedAddressValueType]
    internal static a.dn nativeGlobal21;

    [FixedAddressValueType]
    internal static a.dq nativeGlobal22;

    [FixedAddressValueType]
    internal static a.dk nativeGlobal23;

    [FixedAddressValueType]
    internal static a.di nativeGlobal24;

    [FixedAddressValueType]
    internal static a.db nativeGlobal25;

    [FixedAddressValueType]
    internal static a.fm nativeGlobal26;

    [FixedAddressValueType]
    internal static a.di nativeGlobal27;

    [FixedAddressValueType]
    internal static a.dc nativeGlobal28;

    [FixedAddressValueType]
    internal static a.fm nativeGlobal29;

    [FixedAddressValueType]
    internal static a.di nativeGlobal30;

    [FixedAddressValueType]
    internal static a.dn nativeGlobal31;

    [FixedAddressValueType]
    internal static a.kv nativeGlobal32;

    [FixedAddressValueType]
    internal static a.kv nativeGlobal33;

    [FixedAddressValueType]
    internal static a.kv nativeGlobal34;

    [FixedAddressValueType]
    internal static a.kv nativeGlobal35;

    [FixedAddressValueType]
    internal static a.kv nativeGlobal36;

    [FixedAddressValueType]
    internal static a.dk nativeGlobal37;

    [FixedAddressValueType]
    internal static a.di nativeGlobal38;

    [FixedAddressValueType]
    internal static a.db nativeGlobal39;

    [FixedAddressValueType]
    internal static a.dk nativeGlobal40;

    [FixedAddressValueType]
    internal static a.fm nativeGlobal41;

    /// <summary>
    /// Kernel32 routine that turns an EncodePointer result back into the usable pointer. It is
    /// marked as not corrupting state, so it may be called inside constrained execution regions.
    /// </summary>
    [DllImport("KERNEL32.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.None, ExactSpelling = false, PreserveSig = true, SetLastError = false)]
    [SuppressUnmanagedCodeSecurity]
    [SecurityCritical]
    [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
    public unsafe static extern void* DecodePointer(void* Ptr);

    /// <summary>
    /// Kernel32 routine that scrambles a pointer with a per-process value. _initatexit_m and
    /// _initatexit_app_domain keep the heads of their exit lists only in this encoded form.
    /// </summary>
    [DllImport("KERNEL32.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.None, ExactSpelling = false, PreserveSig = true, SetLastError = false)]
    [SuppressUnmanagedCodeSecurity]
    [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
    [SecurityCritical]
    public unsafe static extern void* EncodePointer(void* Ptr);

    /// <summary>
    /// Byte-count allocator used by every AllocateNodes overload. Each overload treats a null
    /// result as an allocation failure.
    /// </summary>
    [DllImport("??2@YAPAXI@Z", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe void* @new(ulong p0);

    [DllImport("??1_Container_base0@std@@QEAA@XZ", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void DestroyContainerBase([In][Out][ComAliasName("std::_Container_base0 *")] std._Container_base0* p0);

    [DllImport("??0locale@std@@QEAA@_K@Z", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe std.locale.id* ConstructLocaleId([In][Out][ComAliasName("std::locale::id *")] std.locale.id* p0, ulong p1);

    /// <summary>
    /// Every AllocateNodes overload calls this when the byte size would overflow or the allocation
    /// returns null. The `return null` after each call is reached only if this call returns instead
    /// of throwing.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [DllImport("?_Xbad_alloc@std@@YAXXZ", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern void ThrowAllocationFailure();

    [DllImport("??1type_info@@UEAA@XZ", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void DestroyTypeInfo([ComAliasName("std::type_info *")] sbyte* p0);

    [DllImport("??1.0.@?$_Body_1@P6APAX0AEAV?$_Container_proxy@D@std@@K@Z@std@@AEAA_NXZ@std@@AEAA@XZ", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe void DestroyUnnamedBody([ComAliasName("<unnamed-type-$_Body_1>::~__se5_map")][In][Out] sbyte* p0);

    [DllImport("?name@type_info@@QEBAPEBDXZ", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe sbyte* GetTypeName(int p0);

    [MethodImpl(MethodImplOptions.Unmanaged)]
    [DllImport("?_Copy_str@sys_error@std@@$$FQEAAEBV?$basic_string@DU?$char_traits@D@std@@V?$allocator@D@2@@2@XZ", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe sbyte* CopySysErrorString([ComAliasName("std::sys_error *")] int p0);

    [DllImport("?__CxxUnregisterExceptionObject@@YAXPEAXH@Z", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe void __CxxUnregisterExceptionObject(void* p0, int p1);

    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [DllImport("__CxxQueryExceptionSize", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    internal static extern int __CxxQueryExceptionSize();

    [DllImport("?__CxxDetectRethrow@@YAHPEAX@Z", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int __CxxDetectRethrow(void* p0);

    [DllImport("?__CxxRegisterExceptionObject@@YAHPEAXPEAUEHExceptionRecord@@@Z", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe int __CxxRegisterExceptionObject(void* p0, void* p1);

    [MethodImpl(MethodImplOptions.Unmanaged)]
    [DllImport("?__CxxExceptionFilter@@YAHPEAXPEAU_EXCEPTION_POINTERS@@HP6A?AV__CxxExceptionFrameHandler3@@XZ@Z", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int __CxxExceptionFilter(void* p0, void* p1, int p2, void* p3);

    [DllImport("??0exception@std@@QEAA@AEBQEBD@Z", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe std.exception* ConstructException([In][Out][ComAliasName("std::exception *")] std.exception* p0, [In][ComAliasName("std::exception *")] std.exception* p1);

    [DllImport("_CxxThrowException", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void _CxxThrowException(void* p0, [In][ComAliasName("eh::_s__ThrowInfo *")] _s__ThrowInfo* p1);

    /// <summary>
    /// ReleaseMsclrDetails passes it the pointer kept in the first eight bytes of a marshal-state
    /// block.
    /// </summary>
    [DllImport("??_V@YAXPEAX@Z", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe void DeleteArray(void* p0);

    /// <summary>
    /// Release routine called by FreeNode and by the FreeHeldPointer overloads with the pointer to
    /// let go of.
    /// </summary>
    [DllImport("??3@YAXPEAX@Z", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void delete(void* p0);

    [DllImport("??1exception@std@@UEAA@XZ", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe void DestroyException([In][Out] std.exception* p0);

    /// <summary>
    /// C runtime memmove. It copies p2 bytes from p1 to p0, and the two ranges may overlap.
    /// </summary>
    [DllImport("memmove", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void* memmove(void* p0, void* p1, ulong p2);

    [DllImport("??4exception@std@@QEAAAEAV01@AEBV01@@Z", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe std.exception* ConstructException([In][Out][ComAliasName("std::exception *")] std.exception* p0, [In][ComAliasName("std::exception *__ptr64")] sbyte** p1);

    [MethodImpl(MethodImplOptions.Unmanaged)]
    [DllImport("??1_Container_base0@std@@QEAA@XZ", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void CopyContainerBase([In][Out][ComAliasName("std::_Container_base0 *")] std._Container_base0* p0, [In][ComAliasName("std::_Container_base0 *")] std._Container_base0* p1);

    [SuppressUnmanagedCodeSecurity]
    [DllImport("_purecall", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern int _purecall();

    /// <summary>
    /// Win32 conversion from UTF-16 text in p2 to the code page p0. When the output size p5 is 0,
    /// it returns the number of bytes needed instead of writing.
    /// </summary>
    [DllImport("WideCharToMultiByte", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int WideCharToMultiByte(uint p0, uint p1, [ComAliasName("unsigned short *")][In] char* p2, int p3, [In][Out] sbyte* p4, int p5, [In] sbyte* p6, [ComAliasName("int *")][Out] int* p7);

    [DllImport("?_Allocate@_Container_base0@std@@SAPEA_K_K@Z", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe void* AllocateRaw(ulong p0);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void* _getFiberPtrId();

    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    [DllImport("_amsg_exit", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    internal static extern void _amsg_exit(int p0);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern void __security_init_cookie();

    [DllImport("Sleep", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern void Sleep(uint p0);

    /// <summary>
    /// C runtime cleanup that runs the registered exit routines without ending the process.
    /// RunExitCallbackAndCleanup calls it only while processInitialized is set.
    /// </summary>
    [DllImport("_cexit", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern void _cexit();

    [DllImport("__FrameUnwindFilter", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int __FrameUnwindFilter(_EXCEPTION_POINTERS* p0);

    [DllImport("terminate", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern void terminate();

    internal unsafe static void delete(void* memory, void* place)
    {
    }

    /// <summary>
    /// Reinterprets the pointer as IIS7HttpError*, so the IIS 7 teardown runs on this object. The
    /// same cast-and-forward pattern is used by the other IIS75 and IIS8 Release methods below.
    /// </summary>
    internal unsafe static void ReleaseIis75HttpError(IIS75HttpError* e)
    {
        DestroyIis7HttpError((IIS7HttpError*)e);
    }

    /// <summary>
    /// Calls TidyString with true and 0. Every ReleaseString overload here passes the same
    /// arguments.
    /// </summary>
    internal unsafe static void ReleaseString(std.x* e)
    {
        TidyString(e, true, 0uL);
    }

    /// <summary>
    /// Compares only the first eight bytes of each struct. Two objects are equal exactly when they
    /// hold the same pointer-sized value.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool IsSameValue(std.r* e, std.r* _Right)
    {
        if (*(long*)e != *(long*)_Right)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// The slot must hold a handle made by AllocateGcHandle. After Free, the slot is zeroed, so a
    /// second call passes IntPtr.Zero to GCHandle.FromIntPtr, which throws
    /// InvalidOperationException.
    /// </summary>
    [DebuggerStepThrough]
    [SecurityCritical]
    internal unsafe static void FreeGcHandle(StringHandle* e)
    {
        GCHandle.FromIntPtr(new IntPtr(*(long*)e)).Free();
        *(long*)e = 0L;
    }

    /// <summary>
    /// Casts the handle's Target to string. It returns null while the target is still the null set
    /// by AllocateGcHandle, and throws InvalidCastException if a non-string was stored.
    /// </summary>
    [SecuritySafeCritical]
    internal unsafe static string GetHandleString(StringHandle* e)
    {
        return (string)GCHandle.FromIntPtr(new IntPtr(*(long*)e)).Target;
    }

    /// <summary>
    /// Treats the first eight bytes as a pointer the struct owns and frees it. The slot keeps the
    /// freed value, so the struct must not be released again.
    /// </summary>
    internal unsafe static void FreeHeldPointer(std.ao* e)
    {
        delete((void*)*(long*)e);
    }

    /// <summary>
    /// Same free-then-zero sequence as the StringHandle overload, for a handle whose target is a
    /// ServerManagerFactory.
    /// </summary>
    [DebuggerStepThrough]
    [SecurityCritical]
    internal unsafe static void FreeGcHandle(FactoryHandle* e)
    {
        GCHandle.FromIntPtr(new IntPtr(*(long*)e)).Free();
        *(long*)e = 0L;
    }

    /// <summary>
    /// Explicit cast: a null target comes back as null, and any other object type throws
    /// InvalidCastException.
    /// </summary>
    [SecuritySafeCritical]
    internal unsafe static ServerManagerFactory GetHandleServerManagerFactory(FactoryHandle* e)
    {
        return (ServerManagerFactory)GCHandle.FromIntPtr(new IntPtr(*(long*)e)).Target;
    }

    /// <summary>
    /// Copies the eight-byte value of e into result and returns result, so the call can be used as
    /// an expression.
    /// </summary>
    internal unsafe static std.r* CopyPointerValue(std.af* e, std.r* result)
    {
        *(long*)result = *(long*)e;
        return result;
    }

    /// <summary>
    /// The owner e is ignored. Only the node memory is freed, so unlinking the node is left to the
    /// caller.
    /// </summary>
    internal unsafe static void FreeNode(std.ay* e, std.ax* _Pnode)
    {
        delete(_Pnode);
    }

    /// <summary>
    /// Stores only the node pointer. The list argument is not recorded, so the iterator carries no
    /// link back to its container.
    /// </summary>
    internal unsafe static std.bb* ConstructIterator(std.bb* e, std.ax* _Pnode, std.ba* _Plist)
    {
        *(long*)e = (long)_Pnode;
        return e;
    }

    internal unsafe static void DestroyElement(std.at* e, char** _Ptr)
    {
    }

    internal unsafe static void DestroyElement(std.az* e, std.ax** _Ptr)
    {
    }

    /// <summary>
    /// A count of 0 returns null without allocating. Otherwise each node takes 32 bytes. The guard
    /// value is the largest count whose byte size still fits in a ulong: 32 × 576460752303423487 =
    /// 2^64 − 32. One more node would wrap the size to 0 bytes.
    /// </summary>
    internal unsafe static std.ax* AllocateNodes(ulong _Count, std.ax* unused)
    {
        void* memory = null;
        if (_Count != 0uL)
        {
            if (576460752303423487uL < _Count)
            {
                ThrowAllocationFailure();
                return null;
            }
            memory = @new(32uL * _Count);
            if (memory == null)
            {
                ThrowAllocationFailure();
                return null;
            }
        }
        return (std.ax*)memory;
    }

    internal unsafe static void ReleaseIis75HttpErrors(IIS75HttpErrors* e)
    {
        DestroyIis7HttpErrors((IIS7HttpErrors*)e);
    }

    /// <summary>
    /// Sets AllowAllowAbsolutePathsWhenDelegated on the section object that
    /// GetIis7HttpErrorsSection returns for the IIS 7 layout of e.
    /// </summary>
    internal unsafe static void SetIis75HttpErrorsAbsolutePaths(IIS75HttpErrors* e, [MarshalAs(UnmanagedType.U1)] bool value)
    {
        GetIis7HttpErrorsSection((IIS7HttpErrors*)e).AllowAbsolutePathsWhenDelegated = value;
    }

    internal unsafe static void ReleaseString(std.y* e)
    {
        TidyString(e, true, 0uL);
    }

    internal unsafe static void ReleaseBlock(std.NativeLongBlock24C* e)
    {
        DestroyBlock(e);
    }

    internal unsafe static void ReleaseIis75IpSecurity(IIS75IpSecurity* e)
    {
        DestroyIpSecurity((IISIpSecurity*)e);
    }

    internal unsafe static void ReleaseIis75IpSecurityRestrictions(IIS75IpSecurityRestrictions* e)
    {
        DestroyIpSecurityRestrictions((IISIpSecurityRestrictions*)e);
    }

    /// <summary>
    /// Hands the mask back exactly as given. On this IIS75 path, a prefix length such as "24" is
    /// therefore not turned into dotted form, as ConvertMaskToAddress does.
    /// </summary>
    internal unsafe static string ReturnMask(IIS75IpSecurityRestrictions* e, string ip, string mask)
    {
        return mask;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool IsSniBinding(IIS75ServerManager* e, Binding binding)
    {
        return false;
    }

    internal unsafe static void ReleaseIis75VirtualDir(IIS75VirtualDir* e)
    {
        DestroyVirtualDir((IISVirtualDir*)e);
    }

    /// <summary>
    /// Reads the first eight bytes as an address and calls Deallocate only when it is nonzero, so
    /// an empty holder is left alone. The slot is not cleared afterwards.
    /// </summary>
    internal unsafe static void ReleaseAllocation(std.NativeLongHolder7* e)
    {
        ulong @value = (ulong)(*(long*)e);
        if (@value != 0uL)
        {
            Deallocate((std.ev*)e, @value);
        }
    }

    internal unsafe static void ReleaseAllocation(std.NativeLongHolder6* e)
    {
        ulong @value = (ulong)(*(long*)e);
        if (@value != 0uL)
        {
            Deallocate((std.ew*)e, @value);
        }
    }

    internal unsafe static void ReleaseIis75VirtualDirs(IIS75VirtualDirs.Enum* e)
    {
        DestroyVirtualDirsEnum((IISVirtualDirs.Enum*)e);
    }

    [DebuggerStepThrough]
    [SecurityCritical]
    internal unsafe static void FreeGcHandle(StringEnumeratorHandle* e)
    {
        GCHandle.FromIntPtr(new IntPtr(*(long*)e)).Free();
        *(long*)e = 0L;
    }

    internal unsafe static void SetApplicationPoolIdleAction(IIS7ApplicationPool* e, IApplicationPool.ProcessModelIdleTimeoutAction action)
    {
    }

    internal unsafe static void ReleaseIis7ApplicationPools(IIS7ApplicationPools.Enum* e)
    {
        DestroyApplicationPoolsEnum((IISApplicationPools.Enum*)e);
    }

    /// <summary>
    /// Allocates a Normal GCHandle with a null target and writes its IntPtr form into the first
    /// eight bytes. A Set method fills the target later, and FreeGcHandle has to release the handle
    /// eventually.
    /// </summary>
    [SecuritySafeCritical]
    [DebuggerStepThrough]
    internal unsafe static StringHandle* AllocateGcHandle(StringHandle* e)
    {
        *(long*)e = (long)GCHandle.ToIntPtr(GCHandle.Alloc(null));
        return e;
    }

    /// <summary>
    /// Changes the target of the existing handle instead of allocating a new one. The local
    /// GCHandle is a copy of the struct, but setting Target writes to the shared handle entry, so
    /// later GetHandleString calls see the new string.
    /// </summary>
    [SecurityCritical]
    [DebuggerStepThrough]
    internal unsafe static StringHandle* SetHandleString(StringHandle* e, string s)
    {
        GCHandle handle = GCHandle.FromIntPtr(new IntPtr(*(long*)e));
        handle.Target = s;
        return e;
    }

    [SecuritySafeCritical]
    [DebuggerStepThrough]
    internal unsafe static StringEnumeratorHandle* AllocateGcHandle(StringEnumeratorHandle* e)
    {
        *(long*)e = (long)GCHandle.ToIntPtr(GCHandle.Alloc(null));
        return e;
    }

    [DebuggerStepThrough]
    [SecurityCritical]
    internal unsafe static StringEnumeratorHandle* SetStringEnumeratorHandle(StringEnumeratorHandle* e, IEnumerator<string> s)
    {
        GCHandle handle = GCHandle.FromIntPtr(new IntPtr(*(long*)e));
        handle.Target = s;
        return e;
    }

    /// <summary>
    /// Returns the enumerator stored by SetStringEnumeratorHandle. A null target comes back as
    /// null.
    /// </summary>
    [SecuritySafeCritical]
    internal unsafe static IEnumerator<string> GetHandleEnumerator(StringEnumeratorHandle* e)
    {
        return (IEnumerator<string>)GCHandle.FromIntPtr(new IntPtr(*(long*)e)).Target;
    }

    internal unsafe static void ReleaseBlock(std.NativeLongBlock24D* e)
    {
        DestroyBlock(e);
    }

    /// <summary>
    /// Hands ownership out: it returns the stored pointer and zeroes the slot, so the holder no
    /// longer refers to it. A second call returns null.
    /// </summary>
    internal unsafe static IFastCgiApplication* TakeFastCgiApplication(std.fz* e)
    {
        long result = *(long*)e;
        *(long*)e = 0L;
        return (IFastCgiApplication*)result;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool IsIis7HttpErrorsEnabled(IIS7HttpErrors* e)
    {
        return false;
    }

    internal unsafe static void SetIis7HttpErrorsEnabled(IIS7HttpErrors* e, [MarshalAs(UnmanagedType.U1)] bool value)
    {
    }

    /// <summary>
    /// The identity check keeps TidyString from releasing the buffer of s before
    /// AssignStdStringCopy reads it, which would happen when both pointers name the same string.
    /// Self-assignment returns e untouched.
    /// </summary>
    internal unsafe static std.y* AssignStdString(std.y* e, std.y* s)
    {
        if (e != s)
        {
            TidyString(e, true, 0uL);
            AssignStdStringCopy(e, s);
        }
        return e;
    }

    internal unsafe static void FreeHeldPointer(std.TaskQueue* e)
    {
        delete((void*)*(long*)e);
    }

    internal unsafe static std.ReadCounter* ConstructIterator(std.ReadCounter* e, std.LocaleContext* _Pnode, std.ErrorState* _Plist)
    {
        *(long*)e = (long)_Pnode;
        return e;
    }

    internal unsafe static void FreeHeldPointer(std.StringPool* e)
    {
        delete((void*)*(long*)e);
    }

    internal unsafe static std.RefCounter* ConstructIterator(std.RefCounter* e, std.WriteBarrier* _Pnode, std.CompareKey* _Plist)
    {
        *(long*)e = (long)_Pnode;
        return e;
    }

    /// <summary>
    /// Copies the shared process-model, CPU, pipeline and recycling settings through
    /// CopyApplicationPoolProcessModel. It then adds ProcessModel.IdleTimeoutAction, which the
    /// shared copy leaves out.
    /// </summary>
    internal unsafe static void CopyApplicationPoolSettings(IIS85ApplicationPools* e, ApplicationPool src, ApplicationPool dst)
    {
        CopyApplicationPoolProcessModel((IISApplicationPools*)e, src, dst);
        dst.ProcessModel.IdleTimeoutAction = src.ProcessModel.IdleTimeoutAction;
    }

    internal unsafe static void ReleaseIis85ApplicationPools(IIS85ApplicationPools.Enum* e)
    {
        DestroyApplicationPoolsEnum((IISApplicationPools.Enum*)e);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool IsSniBinding(IIS85ServerManager* e, Binding binding)
    {
        // Tests only the Sni bit of SslFlags, so a binding that combines Sni with another flag,
        // such as CentralCertStore, still counts as SNI.
        return (binding.SslFlags & SslFlags.Sni) != 0;
    }

    internal unsafe static void ReleaseIis8VirtualDirs(IIS8VirtualDirs.Enum* e)
    {
        DestroyVirtualDirsEnum((IISVirtualDirs.Enum*)e);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool IsClientMappingsAuth(IISClientMappingsAuth* e)
    {
        return false;
    }

    internal unsafe static void SetClientMappingsAuth(IISClientMappingsAuth* e, [MarshalAs(UnmanagedType.U1)] bool enable)
    {
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool IsClientMappingsAuthEnabled(IISClientMappingsAuth* e)
    {
        return false;
    }

    internal unsafe static void SetClientMappingsAuthEnabled(IISClientMappingsAuth* e, [MarshalAs(UnmanagedType.U1)] bool enable)
    {
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool IsClientMappingsAuthAnonymous(IISClientMappingsAuth* e)
    {
        return false;
    }

    internal unsafe static void SetClientMappingsAuthAnonymous(IISClientMappingsAuth* e, [MarshalAs(UnmanagedType.U1)] bool enable)
    {
    }

    internal unsafe static void ResetClientMappingsAuth(IISClientMappingsAuth* e)
    {
    }

    internal unsafe static void SetClientMappingsCredentials(IISClientMappingsAuth* e, std.y* base64CertData, std.y* userName, std.y* password, [MarshalAs(UnmanagedType.U1)] bool enabled)
    {
    }

    internal unsafe static void SetDenyByConcurrentRequestsEnabled(IISDynamicIpSecurityDenyByConcurrentRequests* e, [MarshalAs(UnmanagedType.U1)] bool enabled)
    {
    }

    internal unsafe static void SetDenyByConcurrentRequestsLimit(IISDynamicIpSecurityDenyByConcurrentRequests* e, long requests)
    {
    }

    internal unsafe static void SetDenyByRequestRateEnabled(IISDynamicIpSecurityDenyByRequestRate* e, [MarshalAs(UnmanagedType.U1)] bool enabled)
    {
    }

    internal unsafe static void SetDenyByRequestRateLimit(IISDynamicIpSecurityDenyByRequestRate* e, long requests)
    {
    }

    internal unsafe static void SetDenyByRequestRateInterval(IISDynamicIpSecurityDenyByRequestRate* e, long milliseconds)
    {
    }

    internal unsafe static void ResetDynamicIpSecurity(IISDynamicIpSecurity* e)
    {
    }

    internal unsafe static HandlerCollection GetHandlerCollectionFromIis7(IIS7Handlers* e)
    {
        // Returns the live Handlers collection of the section from GetIis7HandlersSection. Changes
        // made to it change that section.
        return GetIis7HandlersSection(e).Handlers;
    }

    internal unsafe static void ReplaceHandlerAtTop(IIS7Handlers* e, HandlerElement handler, HandlerCollection handlers)
    {
        // At most one existing entry with the same name is removed.
        foreach (HandlerElement item in handlers)
        {
            // `==` compares ordinally and is case-sensitive, so "PHP-php" and "php-PHP" count as
            // different handlers.
            if (item.Name == handler.Name)
            {
                handlers.Remove(item);
                // Breaking right after Remove avoids continuing a foreach over a collection that
                // has just changed under it.
                break;
            }
        }
        // Index 0 puts the handler first. IIS checks handler mappings in order and uses the first
        // match, so this mapping wins over later entries for the same path.
        handlers.AddAt(0, handler);
    }

    /// <summary>
    /// Builds detached elements with handlers.CreateElement. None are added to the collection, so
    /// the caller decides where they go. ScriptProcessor is set only when non-empty, and otherwise
    /// keeps its schema default.
    /// </summary>
    internal unsafe static List<HandlerElement> CreateHandlersFromInfo(IIS7Handlers* e, HandlerCollection handlers, List<HandlerInfo> handlerInfoList)
    {
        List<HandlerElement> list = new List<HandlerElement>();
        foreach (HandlerInfo handlerInfo in handlerInfoList)
        {
            HandlerElement handlerElement = handlers.CreateElement();
            handlerElement.Name = handlerInfo.Name;
            handlerElement.Path = handlerInfo.Path;
            handlerElement.Modules = handlerInfo.Modules;
            handlerElement.Verb = handlerInfo.Verb;
            if (!string.IsNullOrEmpty(handlerInfo.ScriptProcessor))
            {
                handlerElement.ScriptProcessor = handlerInfo.ScriptProcessor;
            }
            handlerElement.ResourceType = handlerInfo.ResourceType;
            list.Add(handlerElement);
        }
        return list;
    }

    /// <summary>
    /// Fixed list of 52 names: 20 integrated-pipeline names, then 32 ISAPI names in 32-bit and
    /// 64-bit pairs.
    /// </summary>
    internal unsafe static List<string> GetAspNet40HandlerNames(IIS7Handlers* e)
    {
        List<string> list = new List<string>();
        list.Add("TraceHandler-Integrated-4.0");
        list.Add("WebAdminHandler-Integrated-4.0");
        list.Add("AssemblyResourceLoader-Integrated-4.0");
        list.Add("PageHandlerFactory-Integrated-4.0");
        list.Add("SimpleHandlerFactory-Integrated-4.0");
        list.Add("WebServiceHandlerFactory-Integrated-4.0");
        list.Add("HttpRemotingHandlerFactory-rem-Integrated-4.0");
        list.Add("HttpRemotingHandlerFactory-soap-Integrated-4.0");
        list.Add("aspq-Integrated-4.0");
        list.Add("cshtm-Integrated-4.0");
        list.Add("cshtml-Integrated-4.0");
        list.Add("vbhtm-Integrated-4.0");
        list.Add("vbhtml-Integrated-4.0");
        list.Add("svc-Integrated-4.0");
        list.Add("rules-Integrated-4.0");
        list.Add("xoml-Integrated-4.0");
        list.Add("xamlx-Integrated-4.0");
        list.Add("ScriptHandlerFactoryAppServices-Integrated-4.0");
        list.Add("ScriptResourceIntegrated-4.0");
        list.Add("ExtensionlessUrlHandler-Integrated-4.0");
        list.Add("aspq-ISAPI-4.0_32bit");
        list.Add("aspq-ISAPI-4.0_64bit");
        list.Add("AXD-ISAPI-4.0_32bit");
        list.Add("AXD-ISAPI-4.0_64bit");
        list.Add("cshtm-ISAPI-4.0_32bit");
        list.Add("cshtm-ISAPI-4.0_64bit");
        list.Add("cshtml-ISAPI-4.0_32bit");
        list.Add("cshtml-ISAPI-4.0_64bit");
        list.Add("ExtensionlessUrlHandler-ISAPI-4.0_32bit");
        list.Add("ExtensionlessUrlHandler-ISAPI-4.0_64bit");
        list.Add("HttpRemotingHandlerFactory-rem-ISAPI-4.0_32bit");
        list.Add("HttpRemotingHandlerFactory-rem-ISAPI-4.0_64bit");
        list.Add("HttpRemotingHandlerFactory-soap-ISAPI-4.0_32bit");
        list.Add("HttpRemotingHandlerFactory-soap-ISAPI-4.0_64bit");
        list.Add("PageHandlerFactory-ISAPI-4.0_32bit");
        list.Add("PageHandlerFactory-ISAPI-4.0_64bit");
        list.Add("rules-ISAPI-4.0_32bit");
        list.Add("rules-ISAPI-4.0_64bit");
        list.Add("SimpleHandlerFactory-ISAPI-4.0_32bit");
        list.Add("SimpleHandlerFactory-ISAPI-4.0_64bit");
        list.Add("svc-ISAPI-4.0_32bit");
        list.Add("svc-ISAPI-4.0_64bit");
        list.Add("vbhtm-ISAPI-4.0_32bit");
        list.Add("vbhtm-ISAPI-4.0_64bit");
        list.Add("vbhtml-ISAPI-4.0_32bit");
        list.Add("vbhtml-ISAPI-4.0_64bit");
        list.Add("WebServiceHandlerFactory-ISAPI-4.0_32bit");
        list.Add("WebServiceHandlerFactory-ISAPI-4.0_64bit");
        list.Add("xamlx-ISAPI-4.0_32bit");
        list.Add("xamlx-ISAPI-4.0_64bit");
        list.Add("xoml-ISAPI-4.0_32bit");
        list.Add("xoml-ISAPI-4.0_64bit");
        return list;
    }

    /// <summary>
    /// Fixed list of 29 names: 11 integrated-pipeline names, then 18 ISAPI names. Lookups match
    /// names exactly, so the two entries with "-64" in the middle, rules-64-ISAPI-2.0 and
    /// xoml-64-ISAPI-2.0, must keep that order of parts.
    /// </summary>
    internal unsafe static List<string> GetAspNet20HandlerNames(IIS7Handlers* e)
    {
        List<string> list = new List<string>();
        list.Add("rules-Integrated");
        list.Add("xoml-Integrated");
        list.Add("svc-Integrated");
        list.Add("TraceHandler-Integrated");
        list.Add("WebAdminHandler-Integrated");
        list.Add("AssemblyResourceLoader-Integrated");
        list.Add("PageHandlerFactory-Integrated");
        list.Add("SimpleHandlerFactory-Integrated");
        list.Add("WebServiceHandlerFactory-Integrated");
        list.Add("HttpRemotingHandlerFactory-rem-Integrated");
        list.Add("HttpRemotingHandlerFactory-soap-Integrated");
        list.Add("AXD-ISAPI-2.0");
        list.Add("AXD-ISAPI-2.0-64");
        list.Add("HttpRemotingHandlerFactory-rem-ISAPI-2.0");
        list.Add("HttpRemotingHandlerFactory-rem-ISAPI-2.0-64");
        list.Add("HttpRemotingHandlerFactory-soap-ISAPI-2.0");
        list.Add("HttpRemotingHandlerFactory-soap-ISAPI-2.0-64");
        list.Add("PageHandlerFactory-ISAPI-2.0");
        list.Add("PageHandlerFactory-ISAPI-2.0-64");
        list.Add("SimpleHandlerFactory-ISAPI-2.0");
        list.Add("SimpleHandlerFactory-ISAPI-2.0-64");
        list.Add("WebServiceHandlerFactory-ISAPI-2.0");
        list.Add("WebServiceHandlerFactory-ISAPI-2.0-64");
        list.Add("rules-ISAPI-2.0");
        list.Add("rules-64-ISAPI-2.0");
        list.Add("svc-ISAPI-2.0");
        list.Add("svc-ISAPI-2.0-64");
        list.Add("xoml-ISAPI-2.0");
        list.Add("xoml-64-ISAPI-2.0");
        return list;
    }

    internal unsafe static List<string> GetAspNet11HandlerNames(IIS7Handlers* e)
    {
        List<string> list = new List<string>();
        list.Add("ASPNET-ISAPI-1.1-HttpRemotingHandlerFactory-soap");
        list.Add("ASPNET-ISAPI-1.1-HttpRemotingHandlerFactory-rem");
        list.Add("ASPNET-ISAPI-1.1-WebServiceHandlerFactory");
        list.Add("ASPNET-ISAPI-1.1-SimpleHandlerFactory");
        list.Add("ASPNET-ISAPI-1.1-PageHandlerFactory");
        list.Add("ASPNET-ISAPI-1.1-AXD");
        return list;
    }

    /// <summary>
    /// The order is the ASP.NET 4.0 names, then the 2.0 names, then the 1.1 names.
    /// Duplicates across the lists are kept.
    /// </summary>
    internal unsafe static List<string> GetAllHandlerNames(IIS7Handlers* e)
    {
        // The combined list has 52 + 29 + 6 = 87 entries.
        List<string> list = new List<string>();
        list.AddRange(GetAspNet40HandlerNames(e));
        list.AddRange(GetAspNet20HandlerNames(e));
        list.AddRange(GetAspNet11HandlerNames(e));
        return list;
    }

    /// <summary>
    /// Keeps the handlers whose Name is in GetColdFusionHandlerNames, in collection order.
    /// List.Contains compares case-sensitively. The result holds the live collection entries, not
    /// copies, so changing them changes the configuration.
    /// </summary>
    internal unsafe static List<HandlerElement> FilterHandlersByName(IIS7Handlers* e, HandlerCollection handlers)
    {
        List<HandlerElement> list = new List<HandlerElement>();
        List<string> coldFusionNames = GetColdFusionHandlerNames(e);
        foreach (HandlerElement handler in handlers)
        {
            if (coldFusionNames.Contains(handler.Name))
            {
                list.Add(handler);
            }
        }
        return list;
    }

    /// <summary>
    /// Unlike FilterHandlersByName, this returns new detached elements. copyElementAttributes
    /// copies only explicitly set attributes, so any value that was only a default stays at the new
    /// element's own default.
    /// </summary>
    internal unsafe static List<HandlerElement> CopyHandlerList(IIS7Handlers* e, HandlerCollection handlers, List<HandlerElement> handlerList)
    {
        List<HandlerElement> list = new List<HandlerElement>();
        foreach (HandlerElement handler in handlerList)
        {
            HandlerElement handlerElement = handlers.CreateElement();
            copyElementAttributes(handler, handlerElement);
            list.Add(handlerElement);
        }
        return list;
    }

    internal unsafe static List<string> GetAspClassicHandlerNames(IIS7Handlers* e)
    {
        List<string> list = new List<string>();
        list.Add("ASPClassic");
        list.Add("SecurityCertificate");
        return list;
    }

    internal unsafe static List<string> GetSsincHandlerNames(IIS7Handlers* e)
    {
        List<string> list = new List<string>();
        list.Add("SSINC-stm");
        list.Add("SSINC-shtm");
        list.Add("SSINC-shtml");
        return list;
    }

    /// <summary>
    /// Maps each new handler name to the path pattern it should serve. CreateSsincHandlers uses the
    /// keys as Name and the values as Path.
    /// </summary>
    internal unsafe static Dictionary<string, string> GetSsincExtensionMap(IIS7Handlers* e)
    {
        Dictionary<string, string> dictionary = new Dictionary<string, string>();
        dictionary.Add("SSINC-htm", "*.htm");
        dictionary.Add("SSINC-html", "*.html");
        return dictionary;
    }

    internal unsafe static List<string> GetSsincExtensionHandlerNames(IIS7Handlers* e)
    {
        List<string> list = new List<string>();
        foreach (string key in GetSsincExtensionMap(e).Keys)
        {
            list.Add(key);
        }
        return list;
    }

    internal unsafe static List<string> GetStaticHandlerNames(IIS7Handlers* e)
    {
        List<string> list = new List<string>();
        list.Add("ISAPI-dll");
        list.Add("CGI-exe");
        list.Add("TRACEVerbHandler");
        list.Add("StaticFile");
        return list;
    }

    internal unsafe static List<string> GetColdFusionHandlerNames(IIS7Handlers* e)
    {
        List<string> list = new List<string>();
        list.Add("hbmxmlHandler");
        list.Add("cfswfHandler");
        list.Add("cfrHandler");
        list.Add("cfcHandler");
        list.Add("cfmlHandler");
        list.Add("cfmHandler");
        return list;
    }

    /// <summary>
    /// The first handler found by FindHandlersByNames serves as a template. Its explicit attributes
    /// are copied into one new element per map entry, and then Name and Path are overwritten. For
    /// example, SSINC-htm ends up serving *.htm with the template's module and other settings. If
    /// none of the names exist, an empty list is returned.
    /// </summary>
    internal unsafe static List<HandlerElement> CreateSsincHandlers(IIS7Handlers* e, HandlerCollection handlers)
    {
        List<HandlerElement> list = new List<HandlerElement>();
        List<HandlerElement> ssincHandlers = FindHandlersByNames(e, GetSsincHandlerNames(e));
        if (ssincHandlers.Count != 0)
        {
            HandlerElement copyFromHandler = ssincHandlers[0];
            {
                foreach (KeyValuePair<string, string> item in GetSsincExtensionMap(e))
                {
                    HandlerElement handlerElement = handlers.CreateElement();
                    copyElementAttributes(copyFromHandler, handlerElement);
                    handlerElement.Name = item.Key;
                    handlerElement.Path = item.Value;
                    list.Add(handlerElement);
                }
                return list;
            }
        }
        return list;
    }

    /// <summary>
    /// A null or empty installDir yields an empty list. Otherwise all three extensions share one
    /// executable path; for example, installDir C:\PHP with version "5" gives C:\PHP\php-cgi.exe.
    /// </summary>
    internal unsafe static List<HandlerInfo> GetPhpCgiHandlerInfos(IIS7Handlers* e, string installDir, string version)
    {
        List<HandlerInfo> list = new List<HandlerInfo>();
        if (!string.IsNullOrEmpty(installDir))
        {
            // The version check is an exact string comparison, so "4.4" or " 4" still selects
            // php-cgi.exe. Only "4" selects php.exe.
            string scriptProcessor = installDir + (version != "4" ? "\\php-cgi.exe" : "\\php.exe");
            list.Add(new HandlerInfo("PHP-php", "*.php", "CgiModule", "*", scriptProcessor, "Either"));
            list.Add(new HandlerInfo("PHP-php3", "*.php3", "CgiModule", "*", scriptProcessor, "Either"));
            list.Add(new HandlerInfo("PHP-phtml", "*.phtml", "CgiModule", "*", scriptProcessor, "Either"));
        }
        return list;
    }

    /// <summary>
    /// Builds one element for any extension: ext "php5" gives Name PHP-php5 and Path *.php5. It
    /// returns null when installDir is empty, so callers must check the result before adding it.
    /// </summary>
    internal unsafe static HandlerElement CreatePhpCgiHandler(IIS7Handlers* e, string ext, HandlerCollection handlers, string installDir, string version)
    {
        if (string.IsNullOrEmpty(installDir))
        {
            return null;
        }
        string scriptProcessor = installDir + (version != "4" ? "\\php-cgi.exe" : "\\php.exe");
        HandlerElement handler = handlers.CreateElement();
        handler.Name = "PHP-" + ext;
        handler.Path = "*." + ext;
        handler.Modules = "CgiModule";
        handler.Verb = "*";
        if (!string.IsNullOrEmpty(scriptProcessor))
        {
            handler.ScriptProcessor = scriptProcessor;
        }
        handler.ResourceType = "Either";
        return handler;
    }

    /// <summary>
    /// For version "4", the DLL sits in a sapi subfolder. Every other version uses php5isapi.dll
    /// directly in installDir.
    /// </summary>
    internal unsafe static List<HandlerInfo> GetPhpIsapiHandlerInfos(IIS7Handlers* e, string installDir, string version)
    {
        List<HandlerInfo> list = new List<HandlerInfo>();
        if (!string.IsNullOrEmpty(installDir))
        {
            string scriptProcessor = installDir + (version != "4" ? "\\php5isapi.dll" : "\\sapi\\php4isapi.dll");
            list.Add(new HandlerInfo("PHP-php", "*.php", "IsapiModule", "*", scriptProcessor, "Either"));
            list.Add(new HandlerInfo("PHP-php3", "*.php3", "IsapiModule", "*", scriptProcessor, "Either"));
            list.Add(new HandlerInfo("PHP-phtml", "*.phtml", "IsapiModule", "*", scriptProcessor, "Either"));
        }
        return list;
    }

    internal unsafe static HandlerElement CreatePhpIsapiHandler(IIS7Handlers* e, string ext, HandlerCollection handlers, string installDir, string version)
    {
        if (string.IsNullOrEmpty(installDir))
        {
            return null;
        }
        string scriptProcessor = installDir + (version != "4" ? "\\php5isapi.dll" : "\\sapi\\php4isapi.dll");
        HandlerElement handler = handlers.CreateElement();
        handler.Name = "PHP-" + ext;
        handler.Path = "*." + ext;
        handler.Modules = "IsapiModule";
        handler.Verb = "*";
        if (!string.IsNullOrEmpty(scriptProcessor))
        {
            handler.ScriptProcessor = scriptProcessor;
        }
        handler.ResourceType = "Either";
        return handler;
    }

    /// <summary>
    /// Like the CGI list, but verbs are limited to GET,HEAD,POST. The executable and its arguments
    /// are joined with "|", which is how an IIS FastCGI scriptProcessor carries command-line
    /// arguments.
    /// </summary>
    internal unsafe static List<HandlerInfo> GetPhpFastCgiHandlerInfos(IIS7Handlers* e, string installDir, string version, string arguments)
    {
        List<HandlerInfo> list = new List<HandlerInfo>();
        if (!string.IsNullOrEmpty(installDir))
        {
            // Empty or null arguments add nothing. For example, arguments "-c x.ini" with version
            // "5" give installDir\php-cgi.exe|-c x.ini.
            string argumentsSuffix = ((!string.IsNullOrEmpty(arguments)) ? ("|" + arguments) : "");
            string exeName = (version != "4" ? "php-cgi.exe" : "php.exe");
            string scriptProcessor = string.Format("{0}\\{1}{2}", installDir, exeName, argumentsSuffix);
            list.Add(new HandlerInfo("PHP-php", "*.php", "FastCgiModule", "GET,HEAD,POST", scriptProcessor, "Either"));
            list.Add(new HandlerInfo("PHP-php3", "*.php3", "FastCgiModule", "GET,HEAD,POST", scriptProcessor, "Either"));
            list.Add(new HandlerInfo("PHP-phtml", "*.phtml", "FastCgiModule", "GET,HEAD,POST", scriptProcessor, "Either"));
        }
        return list;
    }

    internal unsafe static HandlerElement CreatePhpFastCgiHandler(IIS7Handlers* e, string ext, HandlerCollection handlers, string installDir, string version, string arguments)
    {
        if (string.IsNullOrEmpty(installDir))
        {
            return null;
        }
        string argumentsSuffix = ((!string.IsNullOrEmpty(arguments)) ? ("|" + arguments) : "");
        string exeName = (version != "4" ? "php-cgi.exe" : "php.exe");
        // This must build the same string as GetPhpFastCgiHandlerInfos, so that a single mapping
        // and the bulk list point at the same FastCGI process entry.
        string scriptProcessor = $"{installDir}\\{exeName}{argumentsSuffix}";
        HandlerElement handler = handlers.CreateElement();
        handler.Name = "PHP-" + ext;
        handler.Path = "*." + ext;
        handler.Modules = "FastCgiModule";
        handler.Verb = "GET,HEAD,POST";
        if (!string.IsNullOrEmpty(scriptProcessor))
        {
            handler.ScriptProcessor = scriptProcessor;
        }
        handler.ResourceType = "Either";
        return handler;
    }

    internal unsafe static List<HandlerInfo> GetPerlCgiHandlerInfos(IIS7Handlers* e, string installDir)
    {
        List<HandlerInfo> list = new List<HandlerInfo>();
        if (!string.IsNullOrEmpty(installDir))
        {
            // The two %s placeholders stay in the string for IIS to fill in at request time. The
            // first one is quoted, so a script path with spaces stays one argument.
            list.Add(new HandlerInfo("Perl-pl", "*.pl", "CgiModule", "GET,HEAD,POST", installDir + "\\bin\\perl.exe \"%s\" %s", "Either"));
        }
        return list;
    }

    internal unsafe static HandlerElement CreatePerlCgiHandler(IIS7Handlers* e, string ext, HandlerCollection handlers, string installDir)
    {
        if (string.IsNullOrEmpty(installDir))
        {
            return null;
        }
        string scriptProcessor = installDir + "\\bin\\perl.exe \"%s\" %s";
        HandlerElement handler = handlers.CreateElement();
        handler.Name = "Perl-" + ext;
        handler.Path = "*." + ext;
        handler.Modules = "CgiModule";
        handler.Verb = "GET,HEAD,POST";
        if (!string.IsNullOrEmpty(scriptProcessor))
        {
            handler.ScriptProcessor = scriptProcessor;
        }
        handler.ResourceType = "Either";
        return handler;
    }

    /// <summary>
    /// Maps only *.plx to the ISAPI DLL. *.pl is left to the CGI mapping from
    /// GetPerlCgiHandlerInfos.
    /// </summary>
    internal unsafe static List<HandlerInfo> GetPerlIsapiHandlerInfos(IIS7Handlers* e, string installDir)
    {
        List<HandlerInfo> list = new List<HandlerInfo>();
        if (!string.IsNullOrEmpty(installDir))
        {
            list.Add(new HandlerInfo("Perl-plx", "*.plx", "IsapiModule", "GET,HEAD,POST", installDir + "\\bin\\perlis.dll", "Either"));
        }
        return list;
    }

    /// <summary>
    /// Maps *.cgi, not *.pl, using the same perl.exe command line as the *.pl mapping.
    /// </summary>
    internal unsafe static List<HandlerInfo> GetPerlCgiPlHandlerInfos(IIS7Handlers* e, string installDir)
    {
        List<HandlerInfo> list = new List<HandlerInfo>();
        if (!string.IsNullOrEmpty(installDir))
        {
            list.Add(new HandlerInfo("Perl-cgi", "*.cgi", "CgiModule", "GET,HEAD,POST", installDir + "\\bin\\perl.exe \"%s\" %s", "Either"));
        }
        return list;
    }

    internal unsafe static List<HandlerInfo> GetPythonCgiHandlerInfos(IIS7Handlers* e, string installDir)
    {
        List<HandlerInfo> list = new List<HandlerInfo>();
        if (!string.IsNullOrEmpty(installDir))
        {
            // -u makes python.exe run with unbuffered output, so CGI output reaches IIS as it is
            // written.
            list.Add(new HandlerInfo("Python-py", "*.py", "CgiModule", "*", installDir + "\\python.exe -u \"%s\" %s", "Either"));
        }
        return list;
    }

    internal unsafe static HandlerElement CreatePythonCgiHandler(IIS7Handlers* e, string ext, HandlerCollection handlers, string installDir)
    {
        if (string.IsNullOrEmpty(installDir))
        {
            return null;
        }
        string scriptProcessor = installDir + "\\python.exe -u \"%s\" %s";
        HandlerElement handler = handlers.CreateElement();
        handler.Name = "Python-" + ext;
        handler.Path = "*." + ext;
        handler.Modules = "CgiModule";
        handler.Verb = "*";
        if (!string.IsNullOrEmpty(scriptProcessor))
        {
            handler.ScriptProcessor = scriptProcessor;
        }
        handler.ResourceType = "Either";
        return handler;
    }

    internal unsafe static List<HandlerInfo> GetMivaHandlerInfos(IIS7Handlers* e, string installDir)
    {
        List<HandlerInfo> list = new List<HandlerInfo>();
        if (!string.IsNullOrEmpty(installDir))
        {
            list.Add(new HandlerInfo("Miva-mvc", "*.mvc", "IsapiModule", "*", installDir + "\\mivavmiis.dll", "Either"));
        }
        return list;
    }

    /// <summary>
    /// Needs both directories; if either is empty, the list is empty. Eight extension mappings use
    /// the DLL in installDir with ResourceType Unspecified, and a ninth wildcard mapping uses the
    /// DLL in wildcardDir.
    /// </summary>
    internal unsafe static List<HandlerInfo> GetColdFusion8HandlerInfos(IIS7Handlers* e, string installDir, string wildcardDir)
    {
        List<HandlerInfo> list = new List<HandlerInfo>();
        if (!string.IsNullOrEmpty(installDir) && !string.IsNullOrEmpty(wildcardDir))
        {
            string scriptProcessor = installDir + "\\jrun_iis6.dll";
            list.Add(new HandlerInfo("ColdFusion8-cfm", "*.cfm", "IsapiModule", "*", scriptProcessor, "Unspecified"));
            list.Add(new HandlerInfo("ColdFusion8-cfml", "*.cfml", "IsapiModule", "*", scriptProcessor, "Unspecified"));
            list.Add(new HandlerInfo("ColdFusion8-jsp", "*.jsp", "IsapiModule", "*", scriptProcessor, "Unspecified"));
            list.Add(new HandlerInfo("ColdFusion8-jws", "*.jws", "IsapiModule", "*", scriptProcessor, "Unspecified"));
            list.Add(new HandlerInfo("ColdFusion8-cfc", "*.cfc", "IsapiModule", "*", scriptProcessor, "Unspecified"));
            list.Add(new HandlerInfo("ColdFusion8-cfr", "*.cfr", "IsapiModule", "*", scriptProcessor, "Unspecified"));
            list.Add(new HandlerInfo("ColdFusion8-cfswf", "*.cfswf", "IsapiModule", "*", scriptProcessor, "Unspecified"));
            list.Add(new HandlerInfo("ColdFusion8-mxml", "*.mxml", "IsapiModule", "*", scriptProcessor, "Unspecified"));
            // The same "*" serves as Path and as Verb, so the wildcard mapping matches every URL
            // and every HTTP method.
            string path = "*";
            list.Add(new HandlerInfo("ColdFusion8-wildcard", path, "IsapiModule", path, wildcardDir + "\\jrun_iis6_wildcard.dll", "Unspecified"));
        }
        return list;
    }

    /// <summary>
    /// Differs from the version 8 list: the extension mappings use ResourceType Either, hbmxml
    /// replaces mxml, and cfr follows cfswf. The wildcard entry keeps Unspecified.
    /// </summary>
    internal unsafe static List<HandlerInfo> GetColdFusion9HandlerInfos(IIS7Handlers* e, string installDir, string wildcardDir)
    {
        List<HandlerInfo> list = new List<HandlerInfo>();
        if (!string.IsNullOrEmpty(installDir) && !string.IsNullOrEmpty(wildcardDir))
        {
            string scriptProcessor = installDir + "\\jrun_iis6.dll";
            list.Add(new HandlerInfo("ColdFusion9-cfm", "*.cfm", "IsapiModule", "*", scriptProcessor, "Either"));
            list.Add(new HandlerInfo("ColdFusion9-cfml", "*.cfml", "IsapiModule", "*", scriptProcessor, "Either"));
            list.Add(new HandlerInfo("ColdFusion9-jsp", "*.jsp", "IsapiModule", "*", scriptProcessor, "Either"));
            list.Add(new HandlerInfo("ColdFusion9-jws", "*.jws", "IsapiModule", "*", scriptProcessor, "Either"));
            list.Add(new HandlerInfo("ColdFusion9-cfc", "*.cfc", "IsapiModule", "*", scriptProcessor, "Either"));
            list.Add(new HandlerInfo("ColdFusion9-hbmxml", "*.hbmxml", "IsapiModule", "*", scriptProcessor, "Either"));
            list.Add(new HandlerInfo("ColdFusion9-cfswf", "*.cfswf", "IsapiModule", "*", scriptProcessor, "Either"));
            list.Add(new HandlerInfo("ColdFusion9-cfr", "*.cfr", "IsapiModule", "*", scriptProcessor, "Either"));
            string path = "*";
            list.Add(new HandlerInfo("ColdFusion9-wildcard", path, "IsapiModule", path, wildcardDir + "\\jrun_iis6_wildcard.dll", "Unspecified"));
        }
        return list;
    }

    internal unsafe static List<HandlerInfo> GetZalnotorFastCgiHandlerInfos(IIS7Handlers* e, string installDir)
    {
        List<HandlerInfo> list = new List<HandlerInfo>();
        if (!string.IsNullOrEmpty(installDir))
        {
            // The -d switch sets PHP's auto_prepend_file, so auth.php runs before every script.
            // *.html is routed through PHP as well.
            string scriptProcessor = installDir + "\\php-cgi.exe|-dauto_prepend_file=auth.php";
            list.Add(new HandlerInfo("ZalnotorEngine-FastCGI-php", "*.php", "FastCgiModule", "*", scriptProcessor, "Either"));
            list.Add(new HandlerInfo("ZalnotorEngine-FastCGI-php3", "*.php3", "FastCgiModule", "*", scriptProcessor, "Either"));
            list.Add(new HandlerInfo("ZalnotorEngine-FastCGI-html", "*.html", "FastCgiModule", "*", scriptProcessor, "Either"));
        }
        return list;
    }

    internal unsafe static List<HandlerInfo> GetDispatcherFastCgiHandlerInfos(IIS7Handlers* e, string installDir, string dispatcherPhpIniPath)
    {
        List<HandlerInfo> list = new List<HandlerInfo>();
        if (!string.IsNullOrEmpty(installDir) && !string.IsNullOrEmpty(dispatcherPhpIniPath))
        {
            // Needs both arguments. -c points php-cgi.exe at dispatcher-php.ini inside
            // dispatcherPhpIniPath, quoted so that a path with spaces stays whole after the "|"
            // separator.
            string scriptProcessor = installDir + "\\php-cgi.exe|-c \"" + dispatcherPhpIniPath + "\\dispatcher-php.ini\"";
            list.Add(new HandlerInfo("DispatcherEngine-FastCGI-php", "*.php", "FastCgiModule", "*", scriptProcessor, "Either"));
        }
        return list;
    }

    internal unsafe static List<HandlerInfo> GetZalnotorAgentHandlerInfos(IIS7Handlers* e, string installDir)
    {
        List<HandlerInfo> list = new List<HandlerInfo>();
        if (!string.IsNullOrEmpty(installDir))
        {
            // Path is the literal file name agent.cgi, not a pattern, so only requests for that
            // name reach the executable.
            list.Add(new HandlerInfo("Zalnotor-Agent", "agent.cgi", "CgiModule", "*", installDir + "\\zalnotor-agent.exe", "Unspecified"));
        }
        return list;
    }

    internal unsafe static List<HandlerInfo> GetHordeFastCgiHandlerInfos(IIS7Handlers* e, string installDir, string hordeInstallDir)
    {
        List<HandlerInfo> list = new List<HandlerInfo>();
        if (!string.IsNullOrEmpty(installDir) && !string.IsNullOrEmpty(hordeInstallDir))
        {
            // Each mapping reads its PHP settings from conf\php.ini under hordeInstallDir, passed
            // with -c after the "|" separator.
            list.Add(new HandlerInfo("Horde-FastCGI-php", "*.php", "FastCgiModule", "*", installDir + "\\php-cgi.exe|-c \"" + hordeInstallDir + "\\conf\\php.ini\"", "Either"));
        }
        return list;
    }

    internal unsafe static List<HandlerInfo> GetZalnotorPerlHandlerInfos(IIS7Handlers* e, string installDir)
    {
        List<HandlerInfo> list = new List<HandlerInfo>();
        if (!string.IsNullOrEmpty(installDir))
        {
            // The command line is the same as in GetPerlCgiHandlerInfos. Only the handler name
            // differs, so both mappings can target *.pl side by side only if the names stay
            // distinct.
            list.Add(new HandlerInfo("ZalnotorPerl-pl", "*.pl", "CgiModule", "GET,HEAD,POST", installDir + "\\bin\\perl.exe \"%s\" %s", "Either"));
        }
        return list;
    }

    /// <summary>
    /// Builds the elements for type from GetHandlerInfosByType, then adjusts some types.
    /// ResponseBufferLimit 0 turns off response buffering for a mapping. Types without a case here
    /// return the built elements unchanged.
    /// </summary>
    internal unsafe static List<HandlerElement> ApplyHandlerTypeSettings(IIS7Handlers* e, HandlerCollection handlers, IHandlers.HandlerType type)
    {
        List<HandlerElement> list = CreateHandlersFromInfo(e, handlers, GetHandlerInfosByType(e, type));
        switch (type)
        {
            case IHandlers.HandlerType.IHandlers_HandlerType_HT_COLDFUSION8:
                {
                    foreach (HandlerElement handler in list)
                    {
                        // The exact name check must match the wildcard name that
                        // GetColdFusion8HandlerInfos creates. If either name changed alone, the
                        // wildcard mapping would get ResponseBufferLimit 0 instead of
                        // RequireAccess None.
                        if (handler.Name != "ColdFusion8-wildcard")
                        {
                            handler.ResponseBufferLimit = 0L;
                        }
                        else
                        {
                            handler.RequireAccess = "None";
                        }
                    }
                    break;
                }
            case IHandlers.HandlerType.IHandlers_HandlerType_HT_COLDFUSION9:
                {
                    foreach (HandlerElement handler in list)
                    {
                        // Same split as the version 8 case: non-wildcard mappings lose response
                        // buffering, and the wildcard mapping gets RequireAccess None.
                        if (handler.Name != "ColdFusion9-wildcard")
                        {
                            handler.ResponseBufferLimit = 0L;
                        }
                        else
                        {
                            handler.RequireAccess = "None";
                        }
                    }
                    break;
                }
            // Both PHP5 cases share one body: every mapping gets ResponseBufferLimit 0, and
            // RequireAccess is left unchanged.
            case IHandlers.HandlerType.IHandlers_HandlerType_HT_PHP5_FASTCGI:
            case IHandlers.HandlerType.IHandlers_HandlerType_HT_PHP5_MODULE:
                {
                    foreach (HandlerElement handler in list)
                    {
                        handler.ResponseBufferLimit = 0L;
                    }
                    break;
                }
        }
        return list;
    }

    /// <summary>
    /// Copies seven FastCGI limits from src to dst. Each value is written only when it differs, so
    /// attributes that already match are not touched. Other FastCgiElement properties, such as
    /// FullPath and Arguments, stay as they are.
    /// </summary>
    internal unsafe static void CopyFastCgiSettings(IIS7Handlers* e, FastCgiElement src, FastCgiElement dst)
    {
        if (dst.MaxInstances != src.MaxInstances)
        {
            dst.MaxInstances = src.MaxInstances;
        }
        if (dst.ActivityTimeout != src.ActivityTimeout)
        {
            dst.ActivityTimeout = src.ActivityTimeout;
        }
        if (dst.IdleTimeout != src.IdleTimeout)
        {
            dst.IdleTimeout = src.IdleTimeout;
        }
        if (dst.RequestTimeout != src.RequestTimeout)
        {
            dst.RequestTimeout = src.RequestTimeout;
        }
        if (dst.InstanceMaxRequests != src.InstanceMaxRequests)
        {
            dst.InstanceMaxRequests = src.InstanceMaxRequests;
        }
        if (dst.QueueLength != src.QueueLength)
        {
            dst.QueueLength = src.QueueLength;
        }
        if (dst.RapidFailsPerMinute != src.RapidFailsPerMinute)
        {
            dst.RapidFailsPerMinute = src.RapidFailsPerMinute;
        }
    }

    internal unsafe static std.r* CopyStdAfValue(std.af* e, std.r* result)
    {
        *(long*)result = *(long*)e;
        return result;
    }

    internal unsafe static void ReleaseIis7IpSecurity(IIS7IpSecurity* e)
    {
        DestroyIpSecurity((IISIpSecurity*)e);
    }

    internal unsafe static void ReleaseIis7IpSecurityRestrictions(IIS7IpSecurityRestrictions* e)
    {
        DestroyIpSecurityRestrictions((IISIpSecurityRestrictions*)e);
    }

    internal unsafe static string ConvertMaskToAddress(IIS7IpSecurityRestrictions* e, string ip, string mask)
    {
        // int.TryParse rejects a dotted mask, so the condition fails and the final return hands
        // the mask back unchanged.
        int prefixLength = 0;
        if (int.TryParse(mask, out prefixLength) && prefixLength >= 0)
        {
            IPAddress address = null;
            // An ip that doesn't parse leaves the address family unknown, so the mask is returned
            // as given instead of being converted for the wrong family.
            if (!IPAddress.TryParse(ip, out address))
            {
                return mask;
            }
            int hostBits;
            byte[] maskBytes;
            if (AddressFamily.InterNetworkV6 == address.AddressFamily)
            {
                if (prefixLength > 128)
                {
                    return mask;
                }
                if (prefixLength == 0)
                {
                    return "::";
                }
                // hostBits counts the low-order bits to clear. For example, /64 on IPv6 gives
                // 128 - 64 = 64, which clears the last eight bytes.
                hostBits = 128 - prefixLength;
                // Starts from an all-ones 16-byte mask. The loop below clears host bits from the
                // last byte backwards.
                maskBytes = IPAddress.Parse("ffff:ffff:ffff:ffff:ffff:ffff:ffff:ffff").GetAddressBytes();
            }
            else
            {
                if (prefixLength > 32)
                {
                    return mask;
                }
                if (prefixLength == 0)
                {
                    return "0.0.0.0";
                }
                // For example, /20 gives hostBits = 12. The last byte is zeroed, and the byte before
                // it keeps its top 4 bits, which yields 255.255.240.0.
                hostBits = 32 - prefixLength;
                // Starts from an all-ones 4-byte mask, cleared from the end by the loop below.
                maskBytes = IPAddress.Parse("255.255.255.255").GetAddressBytes();
            }
            // Each pass handles one byte from the end and lowers hostBits by 8. For example, /25
            // on IPv4 gives hostBits 7, so the single pass writes 255 << 7 = 32640. The cast keeps
            // its low byte, 128, which gives 255.255.255.128.
            int index = maskBytes.Length - 1;
            if (index >= 0)
            {
                while (hostBits > 0)
                {
                    if (hostBits >= 8)
                    {
                        maskBytes[index] = 0;
                    }
                    else if (prefixLength > 0)
                    {
                        // Reached for the one partly masked byte, where hostBits is between 1 and
                        // 7. The cast to byte drops the bits shifted above the low eight.
                        maskBytes[index] = (byte)(255 << hostBits);
                    }
                    hostBits -= 8;
                    index--;
                    if (index < 0)
                    {
                        break;
                    }
                }
            }
            // Four bytes give dotted IPv4 text and 16 bytes give IPv6 text. For example, /64 on
            // IPv6 gives ffff:ffff:ffff:ffff::.
            return new IPAddress(maskBytes).ToString();
        }
        return mask;
    }

    internal unsafe static void FreeHeldPointer(std.ih* e)
    {
        delete((void*)*(long*)e);
    }

    internal unsafe static std.il* CopyPointerValue(std.ic* e, std.il* result)
    {
        *(long*)result = *(long*)e;
        return result;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool IsSameValue(std.ia* e, std.ia* _Right)
    {
        if (*(long*)e != *(long*)_Right)
        {
            return false;
        }
        return true;
    }

    internal unsafe static std.ir* ConstructIterator(std.ir* e, std.im* _Pnode, std.iq* _Plist)
    {
        *(long*)e = (long)_Pnode;
        return e;
    }

    internal unsafe static void DestroyElement(std.it* e, std.im** _Ptr)
    {
    }

    /// <summary>
    /// Same scheme with 72-byte nodes: 72 × 256204778801521550 = 18446744073709551600, the largest
    /// multiple of 72 that is not above ulong.MaxValue.
    /// </summary>
    internal unsafe static std.im* AllocateNodes(ulong _Count, std.im* unused)
    {
        void* memory = null;
        if (_Count != 0uL)
        {
            if (256204778801521550uL < _Count)
            {
                ThrowAllocationFailure();
                return null;
            }
            memory = @new(72uL * _Count);
            if (memory == null)
            {
                ThrowAllocationFailure();
                return null;
            }
        }
        return (std.im*)memory;
    }

    /// <summary>
    /// Self-assignment is skipped. Otherwise it asks AssignStdStringRange for the range starting at
    /// 0 with length ulong.MaxValue, which puts no limit on the length.
    /// </summary>
    internal unsafe static std.y* AssignIfDifferent(std.y* e, std.y* _Right)
    {
        if (e != _Right)
        {
            AssignStdStringRange(e, _Right, 0uL, ulong.MaxValue);
        }
        return e;
    }

    internal unsafe static std.jb* CopyPointerValue(std.FormatSpec* e, std.jb* result)
    {
        *(long*)result = *(long*)e;
        return result;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool IsSameValue(std.iy* e, std.iy* _Right)
    {
        if (*(long*)e != *(long*)_Right)
        {
            return false;
        }
        return true;
    }

    internal unsafe static std.jf* ConstructIterator(std.jf* e, std.jc* _Pnode, std.ji* _Plist)
    {
        *(long*)e = (long)_Pnode;
        return e;
    }

    internal unsafe static void DestroyElement(std.jh* e, std.jc** _Ptr)
    {
    }

    /// <summary>
    /// Same scheme with 96-byte nodes: 96 × 192153584101141162 = 18446744073709551552, the largest
    /// multiple of 96 that fits in a ulong.
    /// </summary>
    internal unsafe static std.jc* AllocateNodes(ulong _Count, std.jc* unused)
    {
        void* memory = null;
        if (_Count != 0uL)
        {
            if (192153584101141162uL < _Count)
            {
                ThrowAllocationFailure();
                return null;
            }
            memory = @new(96uL * _Count);
            if (memory == null)
            {
                ThrowAllocationFailure();
                return null;
            }
        }
        return (std.jc*)memory;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool IsSniBinding(IIS7ServerManager* e, Binding binding)
    {
        // The IIS 7 overloads report false for every binding. The IIS 8 and 8.5 overloads read the
        // Sni flag instead.
        return false;
    }

    /// <summary>
    /// Joins the outer message with each inner exception's message, outermost first, one per line.
    /// It then appends the outer exception's Source, runtime type and stack trace. For A wrapping B
    /// wrapping C, the first three lines are the messages of A, B and C. Inner stack traces are not
    /// included.
    /// </summary>
    internal static string getExceptionMessage(Exception e)
    {
        string message = e.Message;
        Exception innerException = e.InnerException;
        if (innerException != null)
        {
            do
            {
                message = $"{message}\r\n{innerException.Message}";
                innerException = innerException.InnerException;
            }
            while (innerException != null);
        }
        return $"{message}\nIn {e.Source} module \nException type: {e.GetType()}\n{e.StackTrace}\n";
    }

    /// <summary>
    /// Builds "site/path" with separators trimmed from both ends of path, while inner backslashes
    /// are kept. An empty siteName gives "". A path made only of separators gives just the site
    /// name. For example, "Default" and "/app/sub/" give "Default/app/sub". path must not be null
    /// when siteName has text.
    /// </summary>
    internal static string makeLocation(string siteName, string path)
    {
        if (string.IsNullOrEmpty(siteName))
        {
            return "";
        }
        string trimmedPath = path.Trim(pathSeparatorChars());
        if (string.IsNullOrEmpty(trimmedPath))
        {
            return siteName;
        }
        return $"{siteName}/{trimmedPath}";
    }

    internal static string trimDirectoryPath(string path)
    {
        return path.Trim(pathSeparatorChars());
    }

    /// <summary>
    /// Joins parent and relative with "/" after trimming both, then trims again so an empty side
    /// leaves no stray slash. Parent "/" and relative "/docs" give "docs"; parent "/app" and
    /// relative "/" give "app".
    /// </summary>
    internal static string getChildVirtualDirectoryPath(string parentPath, string relativePath)
    {
        string trimmedRelative = relativePath.Trim(pathSeparatorChars());
        string trimmedParent = parentPath.Trim(pathSeparatorChars());
        return $"{trimmedParent}/{trimmedRelative}".Trim(pathSeparatorChars());
    }

    /// <summary>
    /// Both sides get a trailing slash before the prefix test, so "/app" is not taken as the parent
    /// of "/application". The test ignores case under the current culture. For example, parent
    /// "/app" and full "/App/docs" leave "docs/", which normalizes to "/docs". A path equal to its
    /// parent gives "/", and a path outside the parent gives null.
    /// </summary>
    internal static string getRelativeVirtualDirectoryPath(string parentPath, string fullPath)
    {
        parentPath = normalizeVirtualPath(parentPath);
        string parentPrefix = ((parentPath != "/") ? (parentPath + "/") : parentPath);
        fullPath = normalizeVirtualPath(fullPath);
        string fullPrefix = ((fullPath != "/") ? (fullPath + "/") : fullPath);
        if (!fullPrefix.StartsWith(parentPrefix, ignoreCase: true, null))
        {
            return null;
        }
        return normalizeVirtualPath(fullPrefix.Substring(parentPrefix.Length));
    }

    /// <summary>
    /// Same scheme for physical paths with backslashes. Parent "C:\sites" and full "c:\Sites\a\b"
    /// give "a\b". A path equal to its parent gives "" rather than a separator.
    /// </summary>
    internal static string getRelativePhysicalDirectoryPath(string parentPath, string fullPath)
    {
        parentPath = normalizePhysicalPath(parentPath) + "\\";
        fullPath = normalizePhysicalPath(fullPath) + "\\";
        if (!fullPath.StartsWith(parentPath, ignoreCase: true, null))
        {
            return null;
        }
        return normalizePhysicalPath(fullPath.Substring(parentPath.Length));
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool isVirtualPathRelative(string parentPath, string fullPath)
    {
        // Also true when the two paths are equal, because getRelativeVirtualDirectoryPath returns
        // "/" rather than null in that case.
        return getRelativeVirtualDirectoryPath(parentPath, fullPath) != null;
    }

    /// <summary>
    /// Produces exactly one leading slash, no trailing slash, and forward slashes only. For
    /// example, "\app\sub\" becomes "/app/sub", and an empty or all-separator path becomes "/".
    /// Doubled separators inside the path are kept.
    /// </summary>
    internal static string normalizeVirtualPath(string path)
    {
        string trimmedPath = path.Trim(pathSeparatorChars());
        return $"/{trimmedPath.Replace("\\", "/")}";
    }

    /// <summary>
    /// Removes outer separators and turns forward slashes into backslashes. For example,
    /// "C:/sites/a/" becomes "C:\sites\a".
    /// </summary>
    internal static string normalizePhysicalPath(string path)
    {
        return path.Trim(pathSeparatorChars()).Replace("/", "\\");
    }

    internal static char[] pathSeparatorChars()
    {
        // A new array is returned on each call, so no caller can change the set another caller
        // sees.
        return new char[2] { '/', '\\' };
    }

    /// <summary>
    /// Returns the last segment after trimming outer separators: "/app/sub/" gives "sub" and "/app"
    /// gives "app". Only "/" counts as an inner separator, so "app\sub" comes back whole.
    /// </summary>
    internal static string getVirtualDirectoryNameFromPath(string path)
    {
        string trimmedPath = path.Trim(pathSeparatorChars());
        int lastSeparator = trimmedPath.LastIndexOf('/');
        if (lastSeparator >= 0)
        {
            return trimmedPath.Substring(lastSeparator + 1);
        }
        return trimmedPath;
    }

    /// <summary>
    /// Null input and the root, which is empty after trimming, have no parent and give null.
    /// "/app/sub" gives "/app", and a top-level "/app" gives "/".
    /// </summary>
    internal static string getVirtualDirectoryParentPath(string path)
    {
        if (path == null)
        {
            return null;
        }
        string trimmedPath = path.Trim(pathSeparatorChars());
        if (trimmedPath.Length == 0)
        {
            return null;
        }
        int lastSeparator = trimmedPath.LastIndexOf('/');
        string parentPath;
        // lastSeparator > 0 rather than >= 0 is enough, because leading separators were trimmed,
        // so '/' can't sit at index 0.
        if (lastSeparator > 0)
        {
            parentPath = trimmedPath.Substring(0, lastSeparator);
        }
        else
        {
            parentPath = string.Empty;
        }
        return normalizeVirtualPath(parentPath);
    }

    /// <summary>
    /// Every explicit attribute of source is set by name on destination, so both elements should
    /// come from the same configuration schema.
    /// </summary>
    internal static void copyElementAttributes(ConfigurationElement source, ConfigurationElement destination)
    {
        copyAttributes(source.Attributes, destination);
    }

    internal static void copyAttributes(ConfigurationAttributeCollection attributes, ConfigurationElement destination)
    {
        foreach (ConfigurationAttribute attribute in attributes)
        {
            // Attributes still at their schema default are skipped. The destination then keeps its
            // own default there instead of getting an explicit copy of the value.
            if (!attribute.IsInheritedFromDefaultValue)
            {
                destination.SetAttributeValue(attribute.Name, attribute.Value);
            }
        }
    }

    /// <summary>
    /// Keeps the directories whose Path is at or below relativeParentPath, using the
    /// case-insensitive prefix test. The directory at relativeParentPath itself is included. The
    /// paths compared are relative to the application.
    /// </summary>
    internal static List<VirtualDirectory> getVirtualDirectoriesInApplication(Application app, string relativeParentPath)
    {
        List<VirtualDirectory> list = new List<VirtualDirectory>();
        foreach (VirtualDirectory virtualDirectory in app.VirtualDirectories)
        {
            if (isVirtualPathRelative(relativeParentPath, virtualDirectory.Path))
            {
                list.Add(virtualDirectory);
            }
        }
        return list;
    }

    /// <summary>
    /// application.Path is relative to the site, so relativeParentPath is compared in site terms. A
    /// relativeParentPath of "/" matches every application.
    /// </summary>
    internal static List<Application> getApplicationsInSite(Site site, string relativeParentPath)
    {
        List<Application> list = new List<Application>();
        foreach (Application application in site.Applications)
        {
            if (isVirtualPathRelative(relativeParentPath, application.Path))
            {
                list.Add(application);
            }
        }
        return list;
    }

    /// <summary>
    /// Pairs each directory's site-relative virtual path with its physical path. Application "/app"
    /// with directory "/docs" gives "/app/docs"; the root directory of the root application gives
    /// "/".
    /// </summary>
    internal static List<StringPair> getAllVirtualDirectoryPaths(Site site)
    {
        List<StringPair> list = new List<StringPair>();
        foreach (Application application in site.Applications)
        {
            foreach (VirtualDirectory virtualDirectory in application.VirtualDirectories)
            {
                list.Add(new StringPair(normalizeVirtualPath(getChildVirtualDirectoryPath(application.Path, virtualDirectory.Path)), virtualDirectory.PhysicalPath));
            }
        }
        return list;
    }

    /// <summary>
    /// Reads the registry value once and caches it in validateAppHostConfig, with
    /// validateAppHostConfigRead as the flag. The 32-bit view is opened explicitly, so 32-bit and
    /// 64-bit processes read the same key. A missing key leaves validateAppHostConfig unchanged but
    /// still marks it read, so later registry changes are not seen.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool isValidateAppHostConfig()
    {
        if (!validateAppHostConfigRead)
        {
            using (RegistryKey baseKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32))
            {
                using (RegistryKey configKey = baseKey.OpenSubKey("SOFTWARE\\Zalnotor\\PSA Config\\Config"))
                {
                    if (configKey != null)
                    {
                        object value = configKey.GetValue("validateAppHostConfig");
                        // A missing value means off. Any positive integer turns validation on, and
                        // 0 or a negative value leaves it off. A value stored as another type
                        // makes the int cast throw.
                        validateAppHostConfig = value != null && (int)value > 0;
                    }
                    validateAppHostConfigRead = true;
                }
            }
        }
        return validateAppHostConfig;
    }

    /// <summary>
    /// Frees, with DeleteArray, the array whose pointer sits in the first eight bytes of the
    /// marshal state. The slot is not cleared.
    /// </summary>
    internal unsafe static void ReleaseMsclrDetails(msclr.interop.details.MarshalState* e)
    {
        DeleteArray((void*)*(long*)e);
    }

    internal unsafe static void ReleaseIis7VirtualDirs(IIS7VirtualDirs.Enum* e)
    {
        DestroyVirtualDirsEnum((IISVirtualDirs.Enum*)e);
    }

    internal unsafe static std.TimeSpanValue* CopyPointerValue(std.jz* e, std.TimeSpanValue* result)
    {
        *(long*)result = *(long*)e;
        return result;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool IsSniBinding(IIS7WebSite* e, Binding binding)
    {
        return false;
    }

    internal unsafe static void SetBindingSniFlag(IIS7WebSite* e, Binding binding, [MarshalAs(UnmanagedType.U1)] bool sni)
    {
    }

    internal unsafe static void UpdateWebSiteHosts(IIS7WebSite* e)
    {
    }

    internal unsafe static void UpdateWebSiteHosts(IIS7WebSite* e, std.fp* hosts)
    {
    }

    internal unsafe static void SetWebSiteIpHost(IIS7WebSite* e, std.y* ip, std.y* host)
    {
    }

    internal unsafe static void ReleaseBlock(std.NativeLongBlock24E* e)
    {
        DestroyBlock(e);
    }

    internal unsafe static void FreeHeldPointer(std.PathCache* e)
    {
        delete((void*)*(long*)e);
    }

    internal unsafe static void FreeNode(std.StreamCursor* e, std.ParseState* _Pnode)
    {
        delete(_Pnode);
    }

    internal unsafe static void ReleaseIis8ApplicationPools(IIS8ApplicationPools.Enum* e)
    {
        DestroyApplicationPoolsEnum((IISApplicationPools.Enum*)e);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool IsSniBinding(IIS8ServerManager* e, Binding binding)
    {
        // Same Sni-bit test as the IIS 8.5 server-manager overload.
        return (binding.SslFlags & SslFlags.Sni) != 0;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool IsSniBinding(IIS8WebSite* e, Binding binding)
    {
        return (binding.SslFlags & SslFlags.Sni) != 0;
    }

    internal unsafe static std.kq* ConstructIterator(std.kq* e, std.ko* _Pnode, std.kp* _Plist)
    {
        *(long*)e = (long)_Pnode;
        return e;
    }

    /// <summary>
    /// Copies identity and credentials, idle, ping, startup and shutdown timing, CPU limits and
    /// affinity masks, pipeline mode, runtime version, the 32-bit flag, and the time, request and
    /// memory recycling triggers. The periodic restart schedule and the idle-timeout action are not
    /// copied.
    /// </summary>
    internal unsafe static void CopyApplicationPoolProcessModel(IISApplicationPools* e, ApplicationPool src, ApplicationPool dst)
    {
        dst.ProcessModel.IdentityType = src.ProcessModel.IdentityType;
        dst.ProcessModel.IdleTimeout = src.ProcessModel.IdleTimeout;
        dst.ProcessModel.MaxProcesses = src.ProcessModel.MaxProcesses;
        dst.ProcessModel.Password = src.ProcessModel.Password;
        dst.ProcessModel.PingingEnabled = src.ProcessModel.PingingEnabled;
        dst.ProcessModel.PingInterval = src.ProcessModel.PingInterval;
        dst.ProcessModel.PingResponseTime = src.ProcessModel.PingResponseTime;
        dst.ProcessModel.ShutdownTimeLimit = src.ProcessModel.ShutdownTimeLimit;
        dst.ProcessModel.StartupTimeLimit = src.ProcessModel.StartupTimeLimit;
        dst.ProcessModel.UserName = src.ProcessModel.UserName;
        dst.Cpu.Action = src.Cpu.Action;
        dst.Cpu.Limit = src.Cpu.Limit;
        dst.Cpu.ResetInterval = src.Cpu.ResetInterval;
        dst.Cpu.SmpAffinitized = src.Cpu.SmpAffinitized;
        dst.Cpu.SmpProcessorAffinityMask = src.Cpu.SmpProcessorAffinityMask;
        dst.Cpu.SmpProcessorAffinityMask2 = src.Cpu.SmpProcessorAffinityMask2;
        dst.ManagedPipelineMode = src.ManagedPipelineMode;
        dst.ManagedRuntimeVersion = src.ManagedRuntimeVersion;
        dst.Enable32BitAppOnWin64 = src.Enable32BitAppOnWin64;
        dst.Recycling.PeriodicRestart.Time = src.Recycling.PeriodicRestart.Time;
        dst.Recycling.PeriodicRestart.Requests = src.Recycling.PeriodicRestart.Requests;
        dst.Recycling.PeriodicRestart.Memory = src.Recycling.PeriodicRestart.Memory;
        dst.Recycling.PeriodicRestart.PrivateMemory = src.Recycling.PeriodicRestart.PrivateMemory;
    }

    [DebuggerStepThrough]
    [SecuritySafeCritical]
    internal unsafe static StringPairEnumeratorHandle* AllocateGcHandle(StringPairEnumeratorHandle* e)
    {
        *(long*)e = (long)GCHandle.ToIntPtr(GCHandle.Alloc(null));
        return e;
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    internal unsafe static void FreeGcHandle(StringPairEnumeratorHandle* e)
    {
        GCHandle.FromIntPtr(new IntPtr(*(long*)e)).Free();
        *(long*)e = 0L;
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    internal unsafe static StringPairEnumeratorHandle* SetStringPairEnumeratorHandle(StringPairEnumeratorHandle* e, IEnumerator<StringPair> s)
    {
        // Changes the target in place, as SetHandleString does. GetHandleStringPairEnumerator
        // later reads this object back.
        GCHandle handle = GCHandle.FromIntPtr(new IntPtr(*(long*)e));
        handle.Target = s;
        return e;
    }

    [SecuritySafeCritical]
    internal unsafe static IEnumerator<StringPair> GetHandleStringPairEnumerator(StringPairEnumeratorHandle* e)
    {
        return (IEnumerator<StringPair>)GCHandle.FromIntPtr(new IntPtr(*(long*)e)).Target;
    }

    [DebuggerStepThrough]
    [SecuritySafeCritical]
    internal unsafe static StringPairHandle* AllocateGcHandle(StringPairHandle* e)
    {
        *(long*)e = (long)GCHandle.ToIntPtr(GCHandle.Alloc(null));
        return e;
    }

    [DebuggerStepThrough]
    [SecurityCritical]
    internal unsafe static void FreeGcHandle(StringPairHandle* e)
    {
        GCHandle.FromIntPtr(new IntPtr(*(long*)e)).Free();
        *(long*)e = 0L;
    }

    [DebuggerStepThrough]
    [SecurityCritical]
    internal unsafe static StringPairHandle* SetStringPairHandle(StringPairHandle* e, StringPair s)
    {
        GCHandle handle = GCHandle.FromIntPtr(new IntPtr(*(long*)e));
        handle.Target = s;
        return e;
    }

    [SecuritySafeCritical]
    internal unsafe static StringPair GetHandleStringPair(StringPairHandle* e)
    {
        // A StringPair stored by SetStringPairHandle comes back through an explicit cast. A null
        // target comes back as null only if StringPair is a reference type, and otherwise the
        // unboxing cast throws.
        return (StringPair)GCHandle.FromIntPtr(new IntPtr(*(long*)e)).Target;
    }

    internal unsafe static IISManagerFactory* AssignManagerFactory(IISManagerFactory* e, IISManagerFactory* other)
    {
        return e;
    }

    internal unsafe static void ReleaseString(std.bk* e)
    {
        TidyString((std.y*)e, true, 0uL);
    }

    internal unsafe static void FreeHeldPointer(std.ap* e)
    {
        delete((void*)*(long*)e);
    }

    internal unsafe static void FreeHeldPointer(std.jd* e)
    {
        delete((void*)*(long*)e);
    }

    internal unsafe static std.DateCache* CopyPointerValue(std.kx* e, std.DateCache* result)
    {
        *(long*)result = *(long*)e;
        return result;
    }

    internal unsafe static std.bl* ConstructIterator(std.bl* e, std.bg* _Pnode, std.bi* _Plist)
    {
        *(long*)e = (long)_Pnode;
        return e;
    }

    internal unsafe static std.bg* AllocateNodes(ulong _Count, std.bg* unused)
    {
        void* memory = null;
        if (_Count != 0uL)
        {
            // This is the same overflow guard for 72-byte elements as the std.im overload uses.
            if (256204778801521550uL < _Count)
            {
                ThrowAllocationFailure();
                return null;
            }
            memory = @new(72uL * _Count);
            if (memory == null)
            {
                ThrowAllocationFailure();
                return null;
            }
        }
        return (std.bg*)memory;
    }

    [SecuritySafeCritical]
    internal unsafe static string GetHandleStringAn(StringHandle* e)
    {
        // Reads the same slot in the same way as GetHandleString.
        return (string)GCHandle.FromIntPtr(new IntPtr(*(long*)e)).Target;
    }

    /// <summary>
    /// True only for a direct child. "/app/sub" under "/app" leaves "/sub" and passes. "/app/sub/x"
    /// fails on the inner "/". "/app" under itself fails because the trimmed remainder is empty.
    /// Matching ignores case, as in getRelativeVirtualDirectoryPath.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool isPathOneLevelDeeper(string parentPath, string path)
    {
        string relativeVirtualDirectoryPath = getRelativeVirtualDirectoryPath(parentPath, path);
        if (relativeVirtualDirectoryPath == null)
        {
            return false;
        }
        string trimmedPath = trimDirectoryPath(relativeVirtualDirectoryPath);
        if (string.IsNullOrEmpty(trimmedPath))
        {
            return false;
        }
        if (trimmedPath.Contains("/"))
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Null, empty and the "*" wildcard all become "". Names containing "(default)" pass through
    /// unchanged. Every other name is converted by psa.idna.Idn.ToAscii, so an internationalized
    /// host is kept in its ASCII form.
    /// </summary>
    internal static string NormalizeHostName(string host)
    {
        string result = "";
        if (!string.IsNullOrEmpty(host) && !(host == "*"))
        {
            result = (host.Contains("(default)") ? host : psa.idna.Idn.ToAscii(host));
        }
        return result;
    }

    internal unsafe static void FreeHeldPointer(std.ly* e)
    {
        delete((void*)*(long*)e);
    }

    /// <summary>
    /// Same scheme with 64-byte nodes: 64 × 288230376151711743 = 2^64 − 64.
    /// </summary>
    internal unsafe static std.ko* AllocateNodes(ulong _Count, std.ko* unused)
    {
        void* memory = null;
        if (_Count != 0uL)
        {
            if (288230376151711743uL < _Count)
            {
                ThrowAllocationFailure();
                return null;
            }
            memory = @new(64uL * _Count);
            if (memory == null)
            {
                ThrowAllocationFailure();
                return null;
            }
        }
        return (std.ko*)memory;
    }

    /// <summary>
    /// Returns true for uint.MaxValue and for any value other than 0 and 1. Only 0 and 1 count as a
    /// set reason.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool IsNativeDllMainReasonUnset()
    {
        if (__native_dllmain_reason == uint.MaxValue)
        {
            return true;
        }
        return __native_dllmain_reason != 1 && __native_dllmain_reason != 0;
    }

    /// <summary>
    /// Always throws. The exception keeps both the failure that started the load error and the one
    /// raised while cleaning up after it.
    /// </summary>
    internal static void ThrowNestedLoadException(Exception innerException, Exception nestedException)
    {
        throw new CrtImplementationDetails.ModuleLoadExceptionHandlerException("A nested exception occurred after the primary exception that caused the C++ module to fail to load.\n", innerException, nestedException);
    }

    internal static void ThrowModuleLoadException(string errorMessage)
    {
        throw new CrtImplementationDetails.ModuleLoadException(errorMessage);
    }

    internal static void ThrowModuleLoadException(string errorMessage, Exception innerException)
    {
        throw new CrtImplementationDetails.ModuleLoadException(errorMessage, innerException);
    }

    internal static void RegisterUnloadHandler(EventHandler handler)
    {
        CrtImplementationDetails.ModuleUninitializer._ModuleUninitializer.AddHandler(handler);
    }

    [SecuritySafeCritical]
    internal unsafe static int KeepAliveCookie(void* cookie)
    {
        GC.KeepAlive(int.MaxValue);
        return 0;
    }

    [SecuritySafeCritical]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool ShouldRunNativeExit()
    {
        // There are two ways to get true. One is that native shutdown is pending while
        // appDomainInitialized is false. The other is that, in the default domain with
        // nativeEntered false, the native startup state is still uninitialized. Every other
        // combination returns false.
        if (!IsNativeShutdownPending() || appDomainInitialized)
        {
            if (IsDefaultAppDomain())
            {
                if (!nativeEntered)
                {
                    return __native_startup_state == __enative_startup_state.__uninitialized;
                }
                return false;
            }
            return false;
        }
        return true;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool IsUnloadPending()
    {
        return unloadPending;
    }

    /// <summary>
    /// Each Reset method writes the starting value back into one field and touches nothing else, so
    /// callers choose which parts of the load state to clear.
    /// </summary>
    internal static void ResetUnloadHandlersRegistered()
    {
        unloadHandlersRegistered = 0;
    }

    internal static void ResetShutdownStarted()
    {
        shutdownStarted = 0;
    }

    internal static void ResetInitialized()
    {
        isInitialized = false;
    }

    internal static void ResetDomainProgress()
    {
        domainProgress = CrtImplementationDetails.Progress.State.Uninitialized;
    }

    internal static void ResetExitProgress()
    {
        exitProgress = CrtImplementationDetails.Progress.State.Uninitialized;
    }

    internal static void ResetStartupProgress()
    {
        startupProgress = CrtImplementationDetails.Progress.State.Uninitialized;
    }

    internal static void ResetProcessProgress()
    {
        processProgress = CrtImplementationDetails.Progress.State.Uninitialized;
    }

    /// <summary>
    /// Writes the stage message into the reason handle before FinishNativeStartup runs. If that
    /// call throws, the handle already describes this stage when the message is read back.
    /// </summary>
    [SecurityCritical]
    internal unsafe static void FailInitializeDefaultAppDomain(CrtImplementationDetails.LanguageSupport* reason)
    {
        SetHandleString((StringHandle*)reason, "The C++ module failed to load while attempting to initialize the default appdomain.\n");
        FinishNativeStartup();
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    internal unsafe static void RegisterUnloadEvents(CrtImplementationDetails.LanguageSupport* reason)
    {
        SetHandleString((StringHandle*)reason, "The C++ module failed to load during registration for the unload events.\n");
        // OnDomainUnload is the handler registered here. The message above stays in the handle if
        // registration throws.
        RegisterUnloadHandler(OnDomainUnload);
    }

    [SecurityCritical]
    internal static void RunAppExitCallback()
    {
        _app_exit_callback();
    }

    /// <summary>
    /// Runs the domain exit callback and clears appDomainInitialized and nativeEntered. Only while
    /// processInitialized is set does it run _cexit and return the native startup state to
    /// uninitialized. Clearing processInitialized means that process-level cleanup happens once. It
    /// always returns 0.
    /// </summary>
    [SecurityCritical]
    internal unsafe static int RunExitCallbackAndCleanup(void* cookie)
    {
        _exit_callback();
        appDomainInitialized = false;
        if (processInitialized)
        {
            _cexit();
            __native_startup_state = __enative_startup_state.__uninitialized;
            processInitialized = false;
        }
        nativeEntered = false;
        return 0;
    }

    /// <summary>
    /// The shutdownStarted latch makes this run once. The reference count is lowered before the
    /// exit callback runs, and UninitializeNative runs only when that decrement reached 0. The last
    /// user of the module therefore tears down native state after its own exit callback.
    /// </summary>
    [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
    [SecurityCritical]
    [PrePrepareMethod]
    internal static void OnDomainUnload(object source, EventArgs arguments)
    {
        if (unloadHandlersRegistered != 0 && Interlocked.Exchange(ref shutdownStarted, 1) == 0)
        {
            bool lastReference = Interlocked.Decrement(ref moduleRefCount) == 0;
            RunAppExitCallback();
            if (lastReference)
            {
                UninitializeNative();
            }
        }
    }

    /// <summary>
    /// Gives back the reference LoadNativeModule took when loading fails, using the same decrement,
    /// exit callback and last-reference teardown as OnDomainUnload. An error raised during this
    /// cleanup becomes a nested load exception holding both innerException and the cleanup error.
    /// The bare catch covers throws that are not Exceptions, passing null as the nested exception.
    /// </summary>
    [DebuggerStepThrough]
    [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
    [SecurityCritical]
    internal unsafe static void ReleaseLoaderLockOnFailure(CrtImplementationDetails.LanguageSupport* reason, Exception innerException)
    {
        try
        {
            bool lastReference = Interlocked.Decrement(ref moduleRefCount) == 0;
            RunAppExitCallback();
            if (lastReference)
            {
                UninitializeNative();
            }
        }
        catch (Exception ex)
        {
            ThrowNestedLoadException(innerException, ex);
        }
        catch
        {
            ThrowNestedLoadException(innerException, null);
        }
    }

    /// <summary>
    /// The reason block is treated as a StringHandle: its first eight bytes become the GCHandle
    /// that the stage messages are written into.
    /// </summary>
    [SecurityCritical]
    internal unsafe static CrtImplementationDetails.LanguageSupport* AllocateLanguageSupport(CrtImplementationDetails.LanguageSupport* reason)
    {
        AllocateGcHandle((StringHandle*)reason);
        return reason;
    }

    /// <summary>
    /// Pairs with AllocateLanguageSupport. It frees the reason block's GCHandle and zeroes the
    /// slot.
    /// </summary>
    [SecurityCritical]
    internal unsafe static void FreeLanguageSupport(CrtImplementationDetails.LanguageSupport* reason)
    {
        FreeGcHandle((StringHandle*)reason);
    }

    /// <summary>
    /// Sets a general failure message, takes a module reference, then runs InitializeModule. On any
    /// failure, the reference is released only if it was taken, and a module-load exception is
    /// thrown. That exception carries whatever message the reason handle holds at that moment.
    /// </summary>
    [DebuggerStepThrough]
    [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
    [SecurityCritical]
    internal unsafe static void LoadNativeModule(CrtImplementationDetails.LanguageSupport* reason)
    {
        bool refCountTaken = false;
        RuntimeHelpers.PrepareConstrainedRegions();
        try
        {
            SetHandleString((StringHandle*)reason, "The C++ module failed to load.\n");
            // The increment runs in a finally block, so a thread abort can't separate it from
            // setting refCountTaken. Cleanup then decrements only a count that was actually taken.
            RuntimeHelpers.PrepareConstrainedRegions();
            try
            {
            }
            finally
            {
                Interlocked.Increment(ref moduleRefCount);
                refCountTaken = true;
            }
            InitializeModule(reason);
        }
        catch (Exception ex)
        {
            if (refCountTaken)
            {
                ReleaseLoaderLockOnFailure(reason, ex);
            }
            // This reads the message as last set, which may be a more specific stage message than
            // the general one set at the start.
            ThrowModuleLoadException(GetHandleString((StringHandle*)reason), ex);
        }
        catch
        {
            if (refCountTaken)
            {
                ReleaseLoaderLockOnFailure(reason, null);
            }
            ThrowModuleLoadException(GetHandleString((StringHandle*)reason), null);
        }
    }

    /// <summary>
    /// Returns a GCHandle built from threadDataHandle and boxed as ValueType, not the object the
    /// handle refers to. It returns null while threadDataHandle is null.
    /// </summary>
    [DebuggerStepThrough]
    [SecurityCritical]
    internal unsafe static ValueType GetThreadDataValue()
    {
        if (threadDataHandle != null)
        {
            return GCHandle.FromIntPtr(new IntPtr(threadDataHandle));
        }
        return null;
    }

    [DebuggerStepThrough]
    [SecurityCritical]
    internal unsafe static void SetThreadDataValue(object value)
    {
        // The raw handle is cleared before the new object is stored through SetThreadDataObject,
        // so GetThreadDataValue returns null afterwards.
        threadDataHandle = (void*)0;
        SetThreadDataObject(value);
    }

    [SecuritySafeCritical]
    [DebuggerStepThrough]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool HasThreadData()
    {
        return GetThreadDataObject() != null;
    }

    /// <summary>
    /// When no thread-data object exists, a new one is stored and the count restarts at 0 before
    /// the increment. The count is therefore 1 after the first call and rises by one for each
    /// nested call.
    /// </summary>
    [DebuggerStepThrough]
    [SecurityCritical]
    internal static void IncrementNativeInitCount()
    {
        if (!HasThreadData())
        {
            SetThreadDataValue(new object());
            nativeInitCount = 0;
        }
        nativeInitCount++;
    }

    /// <summary>
    /// Clears the thread-data object when the count returns to 0. Calls have to balance
    /// IncrementNativeInitCount: an extra decrement takes the count below 0, and the object is not
    /// cleared.
    /// </summary>
    [SecurityCritical]
    [DebuggerStepThrough]
    internal static void DecrementNativeInitCount()
    {
        nativeInitCount--;
        if (nativeInitCount == 0)
        {
            ClearThreadDataObject();
        }
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    internal static void EnterNativeLock()
    {
        // Locks on the object from GetThreadDataObject. Monitor.Enter throws ArgumentNullException
        // for a null object, which TryEnterNativeLock avoids by checking HasThreadData first.
        Monitor.Enter(GetThreadDataObject());
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    internal static void ExitNativeLock()
    {
        // Must run on the thread that entered the lock, with the same object. Otherwise
        // Monitor.Exit throws SynchronizationLockException.
        Monitor.Exit(GetThreadDataObject());
    }

    [DebuggerStepThrough]
    [SecurityCritical]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool TryEnterNativeLock()
    {
        // Returns false without locking when no thread-data object exists. A true result has to be
        // matched by TryExitNativeLock or ExitNativeLock.
        bool result = false;
        if (HasThreadData())
        {
            EnterNativeLock();
            result = true;
        }
        return result;
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool TryExitNativeLock()
    {
        bool result = false;
        if (HasThreadData())
        {
            ExitNativeLock();
            result = true;
        }
        return result;
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool IncrementAndCheckThreadData()
    {
        // The result decides whether setup goes ahead. _initatexit_m builds its list and returns 1
        // only when this reports that the object is present.
        IncrementNativeInitCount();
        return HasThreadData();
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    internal static void DecrementThreadData()
    {
        DecrementNativeInitCount();
    }

    /// <summary>
    /// Allocates 256 bytes of unmanaged memory for the exit list, which is room for 32 eight-byte
    /// function pointers. The start is stored only in EncodePointer form, and the end is set equal
    /// to the start to mark the list empty. It returns 0 without allocating when no thread data is
    /// present.
    /// </summary>
    [SecurityCritical]
    [DebuggerStepThrough]
    internal unsafe static int _initatexit_m()
    {
        int result = 0;
        if (IncrementAndCheckThreadData())
        {
            exitListBegin = (delegate*<void>*)EncodePointer(Marshal.AllocHGlobal(256).ToPointer());
            exitListEnd = exitListBegin;
            exitListSize = 32uL;
            result = 1;
        }
        return result;
    }

    /// <summary>
    /// Builds the same kind of list in the fixed-address domain fields. Unlike _initatexit_m, it
    /// returns 1 whether or not a list was built.
    /// </summary>
    [SecurityCritical]
    [DebuggerStepThrough]
    internal unsafe static int _initatexit_app_domain()
    {
        if (IncrementAndCheckThreadData())
        {
            __onexitbegin_app_domain = (delegate*<void>*)EncodePointer(Marshal.AllocHGlobal(256).ToPointer());
            __onexitend_app_domain = __onexitbegin_app_domain;
            __exit_list_size_app_domain = 32uL;
        }
        return 1;
    }

    /// <summary>
    /// The handle of the module that contains ThisModule. ResolveMethodPointer resolves its tokens
    /// against this module's metadata.
    /// </summary>
    [DebuggerStepThrough]
    internal static ModuleHandle GetThisModuleHandle()
    {
        return typeof(CrtImplementationDetails.ThisModule).Module.ModuleHandle;
    }

    /// <summary>
    /// The incoming value carries a metadata token in its low 32 bits, which survive the cast to
    /// int. The token is resolved as a method of this module, and the method's native entry point
    /// is returned as a function pointer.
    /// </summary>
    [DebuggerStepThrough]
    [SecurityCritical]
    internal unsafe static delegate*<void*> ResolveMethodPointer(delegate*<void*> methodToken)
    {
        return (delegate*<void*>)GetThisModuleHandle().ResolveMethodHandle((int)(nint)methodToken).GetFunctionPointer()
            .ToPointer();
    }
}
