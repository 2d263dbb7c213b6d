/*
 * Runs the Fill Blank Cells dialog on Host's sample sheet after a fresh install and load. Each run
 * selects a range as the user would and passes its local address to the form. A User action picks
 * a direction and presses Fill. The tests then compare the resulting A1:D6 text, the captions and
 * messages seen, the settings kept between openings, and the clipboard.
 */
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using AddinExpress.AddIns.xlFillBlankCells;
using Xunit;

namespace xlFillBlankCells.Tests
{
  /// <summary>
  /// The dialog on a sheet loaded through the add-in's own connection and startup. The licence
  /// gate sits before the dialog, so these tries begin behind it.
  /// </summary>
  public class FillBlankCellsFormTests
  {
    /// <summary>
    /// The dialog's caption, which User records before any message the dialog then shows.
    /// </summary>
    private const string Title = "Fill Blank Cells for Microsoft Excel";

    private static Excel._Application Loaded()
    {
      Host.Install();
      var excel = Host.Excel();
      Host.Load(excel);
      return excel;
    }

    /// <summary>Selects the address as the user does and opens the dialog as the add-in does.</summary>
    private static User Run(Excel._Application excel, string address, System.Action<Form> act)
    {
      ((Excel.Worksheet)excel.ActiveSheet).get_Range(address).Select();
      // The User is disposed when ShowDialog returns, which stops its timer; it is still returned
      // so that the caller can read Seen.
      var user = new User(act);
      using (user)
        new FillBlankCellsForm(((Excel.Range)excel.Selection).get_AddressLocal()).ShowDialog();
      return user;
    }

    [Fact]
    public void FillsTheBlanksOfTheSelectionFromAboveOrBelow()
    {
      var excel = Loaded();
      // Top to bottom copies down within A2:B6. Row 3 takes North,Pens, row 5 takes South,Ink, and
      // A6 takes South, while C and D keep their blanks.
      Run(excel, "A2:B6", User.Fill("rbTopToBottom"));
      Assert.Equal("Region,Item,Qty,Note;North,Pens,1,x;North,Pens,2,;South,Ink,,;South,Ink,4,y;South,Pads,,",
        Host.Cells(excel));

      excel = Loaded();
      // Bottom to top copies up. Row 3 takes South,Ink from row 4 and B5 takes Pads from row 6,
      // but A5 and A6 stay blank because there is no value below them.
      Run(excel, "A2:B6", User.Fill("rbBottomToTop"));
      Assert.Equal("Region,Item,Qty,Note;North,Pens,1,x;South,Ink,2,;South,Ink,,;,Pads,4,y;,Pads,,",
        Host.Cells(excel));
    }

    [Fact]
    public void LockedCellsOfAProtectedSheetAreLeftAndReported()
    {
      var excel = Loaded();
      var sheet = (Excel.Worksheet)excel.ActiveSheet;
      // The whole block is unlocked and only A3 is relocked before protection, so exactly one
      // blank of the selection cannot be written.
      sheet.get_Range("A1:D6").Locked = false;
      sheet.get_Range("A3").Locked = true;
      sheet.Protect();
      var user = Run(excel, "A2:B6", User.Fill("rbTopToBottom"));
      Assert.Equal(new[] { Title, "1 locked cell was not processed." }, user.Seen);
      // A3 keeps its blank while B3 still takes Pens.
      Assert.Equal("Region,Item,Qty,Note;North,Pens,1,x;,Pens,2,;South,Ink,,;South,Ink,4,y;South,Pads,,",
        Host.Cells(excel));
    }

    [Fact]
    public void ASelectionItCannotProcessGetsItsWarningAndNothingIsWritten()
    {
      var excel = Loaded();
      string before = Host.Cells(excel);
      var sheet = (Excel.Worksheet)excel.ActiveSheet;
      // Each case pairs an address with its expected warning. The first case's message names the
      // workbook Sheet1.csv, and the later cases are two areas, a single row, empty cells and a
      // block without blanks.
      var cases = new[]
      {
        new[] { "A2:B6", string.Format(Consts.msgWarningMultipleSheetsSelected, "Sheet1.csv") },
        new[] { "A2:A3,C2:C3", Consts.msgWarningRangeIsNotValid },
        new[] { "A3:B3", Consts.msgWarningRangeIsNotValid },
        new[] { "C6:D8", Consts.msgWarningRangeContainsNOData },
        new[] { "A1:B2", Consts.msgWarningRangeHasntBlanks },
      };
      foreach (var c in cases)
      {
        // A second sheet is added to the sheet selection only for the first case.
        if (c == cases[0])
          new Excel.Worksheet(excel.ActiveWorkbook, "Sheet2").Select(false);
        var user = Run(excel, c[0], User.Fill("rbTopToBottom"));
        // Reactivating the first sheet after each run makes Host.Cells read that sheet again.
        sheet.Activate();
        Assert.Equal(new[] { Title, c[1] }, user.Seen);
        // No case may write anything, so the cells must equal the snapshot taken before the loop.
        Assert.Equal(before, Host.Cells(excel));
      }
    }

    [Fact]
    public void DirectionAndPositionAreRememberedForTheNextOpening()
    {
      var excel = Loaded();
      // The first opening moves the form and picks bottom to top before pressing Fill; the second
      // opening only reads both back.
      Run(excel, "A2:B6", form =>
      {
        form.Location = new Point(123, 77);
        User.Fill("rbBottomToTop")(form);
      });
      bool fromBelow = false;
      Point location = Point.Empty;
      Run(excel, "A2:B6", form =>
      {
        fromBelow = ((RadioButton)form.Controls.Find("rbBottomToTop", true)[0]).Checked;
        location = form.Location;
      });
      Assert.True(fromBelow);
      Assert.Equal(new Point(123, 77), location);
    }

    [Fact]
    public void TheUsersClipboardIsTheSameAfterAFill()
    {
      var excel = Loaded();
      // Text put on the clipboard beforehand is expected to be unchanged after the fill.
      Clipboard.SetText("the user's text");
      Run(excel, "A2:B6", User.Fill("rbTopToBottom"));
      Assert.Equal("the user's text", Clipboard.GetText());
    }
  }
}
