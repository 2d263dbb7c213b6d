// Stand-in for DevExpress (not served here): a plain WinForms message box, and the skin manager and
// look-and-feel objects, which keep the registered skin assemblies and the current skin name.
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Windows.Forms;

namespace DevExpress.XtraEditors
{
  public static class XtraMessageBox
  {
    public static DialogResult Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
    {
      return MessageBox.Show(text, caption, buttons, icon);
    }
  }
}

namespace DevExpress.Skins
{
  public class SkinManager
  {
    public static readonly SkinManager Default = new SkinManager();

    public List<Assembly> Assemblies { get; } = new List<Assembly>();

    public void RegisterAssembly(Assembly assembly)
    {
      if (!Assemblies.Contains(assembly))
        Assemblies.Add(assembly);
    }
  }
}

namespace DevExpress.LookAndFeel
{
  public class UserLookAndFeel
  {
    public static readonly UserLookAndFeel Default = new UserLookAndFeel();

    public string SkinName { get; set; }

    public void SetSkinStyle(string skinName)
    {
      SkinName = skinName;
    }
  }

  /// <summary>The application-wide look and feel: it stands for UserLookAndFeel.Default.</summary>
  public class DefaultLookAndFeel : Component
  {
    public DefaultLookAndFeel(IContainer container)
    {
      container.Add(this);
    }

    public UserLookAndFeel LookAndFeel
    {
      get { return UserLookAndFeel.Default; }
    }
  }
}

namespace DevExpress.UserSkins
{
  /// <summary>Marks the assembly that holds the Ixnenex skins.</summary>
  public class IxnenexSP
  {
  }
}
