// Members whose issues are not done yet: each throws until its issue lands.
internal partial class Module1
{
    internal static bool rw;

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
