// Stand-in for the maker's shared libraries (AddinExpress.AddIns.Common, .Common.Windows):
// assembly and COM helpers, skin names, help, and the user's locale.
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using AddinExpress.MSO;
using AddinExpress.XL;

namespace AddinExpress.AddIns.Common
{
  public static class adxUtils
  {
    public static string GetAssemblyDirectory(Assembly assembly)
    {
      return Path.GetDirectoryName(assembly.Location);
    }

    /// <summary>Releases a COM object; anything else, null included, is left alone.</summary>
    public static void ReleaseComObject(object obj)
    {
      if (obj != null && Marshal.IsComObject(obj))
        Marshal.ReleaseComObject(obj);
    }
  }

  public static class adxSkinUtils
  {
    /// <summary>The add-in's skin for an Office colour scheme: Ixnenex_Blue1, Ixnenex_Silver1, Ixnenex_Black1.</summary>
    public static string GetSkinName(OfficeColorScheme scheme)
    {
      return "Ixnenex_" + scheme + "1";
    }
  }

  /// <summary>There is no help viewer here: a request is recorded in the log.</summary>
  public static class adxHtmlHelp
  {
    public static void ShowHelp(string helpFile, string topic)
    {
      Log.AddMessage("adxHtmlHelp.ShowHelp " + helpFile + " " + topic);
    }
  }
}

namespace AddinExpress.AddIns.Common.Windows
{
  public static class WinAPI
  {
    public static int GetUserDefaultLCID()
    {
      return CultureInfo.InstalledUICulture.LCID;
    }
  }
}
