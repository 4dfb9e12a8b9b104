// Stand-in for the C++/CLI runtime's start-up and exit code (namespace b: language support, the
// load exceptions, the module uninitializer) and the C runtime's at-exit pieces that Module1's
// load and unload code calls.
using System.Runtime.InteropServices;

namespace b
{
    /// <summary>
    /// Holds the GC handle of the message reported when the module fails to load.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 4)]
    internal struct LanguageSupport { }

    internal enum Progress
    {
        NotStarted = 0,
        Started,
        Finished
    }

    internal class ModuleLoadException : System.Exception
    {
        internal ModuleLoadException(string message) : base(message)
        {
        }

        internal ModuleLoadException(string message, System.Exception innerException) : base(message, innerException)
        {
        }
    }

    /// <summary>
    /// Raised when cleaning up after a failed load fails too; it keeps both exceptions.
    /// </summary>
    internal class ModuleLoadExceptionHandlerException : ModuleLoadException
    {
        internal System.Exception NestedException { get; }

        internal ModuleLoadExceptionHandlerException(string message, System.Exception innerException, System.Exception nestedException) : base(message, innerException)
        {
            NestedException = nestedException;
        }
    }

    /// <summary>
    /// Runs the handlers it is given when the app domain unloads or the process exits.
    /// </summary>
    internal class ModuleUninitializer
    {
        internal static readonly ModuleUninitializer _ModuleUninitializer = new ModuleUninitializer();

        internal void AddHandler(System.EventHandler handler)
        {
            System.AppDomain.CurrentDomain.DomainUnload += handler;
            System.AppDomain.CurrentDomain.ProcessExit += handler;
        }
    }

    /// <summary>
    /// The type whose module GetThisModuleHandle reads.
    /// </summary>
    internal class ThisModule
    {
    }
}

/// <summary>
/// A GC handle kept as a 32-bit integer.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct GcRoot { }

internal enum __scrt_native_startup_state
{
    uninitialized = 0,
    initializing,
    initialized
}

internal partial class Module1
{
    /// <summary>
    /// How many app domains have loaded the module.
    /// </summary>
    internal static int AppDomainCount;
    /// <summary>
    /// This domain's part is initialised (IsInitialized).
    /// </summary>
    internal static bool AppDomainInitialized;
    /// <summary>
    /// The per-process part is initialised.
    /// </summary>
    internal static bool PerProcessInitialized;
    /// <summary>
    /// The native part is initialised.
    /// </summary>
    internal static bool NativeInitialized;
    /// <summary>
    /// The native part was initialised by this module's start, so ShutdownRuntime runs _cexit.
    /// </summary>
    internal static bool NativeInitializedByStart;
    internal static __scrt_native_startup_state __scrt_current_native_startup_state;
    /// <summary>
    /// The DllMain reason; "not set" until a DllMain runs, which none does here.
    /// </summary>
    internal static uint __scrt_native_dllmain_reason = uint.MaxValue;
    /// <summary>
    /// The process at-exit list: encoded begin, encoded end, capacity in entries. Like the
    /// app-domain list's, they are typed void*: Mono can't load a pointer to a function pointer.
    /// </summary>
    internal unsafe static void* __onexitbegin_m;
    internal unsafe static void* __onexitend_m;
    internal static uint AtExitCapacity;
    /// <summary>
    /// The head of the facet list AddFacetNode pushes onto.
    /// </summary>
    internal unsafe static std._Fac_node* FacetListHead;

    /// <summary>
    /// Keeps a GC handle to the state lock object in StateHandle.
    /// </summary>
    internal unsafe static void AllocateStateHandle(object value)
    {
        StateHandle = System.Runtime.InteropServices.GCHandle.ToIntPtr(System.Runtime.InteropServices.GCHandle.Alloc(value)).ToPointer();
    }

    internal unsafe static object GetStateLock()
    {
        return StateHandle != null ? System.Runtime.InteropServices.GCHandle.FromIntPtr(new System.IntPtr(StateHandle)).Target : null;
    }

    internal unsafe static void FreeStateHandle()
    {
        if (StateHandle != null)
        {
            System.Runtime.InteropServices.GCHandle.FromIntPtr(new System.IntPtr(StateHandle)).Free();
            StateHandle = null;
        }
    }

