/*
 * Drives the module's start and shutdown: its atexit lists, the process-exit handler, the startup
 * depth counter and lock, the facet node list and the failure path that runs cleanup. All of this
 * is static state shared by every test, so the constructor checks that the module is started and
 * resets the recorders, and Dispose tears down whatever is left and starts the module again.
 * RegisterOnAppDomainList adds a function to the app-domain list, and Entries counts the entries
 * of a list from its encoded bounds.
 */
using System;
using System.Collections.Generic;
using Xunit;

/// <summary>
/// These tests run and end the module's start; each leaves the module started again.
/// </summary>
[Collection("Module state")]
public unsafe class StartupTests : IDisposable
{
    /// <summary>
    /// Ran records the order the exit functions run in, and Count how many times Counter runs.
    /// </summary>
    private static readonly List<int> Ran = new List<int>();
    private static int Count;

    private static void First() { Ran.Add(1); }
    private static void Second() { Ran.Add(2); }
    private static void Counter() { Count++; }
    private static void Fail() { throw new InvalidOperationException("cleanup failed"); }

    public StartupTests()
    {
        // Both recorders are static, so they are reset for each test.
        Ran.Clear();
        Count = 0;
        Assert.True(Module1.IsInitialized());
    }

    /// <summary>
    /// Ends whatever is left of the module's start, then starts it as its static constructor does.
    /// </summary>
    public void Dispose()
    {
        // Teardown runs the app exit callback and shuts down the runtime, then resets the
        // app-domain count and the exit guard before initializing again.
        Module1._app_exit_callback();
        Module1.ShutdownRuntime(null);
        Module1.AppDomainCount = 0;
        Module1.ResetExitGuard();
        b.LanguageSupport languageSupport;
        // The GC handle is freed in finally, even if initialization throws.
        Module1.AllocateGcHandle(&languageSupport);
        try
        {
            Module1.InitializeLanguageSupport(&languageSupport);
            Module1.RegisterAtExit();
        }
        finally
        {
            Module1.FreeGcHandle(&languageSupport);
        }
    }

    private static void RegisterOnAppDomainList(delegate*<void> function)
    {
        fixed (uint* size = &Module1.__exit_list_size_app_domain)
        fixed (void** end = &Module1.__onexitend_app_domain)
        fixed (void** begin = &Module1.__onexitbegin_app_domain)
        {
            // The fixed statements pin the static fields so their addresses can be passed; 0 means
            // the function was registered.
            Assert.Equal(0, Module1._atexit_helper(function, size, (void***)end, (void***)begin));
        }
    }

    private static long Entries(void* begin, void* end)
    {
        // The bounds are stored encoded, so both are decoded before subtracting; the byte
        // difference divided by pointer size is the entry count.
        return ((long)Module1.DecodePointer(end) - (long)Module1.DecodePointer(begin)) / sizeof(void*);
    }

    [Fact]
    public void TheModuleStartsWhenTouched()
    {
        // After startup there is one app domain, one pending start, and an empty app-domain list
        // with room for 32 entries.
        Assert.Equal(__scrt_native_startup_state.initialized, Module1.__scrt_current_native_startup_state);
        Assert.False(Module1.NeedsInitialization());
        Assert.Equal(1, Module1.AppDomainCount);
        Assert.Equal(1, Module1.PendingCount);
        Assert.Equal(32u, Module1.__exit_list_size_app_domain);
        Assert.Equal(0L, Entries(Module1.__onexitbegin_app_domain, Module1.__onexitend_app_domain));
        // The facet list's cleanup is the process list's one entry.
        Assert.Equal(1L, Entries(Module1.__onexitbegin_m, Module1.__onexitend_m));
    }

    [Fact]
    public void AtExitFunctionsRunNewestFirstOnce()
    {
        // A null function is refused with -1.
        Assert.Equal(-1, Module1._atexit_m(null));
        Assert.Equal(0, Module1._atexit_m(&First));
        Assert.Equal(0, Module1._atexit_m(&Second));
        for (int i = 0; i < 40; i++)
        {
            Assert.Equal(0, Module1._atexit_m(&Counter));
        }
        // 2 + 40 registrations plus the one facet cleanup entry gives 43.
        Assert.Equal(43L, Entries(Module1.__onexitbegin_m, Module1.__onexitend_m));

        // The second callback runs nothing more, so Count is 40 rather than 80, and Second ran
        // before First.
        Module1._exit_callback();
        Module1._exit_callback();
        Assert.Equal(40, Count);
        Assert.Equal(new[] { 2, 1 }, Ran);
        Assert.True(Module1.HasStateObject());

        // The app exit callback drops the state object, after which registration returns -1.
        Module1._app_exit_callback();
        Assert.False(Module1.HasStateObject());
        Assert.Equal(-1, Module1._atexit_m(&First));
    }

