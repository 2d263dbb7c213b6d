using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using AddinExpress.AddIns.xlFillBlankCells;
using AddinExpress.MSO;
using Microsoft.Win32;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace xlFillBlankCells.Tests
{
  /// <summary>Plays Excel's part as the start does: registers the add-in, opens a sheet and loads the add-in.</summary>
  static class Host
  {
    public const string AddinKey = @"Software\Microsoft\Office\Excel\Addins\xlFillBlankCells.AddinModule";
    public const string Sheet = "Region,Item,Qty,Note\nNorth,Pens,1,x\n,,2,\nSouth,Ink,,\n,,4,y\n,Pads,,";

    public static Excel._Application Excel(string version = "16.0", string csv = Sheet)
    {
      var app = new Excel._Application { Version = version };
      string path = Path.Combine(Path.GetTempPath(), "Sheet1.csv");
      File.WriteAllText(path, csv);
      app.Workbooks.Open(path);
      return app;
    }

    /// <summary>A fresh install: settings cleared, the add-in registered, FirstStart as given.</summary>
    public static void Install(bool firstStart = false)
    {
      Registry.CurrentUser.DeleteSubKeyTree(Consts.ADXRegistryKey, false);
      AddinModule.AddinUnregister(typeof(AddinModule));
      AddinModule.AddinRegister(typeof(AddinModule));
      if (!firstStart)
        using (var settings = Registry.CurrentUser.CreateSubKey(AddinKey + @"\Settings"))
          settings.SetValue("FirstStart", 0, RegistryValueKind.DWord);
    }

    public static AddinModule Load(Excel._Application app)
    {
      var module = new AddinModule();
      module.OnConnection(app);
      module.OnStartupComplete();
      return module;
    }

    public static T[] Find<T>(AddinModule module)
    {
      return module.GetContainer().Components.OfType<T>().ToArray();
    }

    public static bool[] ButtonsEnabled(AddinModule module)
    {
      return Find<ADXRibbonButton>(module).Select(b => b.Enabled)
        .Concat(Find<ADXCommandBarButton>(module).Select(b => b.Enabled)).ToArray();
    }

    /// <summary>A1:D6 of the active sheet, rows split by ';'.</summary>
    public static string Cells(Excel._Application app)
    {
      var range = ((Excel.Worksheet)app.ActiveSheet).get_Range("A1:D6");
      return string.Join(";", Enumerable.Range(1, 6).Select(row => string.Join(",",
        Enumerable.Range(1, 4).Select(column => ((Excel.Range)range[row, column]).Value))));
    }

    public static string LogText()
    {
      string path = Path.GetTempFileName();
      AddinExpress.XL.Log.Save(path);
      return File.ReadAllText(path);
    }
  }

  /// <summary>
  /// Stands in for the user at the modal windows: records each one (a message box by its text,
  /// a form by its caption), lets the test act on it, then closes it.
  /// </summary>
  sealed class User : IDisposable
  {
    public readonly List<string> Seen = new List<string>();
    private readonly HashSet<Form> handled = new HashSet<Form>();
    private readonly Timer timer = new Timer { Interval = 50 };

    public User(Action<Form> act = null)
    {
      timer.Tick += (sender, e) =>
      {
        foreach (Form form in Application.OpenForms.Cast<Form>().Where(f => f.Modal && f.Visible).ToList())
        {
          if (!handled.Add(form))
            continue;
          FieldInfo text = form.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
          Seen.Add(text != null ? (string)text.GetValue(form) : form.Text);
          // Posted, so that a window the action opens is met by the next tick.
          form.BeginInvoke((Action)(() =>
          {
            if (act != null)
              act(form);
            form.Close();
          }));
        }
      };
      timer.Start();
    }

    /// <summary>At the Fill Blank Cells dialog: choose the direction and press Fill.</summary>
    public static Action<Form> Fill(string direction)
    {
      return form =>
      {
        if (!(form is FillBlankCellsForm))
          return;
        ((RadioButton)form.Controls.Find(direction, true)[0]).Checked = true;
        ((Button)form.Controls.Find("btnFill", true)[0]).PerformClick();
      };
    }

    public void Dispose()
    {
      timer.Dispose();
    }
  }
}
