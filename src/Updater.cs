using System.Runtime.InteropServices;

namespace ObteRex
{
    /// <summary>
    /// The native updater seen through its interface; the same object as the Updater.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 4)]
    internal struct IUpdaterManager { }

    /// <summary>
    /// What the updater reports to; UpdaterCallback implements it.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 4)]
    internal struct IUpdaterCallback { }
}

/// <summary>
/// +4 registered IUpdaterCallback, +8 status (-1 none, 0 stop, 1 cancel), +12 package URL
/// (std::string, UTF-8), +36 stop flag, +40 CDownloader.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 44)]
internal struct Updater { }

/// <summary>
/// The Report* functions deliver to UpdaterSingleton.Instance(), so it holds no state of its own.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct UpdaterCallback { }

/// <summary>
/// +0 bytes received so far (double), +7736 last response code.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 7740)]
internal struct CDownloader { }
