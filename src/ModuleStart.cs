internal partial class Module1
{
    /// <summary>
    /// The module's start, as a C++/CLI module has it: language support loads, then the facet
    /// list's cleanup goes on the process at-exit list.
    /// </summary>
    [System.Security.SecuritySafeCritical]
    unsafe static Module1()
    {
        b.LanguageSupport languageSupport;
        AllocateGcHandle(&languageSupport);
        try
        {
            InitializeLanguageSupport(&languageSupport);
            RegisterAtExit();
        }
        finally
        {
            FreeGcHandle(&languageSupport);
        }
    }
}
