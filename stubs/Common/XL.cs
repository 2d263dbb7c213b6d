// Stand-in for the maker's shared Excel library (AddinExpress.AddIns.Common.XL): the Excel
// version and culture, and range and worksheet helpers over the stand-in Excel.
using System;
using System.Globalization;
using System.Linq;
using Excel;

namespace AddinExpress.AddIns.Common.XL
{
  public enum ExcelVersion { evOLD, ev2000, ev2002, ev2003, ev2007, ev2010, ev2013, ev2016 }

  public static class adxExcelUtils
  {
    public static void Initialize(_Application app)
    {
      Application.excelApp = app;
    }

    public static class Application
    {
      public static _Application excelApp { get; internal set; }

      /// <summary>From the major version: 9 is Excel 2000, 14 Excel 2010, 16 and later 2016; before 9 is evOLD.</summary>
      public static ExcelVersion appVersion
      {
        get
        {
          int major = int.Parse(excelApp.Version.Split('.')[0], CultureInfo.InvariantCulture);
          if (major < 9)
            return ExcelVersion.evOLD;
          if (major >= 16)
            return ExcelVersion.ev2016;
          return new[] { ExcelVersion.ev2000, ExcelVersion.ev2002, ExcelVersion.ev2003, ExcelVersion.ev2007,
            ExcelVersion.ev2007, ExcelVersion.ev2010, ExcelVersion.ev2013 }[major - 9];
        }
      }

      public static CultureInfo EnglishCulture { get { return new CultureInfo(1033); } }
      public static CultureInfo excelCulture { get { return new CultureInfo(excelApp.LanguageSettings.get_LanguageID(Office.MsoAppLanguageID.msoLanguageIDUI)); } }
      public static string ProductName { get { return "Microsoft Excel"; } }
      public static string ProductVersion { get { return excelApp.Version; } }
      public static string ProductServicePack { get { return string.Empty; } }
      public static bool Is64bit { get { return Environment.Is64BitProcess; } }
    }
  }

  public static class adxRangeUtils
  {
    public static bool IsSingleCellRange(Range range)
    {
      return range.CellKeys().Count() == 1;
    }

    public static int RowsCount(Range range)
    {
      return range.areas[0].Height;
    }

    public static int ColumnsCount(Range range)
    {
      return range.areas[0].Width;
    }

    public static object RangeOffset(Range range, int rowOffset, int columnOffset)
    {
      var area = range.areas[0];
      area.Offset(columnOffset, rowOffset);
      return new Range(range.sheet, 'c', area);
    }

    public static bool SameRange(Range first, Range second)
    {
      return first.sheet == second.sheet && first.areas.SequenceEqual(second.areas);
    }

    /// <summary>Resolves a local address on the active sheet; null when that is no worksheet.</summary>
    public static Range RangeByAddressLocal(string address)
    {
      var sheet = adxExcelUtils.Application.excelApp.ActiveSheet as Worksheet;
      return sheet == null ? null : sheet.get_Range(address);
    }

    public static void RangeSelect(Range range)
    {
      range.Select();
    }
  }

  public static class adxWorksheetUtils
  {
    public static bool IsWorksheet(object sheet)
    {
      return sheet is Worksheet;
    }
  }
}
