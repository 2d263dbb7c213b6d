// Stand-in for the Office interop namespace (Office): only what the add-in calls, the
// language settings of the stand-in Excel application.
namespace Office
{
  public enum MsoAppLanguageID { msoLanguageIDInstall = 1, msoLanguageIDUI = 2 }

  public class LanguageSettings
  {
    public int UILanguageID = 1033;
    public int InstallLanguageID = 1033;

    public int get_LanguageID(MsoAppLanguageID id)
    {
      return id == MsoAppLanguageID.msoLanguageIDUI ? UILanguageID : InstallLanguageID;
    }
  }
}
