/*
 * A dialog that fills blank cells in the selection from the nearest value above or below, per
 * column. The constructor restores the last direction and window position from
 * AddinModule.CurrentInstance.Reg, and closing the form saves the position back there. The Fill
 * button passes the chosen direction to FillBlankCells. FillBlankCells first reads every cell into
 * two arrays and runs all checks, and only then writes. The values it copies come from that first
 * read, not from the cells it has just written.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using AddinExpress.AddIns.Common;
using AddinExpress.AddIns.Common.XL;

namespace AddinExpress.AddIns.xlFillBlankCells
{
  /// <summary>
  /// Fills the blank cells of the selection, column by column, with the last value met above them
  /// (TopToBottom) or below them (BottomToTop). Blanks before the first value stay blank.
  /// </summary>
  public class FillBlankCellsForm : Form
  {
    /// <summary>
    /// A local address text, resolved against whatever sheet is active when Fill is pressed, not
    /// when the form is built.
    /// </summary>
    private readonly string address;
    private GroupBox gbDirection;
    private RadioButton rbTopToBottom;
    private RadioButton rbBottomToTop;
    private Button btnFill;
    private Button btnCancel;

    /// <summary>
    /// The address is the local address of the selection on the active sheet. The direction and
    /// the position are those of the last use.
    /// </summary>
    public FillBlankCellsForm(string address)
    {
      this.address = address;
      InitializeComponent();
      adxRegistry reg = AddinModule.CurrentInstance.Reg;
      if (reg.LatestReplicateDirection == ReplicateDirection.BottomToTop)
        this.rbBottomToTop.Checked = true;
      else
        this.rbTopToBottom.Checked = true;
      // A stored position of 0,0 counts as none, so a form last closed at exactly 0,0 opens
      // centred again.
      if (reg.FillBlankCellsFormX != 0 || reg.FillBlankCellsFormY != 0)
      {
        // Without Manual, the CenterScreen set in InitializeComponent would override this Location
        // when the form is shown.
        this.StartPosition = FormStartPosition.Manual;
        this.Location = new Point(reg.FillBlankCellsFormX, reg.FillBlankCellsFormY);
      }
    }

    /// <summary>
    /// btnFill carries DialogResult.OK, so a modally shown form closes once btnFill_Click returns,
    /// even after a warning.
    /// </summary>
    private void InitializeComponent()
    {
      this.gbDirection = new System.Windows.Forms.GroupBox();
      this.rbTopToBottom = new System.Windows.Forms.RadioButton();
      this.rbBottomToTop = new System.Windows.Forms.RadioButton();
      this.btnFill = new System.Windows.Forms.Button();
      this.btnCancel = new System.Windows.Forms.Button();
      this.gbDirection.SuspendLayout();
      this.SuspendLayout();
      // 
      // gbDirection
      // 
      this.gbDirection.Controls.Add(this.rbTopToBottom);
      this.gbDirection.Controls.Add(this.rbBottomToTop);
      this.gbDirection.Location = new System.Drawing.Point(12, 12);
      this.gbDirection.Name = "gbDirection";
      this.gbDirection.Size = new System.Drawing.Size(276, 72);
      this.gbDirection.Text = "Fill blank cells with the value";
      // 
      // rbTopToBottom
      // 
      this.rbTopToBottom.AutoSize = true;
      this.rbTopToBottom.Location = new System.Drawing.Point(12, 20);
      this.rbTopToBottom.Name = "rbTopToBottom";
      this.rbTopToBottom.Text = "from the cell above";
      // 
      // rbBottomToTop
      // 
      this.rbBottomToTop.AutoSize = true;
      this.rbBottomToTop.Location = new System.Drawing.Point(12, 44);
      this.rbBottomToTop.Name = "rbBottomToTop";
      this.rbBottomToTop.Text = "from the cell below";
      // 
      // btnFill
      // 
      this.btnFill.DialogResult = System.Windows.Forms.DialogResult.OK;
      this.btnFill.Location = new System.Drawing.Point(132, 95);
      this.btnFill.Name = "btnFill";
      this.btnFill.Size = new System.Drawing.Size(75, 23);
      this.btnFill.Text = "Fill";
      this.btnFill.Click += new System.EventHandler(this.btnFill_Click);
      // 
      // btnCancel
      // 
      this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.btnCancel.Location = new System.Drawing.Point(213, 95);
      this.btnCancel.Name = "btnCancel";
      this.btnCancel.Size = new System.Drawing.Size(75, 23);
      this.btnCancel.Text = "Cancel";
      // 
      // FillBlankCellsForm
      // 
      this.AcceptButton = this.btnFill;
      this.CancelButton = this.btnCancel;
      this.ClientSize = new System.Drawing.Size(300, 130);
      this.Controls.Add(this.gbDirection);
      this.Controls.Add(this.btnFill);
      this.Controls.Add(this.btnCancel);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "FillBlankCellsForm";
      this.ShowInTaskbar = false;
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
      this.Text = Consts.ProductName;
      this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.FillBlankCellsForm_FormClosed);
      this.gbDirection.ResumeLayout(false);
      this.gbDirection.PerformLayout();
      this.ResumeLayout(false);
    }

    private Excel._Application ExcelApp
    {
      get { return AddinModule.CurrentInstance.ExcelApp; }
    }

    /// <summary>
    /// Runs on every close, whether by Fill, Cancel or the title bar, so the position is saved in
    /// each case.
    /// </summary>
    private void FillBlankCellsForm_FormClosed(object sender, FormClosedEventArgs e)
    {
      AddinModule.CurrentInstance.Reg.FillBlankCellsFormX = this.Location.X;
      AddinModule.CurrentInstance.Reg.FillBlankCellsFormY = this.Location.Y;
    }

    /// <summary>The form closes after Fill, whether the selection was filled or got a warning.</summary>
    private void btnFill_Click(object sender, EventArgs e)
    {
      FillBlankCells(this.rbBottomToTop.Checked ? ReplicateDirection.BottomToTop : ReplicateDirection.TopToBottom);
    }

    private static void ShowWarning(string text)
    {
      DevExpress.XtraEditors.XtraMessageBox.Show(text, Consts.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
    }

    /// <summary>
    /// Reads the cell's Value through a late-bound call that is given the English (1033) culture.
    /// </summary>
    private static object GetValue(Excel.Range cell)
    {
      return cell.GetType().InvokeMember("Value", BindingFlags.GetProperty, null, cell, null,
        adxExcelUtils.Application.EnglishCulture);
    }

    /// <summary>
    /// Reads the whole selection and checks it before anything is written: one sheet selected, one
    /// block of at least two rows, some data, some blank cell. A blank has no formula and an empty
    /// value.
    /// </summary>
    private void FillBlankCells(ReplicateDirection direction)
    {
      Excel.Window window = null;
      Excel.Workbook book = null;
      Excel.Worksheet sheet = null;
      Excel.Range rng = null;
      Excel.Areas areas = null;
      try
      {
        window = ExcelApp.ActiveWindow;
        // Several grouped sheets are refused, and the warning names the active workbook.
        if (window.SelectedSheets.Count > 1)
        {
          book = ExcelApp.ActiveWorkbook;
          ShowWarning(String.Format(Consts.msgWarningMultipleSheetsSelected, book.Name));
          return;
        }
        rng = adxRangeUtils.RangeByAddressLocal(this.address);
        areas = rng.Areas;
        int rows = adxRangeUtils.RowsCount(rng);
        // A selection of several areas or a single row is refused before any cell is read.
        if (areas.Count != 1 || rows < 2)
        {
          ShowWarning(Consts.msgWarningRangeIsNotValid);
          return;
        }
        int columns = adxRangeUtils.ColumnsCount(rng);
        object[,] values = new object[rows, columns];
        bool[,] blanks = new bool[rows, columns];
        bool hasData = false, hasBlanks = false;
        for (int row = 0; row < rows; row++)
          for (int column = 0; column < columns; column++)
          {
            Excel.Range cell = rng[row + 1, column + 1] as Excel.Range;
            try
            {
              values[row, column] = GetValue(cell);
              // A formula cell is never blank, even when it shows "", and a cell holding a space
              // is not blank either.
              blanks[row, column] = !(bool)cell.HasFormula &&
                (values[row, column] == null || "".Equals(values[row, column]));
              hasData |= !blanks[row, column];
              hasBlanks |= blanks[row, column];
            }
            finally
            {
              adxUtils.ReleaseComObject(cell);
            }
          }
        if (!hasData)
        {
          ShowWarning(Consts.msgWarningRangeContainsNOData);
          return;
        }
        if (!hasBlanks)
        {
          ShowWarning(Consts.msgWarningRangeHasntBlanks);
          return;
        }

        // The sheet is kept so that ProtectContents can be checked for each cell about to be
        // written.
        sheet = ExcelApp.ActiveSheet as Excel.Worksheet;
        int lockedCells = 0;
        // The clipboard is saved before writing, and the finally block restores it even if a write
        // throws.
        ClipboardDataSaver.Save();
        try
        {
          ExcelApp.StatusBar = Consts.StatusBarReplicating;
          for (int column = 0; column < columns; column++)
          {
            // Resetting per column keeps values from spilling into the next column. Blanks met
            // before any value are left as they are.
            object lastValue = null;
            for (int step = 0; step < rows; step++)
            {
              // With 4 rows and BottomToTop, steps 0 to 3 visit rows 3, 2, 1 and 0. A column of A,
              // blank, blank, B, blank becomes A A A B B top to bottom, and A B B B blank bottom
              // to top.
              int row = direction == ReplicateDirection.TopToBottom ? step : rows - 1 - step;
              if (!blanks[row, column])
              {
                // A formula cell whose value is empty sets lastValue to null, so the blanks after
                // it stay blank until the next value.
                lastValue = values[row, column];
                continue;
              }
              if (lastValue == null)
                continue;
              Excel.Range cell = rng[row + 1, column + 1] as Excel.Range;
              try
              {
                // A locked cell on a protected sheet can't be written: it is counted and reported.
                if (sheet.ProtectContents && (bool)cell.Locked)
                  lockedCells++;
                else
                  cell.GetType().InvokeMember("Value", BindingFlags.SetProperty, null, cell,
                    new object[] { lastValue }, adxExcelUtils.Application.EnglishCulture);
              }
              finally
              {
                adxUtils.ReleaseComObject(cell);
              }
            }
          }
        }
        finally
        {
          // Setting the status bar to false hands it back to Excel. This runs even when the fill
          // fails part way.
          ExcelApp.StatusBar = false;
          ClipboardDataSaver.Restore();
        }
        AddinModule.CurrentInstance.Reg.LatestReplicateDirection = direction;
        // The format receives the count, a plural ending and a verb: 1 gives "" and "was", 3 gives
        // "s" and "were".
        if (lockedCells > 0)
          DevExpress.XtraEditors.XtraMessageBox.Show(String.Format(Consts.TextLockedCells, lockedCells,
            lockedCells == 1 ? "" : "s", lockedCells == 1 ? "was" : "were"),
            Consts.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Information);
      }
      finally
      {
        // Each local COM reference is released here, whichever return was taken. Those never
        // reached are still null.
        adxUtils.ReleaseComObject(areas);
        adxUtils.ReleaseComObject(rng);
        adxUtils.ReleaseComObject(sheet);
        adxUtils.ReleaseComObject(book);
        adxUtils.ReleaseComObject(window);
      }
    }
  }
}
