// Members whose issues are not done yet: each throws until its issue lands.
internal partial class Module1
{
    internal static int xa;
    internal static bool wx, wz, xg, xd, rw;
    internal static __scrt_native_startup_state __scrt_current_native_startup_state;
    internal static uint __scrt_native_dllmain_reason = uint.MaxValue;
    internal unsafe static delegate*<void>* xq;
    internal unsafe static delegate*<void>* xu;
    internal static uint AtExitCapacity;
    internal unsafe static std._Fac_node* xx;

    internal static void aqi(object value)
    {
        throw new System.NotImplementedException();
    }

    internal static object aqj()
    {
        throw new System.NotImplementedException();
    }

    internal static void aqk()
    {
        throw new System.NotImplementedException();
    }

    internal unsafe static int _atexit_m(delegate*<void> func)
    {
        throw new System.NotImplementedException();
    }

    internal static void _exit_callback()
    {
        throw new System.NotImplementedException();
    }

    internal static void _app_exit_callback()
    {
        throw new System.NotImplementedException();
    }

    internal static void aqv()
    {
        throw new System.NotImplementedException();
    }

    internal static void _cexit()
    {
        throw new System.NotImplementedException();
    }

    internal static bool apb()
    {
        throw new System.NotImplementedException();
    }

    internal static bool apc()
    {
        throw new System.NotImplementedException();
    }

    internal static void apf()
    {
        throw new System.NotImplementedException();
    }

    internal unsafe static void apt(b.LanguageSupport* d)
    {
        throw new System.NotImplementedException();
    }

    internal static void apw()
    {
        throw new System.NotImplementedException();
    }

    internal unsafe static Updater* ame()
    {
        throw new System.NotImplementedException();
    }

    internal unsafe static void amn(Updater* d)
    {
        throw new System.NotImplementedException();
    }

    internal unsafe static void aml(Updater* d)
    {
        throw new System.NotImplementedException();
    }
}
