// The start: a short program that plays Excel's part, and no more, for the add-in as it is.
// Usage: ExcelHost <sheet.csv> <address to select>
using System;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using AddinExpress.MSO;
using AddinExpress.AddIns.Common.XL;
using Microsoft.Win32;

static class Program
{
  [STAThread]
  static int Main(string[] args)
  {
    if (args.Length != 2)
    {
      Console.Error.WriteLine("usage: ExcelHost <sheet.csv> <address>");
      return 2;
    }
    // As an installer does: call the add-in's COM register function.
    Assembly addin = typeof(AddinExpress.AddIns.xlFillBlankCells.AddinModule).Assembly;
    foreach (Type type in addin.GetTypes())
      foreach (MethodInfo method in type.GetMethods(BindingFlags.Public | BindingFlags.Static)
        .Where(m => m.IsDefined(typeof(ComRegisterFunctionAttribute), false)))
        method.Invoke(null, new object[] { type });

    // As Excel does: open the workbook, then load each add-in with LoadBehavior 3 by its ProgId.
    var excel = new Excel._Application();
    excel.Workbooks.Open(args[0]);
    ((Excel.Worksheet)excel.ActiveSheet).get_Range(args[1]).Select();
    using (RegistryKey addins = Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Office\Excel\Addins"))
      foreach (string progId in addins.GetSubKeyNames())
      {
        using (RegistryKey key = addins.OpenSubKey(progId))
          if (!Equals(key.GetValue("LoadBehavior"), 3))
            continue;
        Type type = addin.GetTypes().FirstOrDefault(t => string.Equals(Marshal.GenerateProgIdForType(t), progId, StringComparison.OrdinalIgnoreCase));
        if (type == null)
          continue;
        var module = (ADXAddinModule)Activator.CreateInstance(type);
        module.OnConnection(excel);
        module.OnStartupComplete();
        // The user presses the ribbon's Fill Blank Cells button.
        foreach (var button in module.GetContainer().Components.OfType<ADXRibbonButton>())
          button.PerformClick();
        module.OnBeginShutdown();
      }

    Excel.Range used = ((Excel.Worksheet)excel.ActiveSheet).UsedRange;
    for (int row = 1; row <= adxRangeUtils.RowsCount(used); row++)
      Console.WriteLine(string.Join(",", Enumerable.Range(1, adxRangeUtils.ColumnsCount(used))
        .Select(column => ((Excel.Range)used[row, column]).Value)));
    return 0;
  }
}
