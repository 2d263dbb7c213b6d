/*
 * Drives the add-in's command through its single ribbon button after a normal Host load and checks
 * which gate stops it: the licence check, protected view or an unsupported Excel version. Each
 * test compares the order of the windows a User records, and the first also checks that the cells
 * of A1:D6 are unchanged.
 */
using System.Linq;
using AddinExpress.AddIns.xlFillBlankCells;
using AddinExpress.MSO;
using Xunit;

namespace xlFillBlankCells.Tests
{
  /// <summary>The ribbon button; the toolbar button and the menu item call the same handler.</summary>
  public class CommandTests
  {
    /// <summary>
    /// User records a form without message text by its caption, so the trial form is matched by
    /// this text.
    /// </summary>
    private const string TrialForm = "Sample Tools Fill Blank Cells for Microsoft Excel - Trial";

    private static void Click(AddinModule module)
    {
      // Single fails the test unless the module has exactly one ribbon button.
      Host.Find<ADXRibbonButton>(module).Single().PerformClick();
    }

    [Fact]
    public void WithoutTheLicenceComponentTheCommandStopsAtTheLicenceGate()
    {
      Host.Install();
      var excel = Host.Excel();
      ((Excel.Worksheet)excel.ActiveSheet).get_Range("A2:B6").Select();
      string before = Host.Cells(excel);
      using (var user = new User())
      {
        var module = Host.Load(excel);
        Click(module);
        // The first click is expected to show the thread-error box and trial form twice over, and
        // a later click only once.
        Assert.Equal(new[] { Consts.msgAdxThreadError, TrialForm, Consts.msgAdxThreadError, TrialForm }, user.Seen);
        Assert.Equal(before, Host.Cells(excel));

        user.Seen.Clear();
        Click(module);
        Assert.Equal(new[] { Consts.msgAdxThreadError, TrialForm }, user.Seen);
      }
    }

    [Fact]
    public void InProtectedViewTheCommandShowsOnlyItsMessage()
    {
      Host.Install();
      var excel = Host.Excel();
      // Making the active window the protected view window puts Excel into protected view for the
      // add-in.
      excel.ActiveProtectedViewWindow = excel.ActiveWindow;
      using (var user = new User())
      {
        Click(Host.Load(excel));
        Assert.Equal(new[] { Consts.msgProtectViewMode }, user.Seen);
      }
    }

    [Fact]
    public void OnAnUnsupportedExcelTheCommandShowsOnlyTheVersionWarning()
    {
      Host.Install();
      var excel = Host.Excel("8.0");
      using (var user = new User())
      {
        var module = Host.Load(excel);
        ((Excel.Worksheet)excel.ActiveSheet).Activate();
        // Startup already showed the version warning, so the list is cleared to count only what
        // the click shows.
        user.Seen.Clear();
        Click(module);
        Assert.Contains("does not support your Microsoft Office version", Assert.Single(user.Seen));
      }
    }
  }
}
