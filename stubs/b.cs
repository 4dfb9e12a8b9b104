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
internal struct ie { }

internal enum __scrt_native_startup_state
{
    uninitialized = 0,
    initializing,
    initialized
}