    [Fact]
    public void ProcessExitRunsTheAppDomainListOnceThenShutsDown()
    {
        RegisterOnAppDomainList(&Counter);
        Module1.AddFacetNode((std._Facet_base*)0x1000);
        // Calling the handler twice runs Counter once and returns the module to uninitialized with
        // the facet list empty.
        Module1.OnProcessExit(null, EventArgs.Empty);
        Module1.OnProcessExit(null, EventArgs.Empty);
        Assert.Equal(1, Count);
        Assert.Equal(0, Module1.AppDomainCount);
        Assert.False(Module1.PerProcessInitialized || Module1.NativeInitialized);
        Assert.Equal(__scrt_native_startup_state.uninitialized, Module1.__scrt_current_native_startup_state);
        Assert.True(Module1.FacetListHead == null);
        Assert.True(Module1.NeedsInitialization());
    }

    [Fact]
    public void FailingCleanupKeepsBothExceptions()
    {
        RegisterOnAppDomainList(&Fail);
        Exception load = new Exception("load failed");
        // The cleanup failure does not hide the load failure: the load exception is the inner
        // exception, and the cleanup exception is the nested one.
        b.ModuleLoadExceptionHandlerException e = Assert.Throws<b.ModuleLoadExceptionHandlerException>(() => { Module1.ReleaseAfterFailure(null, load); });
        Assert.Same(load, e.InnerException);
        Assert.Equal("cleanup failed", e.NestedException.Message);
    }

    [Fact]
    public void StartupDepthNestsAndTheLockStaysUntilZero()
    {
        // Depth goes up one on entry and back down on leave, and the lock object stays the same
        // throughout.
        int depth = Module1.StartupDepth;
        object stateLock = Module1.GetStateLock();
        Assert.True(Module1.EnterStartup());
        Assert.Equal(depth + 1, Module1.StartupDepth);
        Assert.Same(stateLock, Module1.GetStateLock());
        Module1.LeaveStartup();
        Assert.Equal(depth, Module1.StartupDepth);
        Assert.Same(stateLock, Module1.GetStateLock());
    }

    [Fact]
    public void FacetNodesAreGivenBackByTheAtExitFunction()
    {
        Module1.AddFacetNode((std._Facet_base*)0x1000);
        Module1.AddFacetNode((std._Facet_base*)0x2000);
        // The newest node is at the head: its facet pointer is at +4, and its +0 link points to
        // the older node.
        Assert.Equal(0x2000, *(int*)((nint)Module1.FacetListHead + 4));
        Assert.Equal(0x1000, *(int*)(*(int*)Module1.FacetListHead + 4));
        Module1.FreeFacetNodes();
        Assert.True(Module1.FacetListHead == null);
    }

    [Fact]
    public void SmallPiecesOfTheStart()
    {
        int token = typeof(Module1).GetMethod("IsInitialized", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).MetadataToken;
        // The method's metadata token is resolved into a callable function pointer.
        delegate*<bool> isInitialized = (delegate*<bool>)Module1.ResolveFunctionPointer((delegate*<void*>)token);
        Assert.True(isInitialized());

        byte[] bytes = new byte[16];
        new Random(7).NextBytes(bytes);
        fixed (byte* guid = bytes)
        {
            // ToGuid gives the same value that Guid's byte-array constructor reads from the same
            // 16 bytes.
            Assert.Equal(new Guid(bytes), Module1.ToGuid((_GUID*)guid));
        }

        try
        {
            // Reasons 0 and 1 are not safe for managed code; 2, 3 and uint.MaxValue are.
            foreach (uint reason in new uint[] { 0u, 1u })
            {
                Module1.__scrt_native_dllmain_reason = reason;
                Assert.False(Module1.__scrt_is_safe_for_managed_code());
            }
            foreach (uint reason in new uint[] { 2u, 3u, uint.MaxValue })
            {
                Module1.__scrt_native_dllmain_reason = reason;
                Assert.True(Module1.__scrt_is_safe_for_managed_code());
            }
        }
        finally
        {
            // Restored so that later tests see the reason as uint.MaxValue.
            Module1.__scrt_native_dllmain_reason = uint.MaxValue;
        }
    }
}
