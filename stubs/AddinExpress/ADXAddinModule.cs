// Stand-in for the Add-in Express framework's add-in module (AddinExpress.MSO): registration under
// Excel's add-in key, the calls Excel makes on a loaded add-in, and the error route of its handlers.
using System;
using System.ComponentModel;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Microsoft.Win32;

namespace AddinExpress.MSO
{
  public delegate void ADXEvents_EventHandler(object sender, EventArgs e);
  public delegate void ADXError_EventHandler(ADXErrorEventArgs e);
  public delegate void OfficeColorSchemeChanged_EventHandler(object sender, OfficeColorScheme theme);

  public enum OfficeColorScheme { Blue, Silver, Black }
  public enum ADXOfficeHostApp { ohaExcel }

  public class ADXErrorEventArgs : EventArgs
  {
    internal ADXErrorEventArgs(Exception error) { ADXError = error; }

    public Exception ADXError { get; private set; }
    public bool Handled { get; set; }
  }

  public class ADXAddinModule : Component
  {
    private OfficeColorScheme officeColorScheme = OfficeColorScheme.Blue;

    public static ADXAddinModule CurrentInstance { get; private set; }
    public object HostApplication { get; private set; }
    public string AddinName { get; set; }
    public string Description { get; set; }
    public string Namespace { get; set; }
    public ADXOfficeHostApp SupportedApps { get; set; }
    public bool RegisterForAllUsers { get; set; }

    public event ADXEvents_EventHandler AddinInitialize;
    public event ADXEvents_EventHandler AddinStartupComplete;
    public event ADXEvents_EventHandler AddinBeginShutdown;
    public event ADXError_EventHandler OnError;
    public event OfficeColorSchemeChanged_EventHandler OfficeColorSchemeChanged;

    /// <summary>The add-in's key under HKCU (or HKLM), named after its ProgId.</summary>
    public string RegistryKey
    {
      get { return KeyOf(GetType()); }
    }

    private static string KeyOf(Type t)
    {
      return @"Software\Microsoft\Office\Excel\Addins\" + ((ProgIdAttribute)Attribute.GetCustomAttribute(t, typeof(ProgIdAttribute))).Value;
    }

    /// <summary>Office's colour scheme; Office setting another one raises OfficeColorSchemeChanged.</summary>
    public OfficeColorScheme OfficeColorScheme
    {
      get { return officeColorScheme; }
      set
      {
        if (value == officeColorScheme)
          return;
        officeColorScheme = value;
        Call(() => { if (OfficeColorSchemeChanged != null) OfficeColorSchemeChanged(this, value); });
      }
    }

    public virtual IContainer GetContainer()
    {
      return Container;
    }

    public virtual void UninstallControls()
    {
    }

    protected static void ADXRegister(Type t)
    {
      using (var module = (ADXAddinModule)Activator.CreateInstance(t))
      using (var key = (module.RegisterForAllUsers ? Registry.LocalMachine : Registry.CurrentUser).CreateSubKey(KeyOf(t)))
      {
        key.SetValue("FriendlyName", module.AddinName);
        key.SetValue("Description", module.Description);
        key.SetValue("LoadBehavior", 3, RegistryValueKind.DWord);
      }
    }

    protected static void ADXUnregister(Type t)
    {
      using (var module = (ADXAddinModule)Activator.CreateInstance(t))
        (module.RegisterForAllUsers ? Registry.LocalMachine : Registry.CurrentUser).DeleteSubKeyTree(KeyOf(t), false);
    }

    /// <summary>Excel loads the add-in: it gets the host application, its Excel event components are connected, AddinInitialize is raised.</summary>
    public void OnConnection(object application)
    {
      CurrentInstance = this;
      HostApplication = application;
      foreach (var events in GetContainer().Components.OfType<ADXExcelAppEvents>())
        events.Connect(this, (Excel._Application)application);
      Raise(AddinInitialize);
    }

    public void OnStartupComplete()
    {
      Raise(AddinStartupComplete);
    }

    public void OnBeginShutdown()
    {
      Raise(AddinBeginShutdown);
    }

    private void Raise(ADXEvents_EventHandler handler)
    {
      Call(() => { if (handler != null) handler(this, EventArgs.Empty); });
    }

    /// <summary>Runs an add-in handler; what it throws goes to OnError, and is shown only when not handled there.</summary>
    internal void Call(Action handler)
    {
      try
      {
        handler();
      }
      catch (Exception e)
      {
        var args = new ADXErrorEventArgs(e);
        if (OnError != null)
          OnError(args);
        if (!args.Handled)
          MessageBox.Show(e.Message, AddinName, MessageBoxButtons.OK, MessageBoxIcon.Error);
      }
    }
  }
}
