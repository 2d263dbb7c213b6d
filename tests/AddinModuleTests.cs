/*
 * Checks the add-in module's life cycle against the Excel object and registry that Host builds.
 * Registration writes and removes the Excel add-in key, connection sets culture and skin, startup
 * handles unsupported versions and the first start, and shutdown writes the log. Most tests begin
 * with Host.Install, which clears the settings and registers afresh. Host.Load then calls
 * OnConnection followed by OnStartupComplete. Modal windows are caught by a User, whose Seen list
 * is compared with the expected texts.
 */
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using AddinExpress.AddIns.xlFillBlankCells;
using AddinExpress.MSO;
using DevExpress.LookAndFeel;
using Microsoft.Win32;
using Xunit;

namespace xlFillBlankCells.Tests
{
  public class AddinModuleTests
  {
    [Fact]
    public void RegisteringWritesTheExcelAddinKeyAndUnregisteringRemovesIt()
    {
      // Register is called directly rather than through Host.Install, so only the registration's
      // own writes are checked.
      AddinModule.AddinRegister(typeof(AddinModule));
      using (var key = Registry.CurrentUser.OpenSubKey(Host.AddinKey))
      {
        Assert.Equal("Fill Blank Cells for Microsoft Excel", key.GetValue("FriendlyName"));
        Assert.Equal("Fill Blank Cells for Microsoft Excel", key.GetValue("Description"));
        // The ExcelHost start loads only add-ins whose LoadBehavior equals the int 3, so the value
        // must be stored with that type.
        Assert.Equal(3, key.GetValue("LoadBehavior"));
      }
      AddinModule.AddinUnregister(typeof(AddinModule));
      // OpenSubKey returns null only when the key itself is gone, so unregistering must delete the
      // key and not just its values.
      Assert.Null(Registry.CurrentUser.OpenSubKey(Host.AddinKey));
    }

    [Fact]
    public void LoadingSetsCultureFromOfficeLanguageAndSkinFromVersionUnlessStartedByAutomation()
    {
      // Loading changes the thread's culture, so it is put back in finally; otherwise it would
      // carry into later tests on this thread.
      CultureInfo culture = Thread.CurrentThread.CurrentCulture;
      try
      {
        Host.Install();
        var excel = Host.Excel();
        // The culture assertion below expects this UI language ID to become de-DE; the install
        // language keeps its default.
        excel.LanguageSettings.UILanguageID = 1031;
        Host.Load(excel);
        Assert.Equal("de-DE", Thread.CurrentThread.CurrentCulture.Name);
        Assert.Equal("Ixnenex_MetroXL", UserLookAndFeel.Default.SkinName);

        // With a preset Black scheme and version 14.0, the skin is expected to follow the scheme
        // rather than the version.
        var module = new AddinModule { OfficeColorScheme = OfficeColorScheme.Black };
        module.OnConnection(Host.Excel("14.0"));
        Assert.Equal("Ixnenex_Black1", UserLookAndFeel.Default.SkinName);

        // The invariant culture is set first, so that the later check can tell whether the
        // automated load changed it.
        Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
        var automated = Host.Excel();
        // UserControl false marks Excel as started by automation. The German UI language is then
        // expected to be ignored, and the skin is expected to be Blue1.
        automated.UserControl = false;
        automated.LanguageSettings.UILanguageID = 1031;
        Host.Load(automated);
        Assert.Equal(CultureInfo.InvariantCulture, Thread.CurrentThread.CurrentCulture);
        Assert.Equal("Ixnenex_Blue1", UserLookAndFeel.Default.SkinName);
      }
      finally
      {
        Thread.CurrentThread.CurrentCulture = culture;
      }
    }

