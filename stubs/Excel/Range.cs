// Stand-in for Excel's object model (the Excel interop namespace): worksheets that hold values,
// and ranges of one or more rectangular areas on them. The stand-in holds values only, no formulas.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;

namespace Excel
{
  public class Worksheet : Sheet
  {
    internal const int RowsCount = 1048576;
    internal readonly Dictionary<(int, int), object> values = new Dictionary<(int, int), object>();
    internal readonly HashSet<(int, int)> unlocked = new HashSet<(int, int)>();
    internal Range selection;

    public Worksheet(Workbook book, string name) : base(book, name)
    {
      selection = get_Range("A1");
    }

    public bool ProtectContents { get; private set; }

    public void Protect()
    {
      ProtectContents = true;
    }

    /// <summary>The block from the first to the last cell that holds a value.</summary>
    public Range UsedRange
    {
      get
      {
        if (values.Count == 0)
          return get_Range("A1");
        int top = values.Keys.Min(k => k.Item1), left = values.Keys.Min(k => k.Item2);
        return new Range(this, 'c', Rectangle.FromLTRB(left, top,
          values.Keys.Max(k => k.Item2) + 1, values.Keys.Max(k => k.Item1) + 1));
      }
    }

    /// <summary>Resolves an A1 address such as "B2", "$A$1:$B$5" or "A1:A3,C1:C3".</summary>
    public Range get_Range(string address)
    {
      var areas = new List<Rectangle>();
      foreach (string area in address.Split(','))
      {
        var corners = Regex.Matches(area.ToUpperInvariant(), @"\$?([A-Z]+)\$?(\d+)").Cast<Match>()
          .Select(m => new Point(m.Groups[1].Value.Aggregate(0, (n, letter) => n * 26 + letter - 'A' + 1),
            int.Parse(m.Groups[2].Value))).ToList();
        if (corners.Count == 0)
          throw new COMException("The address is not valid: " + address);
        areas.Add(Rectangle.FromLTRB(corners.Min(p => p.X), corners.Min(p => p.Y),
          corners.Max(p => p.X) + 1, corners.Max(p => p.Y) + 1));
      }
      return new Range(this, 'c', areas.ToArray());
    }
  }

  public class Areas : List<Range> { }

  /// <summary>
  /// Each area is a rectangle whose X and Y are the first column and row (1-based). A range seen
  /// through Columns ('C') is indexed by column; otherwise ('c') by row and column.
  /// </summary>
  public class Range
  {
    internal readonly Worksheet sheet;
    internal readonly Rectangle[] areas;
    private readonly char kind;

    internal Range(Worksheet sheet, char kind, params Rectangle[] areas)
    {
      this.sheet = sheet;
      this.kind = kind;
      this.areas = areas;
    }

    internal IEnumerable<(int, int)> CellKeys()
    {
      return areas.SelectMany(a => Enumerable.Range(a.Y, a.Height)
        .SelectMany(row => Enumerable.Range(a.X, a.Width).Select(column => (row, column))));
    }

    public Range Cells { get { return new Range(sheet, 'c', areas); } }
    public Range Columns { get { return new Range(sheet, 'C', areas); } }
    public Areas Areas
    {
      get
      {
        var result = new Areas();
        result.AddRange(areas.Select(a => new Range(sheet, 'c', a)));
        return result;
      }
    }

    public Range EntireColumn
    {
      get { return new Range(sheet, 'c', areas.Select(a => new Rectangle(a.X, 1, a.Width, Worksheet.RowsCount)).ToArray()); }
    }

    /// <summary>Cells[row, column] of the first area, or Columns[column, Type.Missing].</summary>
    public object this[object RowIndex, object ColumnIndex]
    {
      get
      {
        Rectangle a = areas[0];
        if (kind == 'C')
          return new Range(sheet, 'c', new Rectangle(a.X + Convert.ToInt32(RowIndex) - 1, a.Y, 1, a.Height));
        return new Range(sheet, 'c', new Rectangle(a.X + Convert.ToInt32(ColumnIndex) - 1, a.Y + Convert.ToInt32(RowIndex) - 1, 1, 1));
      }
    }

    /// <summary>True or false when all cells agree, else null, as in Excel.</summary>
    public object Locked
    {
      get
      {
        var states = CellKeys().Select(k => !sheet.unlocked.Contains(k)).Distinct().ToList();
        return states.Count == 1 ? (object)states[0] : null;
      }
      set
      {
        foreach (var key in CellKeys())
        {
          if ((bool)value)
            sheet.unlocked.Remove(key);
          else
            sheet.unlocked.Add(key);
        }
      }
    }

    public object HasFormula { get { return false; } }

    /// <summary>
    /// Reads the first cell; writing sets every cell, and fails on a locked cell of a protected
    /// sheet, as in Excel.
    /// </summary>
    public object Value
    {
      get
      {
        object value;
        sheet.values.TryGetValue((areas[0].Y, areas[0].X), out value);
        return value;
      }
      set
      {
        foreach (var key in CellKeys())
        {
          if (sheet.ProtectContents && !sheet.unlocked.Contains(key))
            throw new COMException("The cell that you are trying to change is protected and therefore read-only.");
          if (value == null || "".Equals(value))
            sheet.values.Remove(key);
          else
            sheet.values[key] = value;
        }
      }
    }

    public string get_AddressLocal()
    {
      return string.Join(",", areas.Select(a => a.Width == 1 && a.Height == 1 ? CellAddress(a.X, a.Y)
        : CellAddress(a.X, a.Y) + ":" + CellAddress(a.Right - 1, a.Bottom - 1)));
    }

    private static string CellAddress(int column, int row)
    {
      string letters = "";
      for (; column > 0; column = (column - 1) / 26)
        letters = (char)('A' + (column - 1) % 26) + letters;
      return "$" + letters + "$" + row;
    }

    public void Select()
    {
      sheet.selection = this;
    }
  }
}
