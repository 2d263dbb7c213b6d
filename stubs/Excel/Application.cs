// Stand-in for Excel's object model (the Excel interop namespace): a plain in-memory Excel that
// holds workbooks of values. Only the members that the add-in, the other stand-ins and the dialog
// call; host actions keep Excel's names and raise the events that Excel raises.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace Excel
{
  public enum XlWindowState { xlMaximized = -4137, xlMinimized = -4140, xlNormal = -4143 }
  public enum XlMousePointer { xlDefault = -4143, xlNorthwestArrow = 1, xlWait = 2, xlIBeam = 3 }

  public class _Application
  {
    public bool UserControl { get; set; } = true;
    public string Version { get; set; } = "16.0";
    public Office.LanguageSettings LanguageSettings { get; } = new Office.LanguageSettings();
    public Workbooks Workbooks { get; }
    public XlMousePointer Cursor { get; set; } = XlMousePointer.xlDefault;
    /// <summary>False while Excel shows its own status text.</summary>
    public object StatusBar { get; set; } = false;
    /// <summary>The window of a workbook open in Protected View; null when there is none.</summary>
    public object ActiveProtectedViewWindow { get; set; }
    public Workbook ActiveWorkbook { get; internal set; }
    public Window ActiveWindow { get { return ActiveWorkbook == null ? null : ActiveWorkbook.Window; } }
    public object ActiveSheet { get { return ActiveWindow == null ? null : ActiveWindow.ActiveSheet; } }
    public object Selection { get { var sheet = ActiveSheet as Worksheet; return sheet == null ? null : sheet.selection; } }

    public event Action<object> SheetActivate;
    public event Action<Workbook, Window> WindowActivate;
    public event Action<Workbook, Window> WindowDeactivate;
    public event Action<Workbook, Window> WindowResize;

    public _Application()
    {
      Workbooks = new Workbooks(this);
    }

    internal void OnSheetActivate(object sheet) { if (SheetActivate != null) SheetActivate(sheet); }
    internal void OnWindowActivate(Workbook book) { if (WindowActivate != null) WindowActivate(book, book.Window); }
    internal void OnWindowDeactivate(Workbook book) { if (WindowDeactivate != null) WindowDeactivate(book, book.Window); }
    internal void OnWindowResize(Workbook book) { if (WindowResize != null) WindowResize(book, book.Window); }
  }

  public class Workbooks
  {
    private readonly _Application app;
    internal readonly List<Workbook> list = new List<Workbook>();

    internal Workbooks(_Application app) { this.app = app; }

    public int Count { get { return list.Count; } }

    /// <summary>
    /// Opens a CSV file as Excel does: one worksheet named after the file, a cell a field, numbers
    /// as doubles, empty fields left blank. The new workbook becomes the active one.
    /// </summary>
    public Workbook Open(string Filename)
    {
      var book = new Workbook(app, Path.GetFileName(Filename));
      var sheet = new Worksheet(book, Path.GetFileNameWithoutExtension(Filename));
      string[] lines = File.ReadAllLines(Filename);
      for (int row = 0; row < lines.Length; row++)
      {
        string[] fields = lines[row].Split(',');
        for (int column = 0; column < fields.Length; column++)
        {
          double number;
          if (double.TryParse(fields[column], NumberStyles.Float, CultureInfo.InvariantCulture, out number))
            sheet.values[(row + 1, column + 1)] = number;
          else if (fields[column].Length > 0)
            sheet.values[(row + 1, column + 1)] = fields[column];
        }
      }
      list.Add(book);
      book.Window.ActiveSheet = sheet;
      book.Window.SelectedSheets.Add(sheet);
      app.ActiveWorkbook = book;
      app.OnWindowActivate(book);
      return book;
    }
  }

  public class Workbook
  {
    internal readonly _Application app;
    internal readonly Window Window;

    public string Name { get; private set; }

    internal Workbook(_Application app, string name)
    {
      this.app = app;
      Name = name;
      Window = new Window(this);
    }

    /// <summary>Closing a workbook deactivates its window first, then the next workbook is activated.</summary>
    public void Close()
    {
      app.OnWindowDeactivate(this);
      app.Workbooks.list.Remove(this);
      app.ActiveWorkbook = app.Workbooks.Count > 0 ? app.Workbooks.list[app.Workbooks.Count - 1] : null;
      if (app.ActiveWorkbook != null)
        app.OnWindowActivate(app.ActiveWorkbook);
    }
  }

  public class Window
  {
    private readonly Workbook book;
    private XlWindowState windowState = XlWindowState.xlNormal;

    internal Window(Workbook book) { this.book = book; }

    public object ActiveSheet { get; internal set; }
    public List<object> SelectedSheets { get; } = new List<object>();

    public XlWindowState WindowState
    {
      get { return windowState; }
      set { windowState = value; book.app.OnWindowResize(book); }
    }
  }

  /// <summary>What worksheets and chart sheets share: activation and selection in the window.</summary>
  public abstract class Sheet
  {
    internal readonly Workbook book;

    public string Name { get; private set; }

    protected Sheet(Workbook book, string name)
    {
      this.book = book;
      Name = name;
    }

    public void Activate()
    {
      Select(true);
    }

    /// <summary>Replace false adds the sheet to the selected group, as Ctrl+click on a sheet tab does.</summary>
    public void Select(bool Replace)
    {
      if (!Replace)
      {
        book.Window.SelectedSheets.Add(this);
        return;
      }
      book.Window.SelectedSheets.Clear();
      book.Window.SelectedSheets.Add(this);
      book.Window.ActiveSheet = this;
      book.app.OnSheetActivate(this);
    }
  }

  public class Chart : Sheet
  {
    public Chart(Workbook book, string name) : base(book, name) { }
  }
}