    /// <summary>
    /// Registers func on the process at-exit list.
    /// </summary>
    internal unsafe static int _atexit_m(delegate*<void> func)
    {
        fixed (uint* size = &AtExitCapacity)
        fixed (void** end = &__onexitend_m)
        fixed (void** begin = &__onexitbegin_m)
        {
            return _atexit_helper(func, size, (void***)end, (void***)begin);
        }
    }

    internal unsafe static void _exit_callback()
    {
        fixed (uint* size = &AtExitCapacity)
        fixed (void** end = &__onexitend_m)
        fixed (void** begin = &__onexitbegin_m)
        {
            RunAtExitList(begin, end, size);
        }
    }

    internal unsafe static void _app_exit_callback()
    {
        fixed (uint* size = &__exit_list_size_app_domain)
        fixed (void** end = &__onexitend_app_domain)
        fixed (void** begin = &__onexitbegin_app_domain)
        {
            RunAtExitList(begin, end, size);
        }
    }

    /// <summary>
    /// Runs a list's functions newest first, each taken out before it runs so none runs twice, then
    /// gives the list back, clears its pointers and leaves the startup its init entered.
    /// </summary>
    private unsafe static void RunAtExitList(void** begin, void** end, uint* size)
    {
        if (*begin == null)
        {
            return;
        }
        void** first = (void**)DecodePointer(*begin);
        try
        {
            for (void** last = (void**)DecodePointer(*end); last > first;)
            {
                last--;
                delegate*<void> function = (delegate*<void>)*last;
                *last = null;
                if (function != null)
                {
                    function();
                }
            }
        }
        finally
        {
            System.Runtime.InteropServices.Marshal.FreeHGlobal(new System.IntPtr(first));
            *begin = null;
            *end = null;
            *size = 0u;
            LeaveStartup();
        }
    }

    /// <summary>
    /// Registered by RegisterAtExit: gives back every node AddFacetNode pushed.
    /// </summary>
    internal unsafe static void FreeFacetNodes()
    {
        while (FacetListHead != null)
        {
            std._Fac_node* next = (std._Fac_node*)*(int*)FacetListHead;
            delete(FacetListHead, 8u);
            FacetListHead = next;
        }
    }

    /// <summary>
    /// The C runtime's exit processing without ending the process: flushes the open streams.
    /// </summary>
    internal static void _cexit()
    {
        CLibrary.fflush(System.IntPtr.Zero);
    }

    /// <summary>
    /// The module has a per-process part (the process at-exit list).
    /// </summary>
    internal static bool HasPerProcess()
    {
        return true;
    }

    /// <summary>
    /// The module has a native part (its native heap and statics).
    /// </summary>
    internal static bool HasNative()
    {
        return true;
    }

    /// <summary>
    /// The default domain's start: the native part, then the per-process part.
    /// </summary>
    internal static void InitializeDefaultDomain()
    {
        if (NeedsInitialization())
        {
            // The native initialisers run between these two states; the module's native heap
            // starts on first use, so there is nothing to run here.
            __scrt_current_native_startup_state = __scrt_native_startup_state.initializing;
            __scrt_current_native_startup_state = __scrt_native_startup_state.initialized;
            NativeInitialized = true;
            NativeInitializedByStart = true;
            _initatexit_m();
            PerProcessInitialized = true;
        }
    }

    /// <summary>
    /// The steps of InitializeLanguageSupport, each after the message that names it.
    /// </summary>
    internal unsafe static void RunLanguageSupportSteps(b.LanguageSupport* d)
    {
        OnDefaultAppDomainInitFailed(d);
        SetHandleTarget((GcRoot*)d, "The C++ module failed to load during appdomain initialization.\n");
        _initatexit_app_domain();
        PendingCount = 1;
        AppDomainInitialized = true;
        OnUnloadRegistrationFailed(d);
    }

    /// <summary>
    /// The default domain's end when the last domain goes.
    /// </summary>
    internal unsafe static void UninitializeDefaultDomain()
    {
        if (PerProcessInitialized || NativeInitialized)
        {
            ShutdownRuntime(null);
        }
    }
}