    [Fact]
    public void StartupOnAnUnsupportedExcelWarnsAndDisablesAllThreeButtons()
    {
      Host.Install();
      using (var user = new User())
      {
        // Version 8.0 is unsupported, so startup should show exactly one warning and disable all
        // three buttons that ButtonsEnabled finds on the ribbon and command bars.
        var module = Host.Load(Host.Excel("8.0"));
        Assert.Contains("does not support your Microsoft Office version", Assert.Single(user.Seen));
        Assert.Equal(new[] { false, false, false }, Host.ButtonsEnabled(module));
      }
    }

    [Fact]
    public void FirstStartShowsAboutAndTheFirstStartHelpTopicOnce()
    {
      // With firstStart true, Install writes no FirstStart value into Settings.
      Host.Install(firstStart: true);
      using (var user = new User())
      {
        Host.Load(Host.Excel());
        // The thread-error box comes first, then the About form; the help topic is checked through
        // the log's last line rather than through a window.
        Assert.Equal(new[] { Consts.msgAdxThreadError, "About Sample Tools Fill Blank Cells for Microsoft Excel" }, user.Seen);
        Assert.EndsWith(Consts.ProductHelpFilePath + " /first-start.html", Host.LogText().Trim());

        Host.Load(Host.Excel());
        // Install is not called between the two loads, so the count staying at two shows that the
        // first load cleared the first-start state.
        Assert.Equal(2, user.Seen.Count);
      }
    }

    [Fact]
    public void ButtonsFollowTheActiveSheetAndWindow()
    {
      Host.Install();
      var excel = Host.Excel();
      var module = Host.Load(excel);
      var worksheet = (Excel.Worksheet)excel.ActiveSheet;
      var chart = new Excel.Chart(excel.ActiveWorkbook, "Chart1");

      chart.Activate();
      Assert.All(Host.ButtonsEnabled(module), Assert.False);
      worksheet.Activate();
      Assert.All(Host.ButtonsEnabled(module), Assert.True);
      // Minimizing disables the buttons even with a worksheet active, and restoring enables them
      // again.
      excel.ActiveWindow.WindowState = Excel.XlWindowState.xlMinimized;
      Assert.All(Host.ButtonsEnabled(module), Assert.False);
      excel.ActiveWindow.WindowState = Excel.XlWindowState.xlNormal;
      Assert.All(Host.ButtonsEnabled(module), Assert.True);
      // Closing the workbook leaves no sheet, so the buttons end disabled.
      excel.ActiveWorkbook.Close();
      Assert.All(Host.ButtonsEnabled(module), Assert.False);
    }

    [Fact]
    public void OnExcel2010TheSkinFollowsTheOfficeColourScheme()
    {
      Host.Install();
      var module = Host.Load(Host.Excel("14.0"));
      // The skin is expected to change as soon as the scheme is set after load, with no
      // reconnection.
      module.OfficeColorScheme = OfficeColorScheme.Silver;
      Assert.Equal("Ixnenex_Silver1", UserLookAndFeel.Default.SkinName);
    }

    [Fact]
    public void ShutdownSavesTheLogBesideTheAddin()
    {
      Host.Install();
      string path = Path.Combine(Path.GetDirectoryName(typeof(AddinModule).Assembly.Location), "adxlog.txt");
      // The old log is deleted first, so the assertion cannot pass on a file left by an earlier
      // run.
      File.Delete(path);
      Host.Load(Host.Excel()).OnBeginShutdown();
      Assert.Contains(" #### AddinModule.OnAddinModuleAddinStartupComplete", File.ReadAllLines(path));
    }

    [Fact]
    public void AnErrorInAHandlerIsLoggedAndShowsNoMessageBox()
    {
      // Without its key the settings can't be read, so the startup handler throws.
      AddinModule.AddinUnregister(typeof(AddinModule));
      using (var user = new User())
      {
        Host.Load(Host.Excel());
        // The load itself does not throw; the error is expected as the log's last line, and Seen
        // stays empty.
        Assert.StartsWith(" #### OnAddinModuleOnError: ", Host.LogText().Trim().Split('\n').Last());
        Assert.Empty(user.Seen);
      }
    }
  }
}
