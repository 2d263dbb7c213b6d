/*
 * Puts one "Fill Blank Cells" command into Excel in three places: a ribbon button on a shared tab,
 * a toolbar button and an item in a popup on the worksheet menu bar. All three lead to
 * DoButtonClick, which checks the Excel version and Protected View, shows the trial form when due,
 * and opens FillBlankCellsForm on the local address of the current range selection. Initialization
 * switches the thread culture to Excel's UI language, sets up the Excel helpers and applies a
 * skin. Startup completion creates the registry helper that ShowHelpAbout reads. NextCell and
 * restoreLatestCell carry a temporary placeholder from ModifyLatestCell to RestoreLatestCell
 * around the dialog, and sheet and window events enable or disable the three buttons.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using DevExpress.XtraEditors;

using System.ComponentModel;
using System.Drawing;
using AddinExpress.MSO;
using AddinExpress.XL;
using AddinExpress.AddIns.Common;
using AddinExpress.AddIns.Common.XL;
using System.Threading;
using System.Globalization;

namespace AddinExpress.AddIns.xlFillBlankCells
{
  [ProgId("xlFillBlankCells.AddinModule")]
  [Guid("4A6C0100-E054-4D3B-BA35-B560A64BA9D3")]
  public class AddinModule : ADXAddinModule
  {
    public int excelVersion = 0;
    /// <summary>
    /// Registry helper built from the module's registry key in AddinModule_AddinStartupComplete; it
    /// stays null until then, and ShowHelpAbout reads FirstStart through it.
    /// </summary>
    internal adxRegistry Reg;
    /// <summary>
    /// Holds the thread culture as it was before AddinModule_AddinInitialize replaced it with
    /// Excel's UI culture.
    /// </summary>
    private CultureInfo OldCulture = null;
    private ADXCommandBar cmdIxnenexMenu;
    private ADXCommandBarPopup cmdIxnenexPopupMenu;
    private ADXCommandBarPopup cmdIxnenexToolboxPopupMenu;
    private ADXCommandBarButton mbReplicate;
    private CultureInfo newCulture;
    private ADXExcelTaskPanesManager ExcelTaskPanesManager;

    private ADXRibbonTab adxRibbonTab;
    private ADXRibbonGroup rgReplicate;
    private ADXRibbonButton rbReplicate;
    internal DevExpress.LookAndFeel.DefaultLookAndFeel defaultLookAndFeel;
    private ADXCommandBar adxCommandBar;
    private ADXCommandBarButton cbReplicate;
    private ADXExcelAppEvents adxExcelEvents;
    private ImageList imageList32;
    private ImageList imageList16;
    private System.ComponentModel.IContainer components;

    public AddinModule()
    {
      Application.EnableVisualStyles();

      // Registers the custom skin assembly before InitializeComponent assigns defaultLookAndFeel a
      // skin name from it.
      DevExpress.Skins.SkinManager.
            Default.RegisterAssembly(typeof(DevExpress.UserSkins.IxnenexSP).Assembly);

      InitializeComponent();
      // Please add any initialization code to the AddinInitialize event handler

      //some sample initializations
      this.RegisterForAllUsers = false; //you can allow your Addin to be accessible for All Users

    }

    /// <summary>
    /// The toolbar button and the menu button both subscribe cbReplicate_Click, and the ribbon
    /// button uses rbReplicate_OnClick, so every entry point ends in DoButtonClick. The Excel sheet
    /// and window events and the add-in lifecycle events are wired here as well.
    /// </summary>
    private void InitializeComponent()
    {
      components = new System.ComponentModel.Container();
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AddinModule));
            this.ExcelTaskPanesManager = new AddinExpress.XL.ADXExcelTaskPanesManager(this.components);
            this.adxRibbonTab = new AddinExpress.MSO.ADXRibbonTab(this.components);
            this.rgReplicate = new AddinExpress.MSO.ADXRibbonGroup(this.components);
            this.rbReplicate = new AddinExpress.MSO.ADXRibbonButton(this.components);
            this.imageList32 = new System.Windows.Forms.ImageList(this.components);
            this.defaultLookAndFeel = new DevExpress.LookAndFeel.DefaultLookAndFeel(this.components);
            this.adxCommandBar = new AddinExpress.MSO.ADXCommandBar(this.components);
            this.cbReplicate = new AddinExpress.MSO.ADXCommandBarButton(this.components);
            this.imageList16 = new System.Windows.Forms.ImageList(this.components);
            this.adxExcelEvents = new AddinExpress.MSO.ADXExcelAppEvents(this.components);
            this.cmdIxnenexMenu = new AddinExpress.MSO.ADXCommandBar(this.components);
            this.cmdIxnenexPopupMenu = new AddinExpress.MSO.ADXCommandBarPopup(this.components);
            this.cmdIxnenexToolboxPopupMenu = new AddinExpress.MSO.ADXCommandBarPopup(this.components);
            this.mbReplicate = new AddinExpress.MSO.ADXCommandBarButton(this.components);
            this.ExcelTaskPanesManager.SetOwner(this);

      // 
      // adxRibbonTab
      // 
            this.adxRibbonTab.Caption = "IxneNex.com Toolbox";
            this.adxRibbonTab.Controls.Add(this.rgReplicate);
            this.adxRibbonTab.Id = "IXNENEX-TOOLBOX.TAB";
            this.adxRibbonTab.Ribbons = AddinExpress.MSO.ADXRibbons.adxrbExcelWorkbook;
            this.adxRibbonTab.Shared = true;
      // 
      // rgReplicate
      // 
            this.rgReplicate.Caption = "Filling Blanks";
            this.rgReplicate.Controls.Add(this.rbReplicate);
            this.rgReplicate.Id = "IXNENEX-TOOLBOX.TAB.GROUPS.FILLBLANKCELLS";
            this.rgReplicate.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.rgReplicate.Ribbons = AddinExpress.MSO.ADXRibbons.adxrbExcelWorkbook;
      // 
      // rbReplicate
      // 
            this.rbReplicate.Caption = "Fill Blank Cells";
            this.rbReplicate.Id = "IXNENEX-TOOLBOX.RIBBON.FILLBLANKCELLS";
            this.rbReplicate.Image = 0;
            this.rbReplicate.ImageList = this.imageList32;
            this.rbReplicate.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.rbReplicate.Ribbons = AddinExpress.MSO.ADXRibbons.adxrbExcelWorkbook;
            this.rbReplicate.ScreenTip = "Fill Blank Cells for Microsoft Excel";
            this.rbReplicate.Size = AddinExpress.MSO.ADXRibbonXControlSize.adxRibbonXControlSizeLarge;
            this.rbReplicate.OnClick += new AddinExpress.MSO.ADXRibbonOnAction_EventHandler(this.rbReplicate_OnClick);
      // 
      // imageList32
      // 
            this.imageList32.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList32.ImageStream")));
            this.imageList32.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList32.Images.SetKeyName(0, "fillblanks32.png");
            // 
            // defaultLookAndFeel
            // 
            this.defaultLookAndFeel.LookAndFeel.SkinName = "Ixnenex_Blue1";
            // 
            // adxCommandBar
            // 
            this.adxCommandBar.CommandBarName = "IxneNex.com Toolbox";
            this.adxCommandBar.CommandBarTag = "45c7454e-aea1-4346-8705-a26f1eadf0cd";
            this.adxCommandBar.Controls.Add(this.cbReplicate);
            this.adxCommandBar.SupportedApps = AddinExpress.MSO.ADXOfficeHostApp.ohaExcel;
            this.adxCommandBar.UpdateCounter = 37;
            // 
            // cbReplicate
            // 
            this.cbReplicate.BeginGroup = true;
            this.cbReplicate.Caption = "Fill Blank Cells for Excel";
            this.cbReplicate.ControlTag = "5450b52f-c572-48cb-9e8f-dd8cd8cf74b3";
            this.cbReplicate.Image = 0;
            this.cbReplicate.ImageList = this.imageList16;
            this.cbReplicate.ImageTransparentColor = System.Drawing.Color.Fuchsia;
            this.cbReplicate.Style = AddinExpress.MSO.ADXMsoButtonStyle.adxMsoButtonIcon;
            this.cbReplicate.TooltipText = "Fill Blank Cells for Microsoft Excel";
            this.cbReplicate.UpdateCounter = 27;
            this.cbReplicate.Click += new AddinExpress.MSO.ADXClick_EventHandler(this.cbReplicate_Click);
            // 
            // imageList16
            // 
            this.imageList16.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList16.ImageStream")));
            this.imageList16.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList16.Images.SetKeyName(0, "fillblanks16.png");
            // 
            // adxExcelEvents
            // 
            this.adxExcelEvents.SheetActivate += new AddinExpress.MSO.ADXHostActiveObject_EventHandler(this.OnExcelEventsSheetActivate);
            this.adxExcelEvents.WindowResize += new AddinExpress.MSO.ADXHostWindow_EventHandler(this.OnExcelEventsWindowResize);
            this.adxExcelEvents.WindowActivate += new AddinExpress.MSO.ADXHostWindow_EventHandler(this.OnExcelEventsWindowActivate);
            this.adxExcelEvents.WindowDeactivate += new AddinExpress.MSO.ADXHostWindow_EventHandler(this.OnExcelEventsWindowDeactivate);
            // 
            // cmdIxnenexMenu
            // 
            this.cmdIxnenexMenu.CommandBarName = "Worksheet Menu Bar";
            this.cmdIxnenexMenu.CommandBarTag = "661a92fb-9659-4d26-9dd3-fb59316b7dcc";
            this.cmdIxnenexMenu.Controls.Add(this.cmdIxnenexPopupMenu);
            this.cmdIxnenexMenu.SupportedApps = AddinExpress.MSO.ADXOfficeHostApp.ohaExcel;
            this.cmdIxnenexMenu.UpdateCounter = 12;
            // 
            // cmdIxnenexPopupMenu
            // 
            this.cmdIxnenexPopupMenu.AfterID = 30010;
            this.cmdIxnenexPopupMenu.Caption = "IxneNex.com";
            this.cmdIxnenexPopupMenu.Controls.Add(this.cmdIxnenexToolboxPopupMenu);
            this.cmdIxnenexPopupMenu.ControlTag = "IXNENEX.ADDINS.TOOLBAR";
            this.cmdIxnenexPopupMenu.UpdateCounter = 4;
            // 
            // cmdIxnenexToolboxPopupMenu
            // 
            this.cmdIxnenexToolboxPopupMenu.Caption = "IxneNex.com Toolbox";
            this.cmdIxnenexToolboxPopupMenu.Controls.Add(this.mbReplicate);
            this.cmdIxnenexToolboxPopupMenu.ControlTag = "G=5/OG=10";
            this.cmdIxnenexToolboxPopupMenu.UpdateCounter = 3;
            // 
            // mbReplicate
            // 
            this.mbReplicate.Caption = "Fill Blank Cells for Excel";
            this.mbReplicate.ControlTag = "3911c169-16f0-47e3-b531-4cf43b759fa9";
            this.mbReplicate.Image = 0;
            this.mbReplicate.ImageList = this.imageList16;
            this.mbReplicate.ImageTransparentColor = System.Drawing.Color.Fuchsia;
            this.mbReplicate.Style = AddinExpress.MSO.ADXMsoButtonStyle.adxMsoButtonIconAndCaption;
            this.mbReplicate.UpdateCounter = 8;
            this.mbReplicate.Click += new AddinExpress.MSO.ADXClick_EventHandler(this.cbReplicate_Click);
            // 
            // AddinModule
            // 
            this.AddinName = "Fill Blank Cells for Microsoft Excel";
            this.Description = "Fill Blank Cells for Microsoft Excel";
            this.Namespace = "http://schemas.add-in-express.com/excel/customui";
            this.SupportedApps = AddinExpress.MSO.ADXOfficeHostApp.ohaExcel;
            this.AddinInitialize += new AddinExpress.MSO.ADXEvents_EventHandler(this.AddinModule_AddinInitialize);
            this.AddinStartupComplete += new AddinExpress.MSO.ADXEvents_EventHandler(this.AddinModule_AddinStartupComplete);
            this.AddinBeginShutdown += new AddinExpress.MSO.ADXEvents_EventHandler(this.AddinModule_AddinBeginShutdown);
            this.OnError += new AddinExpress.MSO.ADXError_EventHandler(this.AddinModule_OnError);
            this.OfficeColorSchemeChanged += new AddinExpress.MSO.OfficeColorSchemeChanged_EventHandler(this.AddinModule_OfficeColorSchemeChanged);

    }

    /// <summary>
    /// Creates the component container on first request if InitializeComponent has not set it.
    /// </summary>
    public override IContainer GetContainer()
    {
      if (components == null)
        components = new Container();
      return components;
    }

    /// <summary>
    /// COM registration and unregistration are handed straight to the base module.
    /// </summary>
    [ComRegisterFunction]
    public static void AddinRegister(Type t)
    {
      ADXRegister(t);
    }

    [ComUnregisterFunction]
    public static void AddinUnregister(Type t)
    {
      ADXUnregister(t);
    }

    public override void UninstallControls()
    {
      base.UninstallControls();
    }

    #region Properties
    public static AddinModule CurrentInstance
    {
      get { return ADXAddinModule.CurrentInstance as AddinModule; }
    }

    public Excel._Application ExcelApp
    {
      get
      {
        return HostApplication as Excel._Application;
      }
    }
    #endregion

    #region Runtime
    internal bool IsProtectedView()
    {
      var ret = false;

      try
      {
        // Reads ActiveProtectedViewWindow late-bound by name. A non-null result means a Protected
        // View window is active; that object is released at once because only its presence
        // matters.
        var isProtected = this.ExcelApp.GetType().InvokeMember("ActiveProtectedViewWindow", System.Reflection.BindingFlags.GetProperty, null, this.ExcelApp, null);
        if (isProtected != null)
        {
          ret = true;
          System.Runtime.InteropServices.Marshal.ReleaseComObject(isProtected);
        }
      }
      catch
      {
      }

      return ret;
    }

    private void ChangeSkin()
    {
      Log.AddMessage(" #### AddinModule.ChangeSkin");
      // Versions newer than 2010 always get one fixed skin; older versions map the current Office
      // color scheme to a skin name.
      if (adxExcelUtils.Application.appVersion > ExcelVersion.ev2010)
      {
        DevExpress.LookAndFeel.UserLookAndFeel.Default.SetSkinStyle("Ixnenex_MetroXL");
        return;
      }

      DevExpress.LookAndFeel.UserLookAndFeel.Default.SetSkinStyle(adxSkinUtils.GetSkinName(OfficeColorScheme));
    }
    public bool CheckForSupportedExcelVersion()
    {
      Log.AddMessage(" #### AddinModule.CheckForSupportedExcelVersion");
      // Only evOLD is rejected. The warning shows the running assembly's version, and a false
      // return makes startup disable the buttons and makes a click stop.
      if (adxExcelUtils.Application.appVersion == ExcelVersion.evOLD)
      {
        string assemblyVersion = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString();
        DevExpress.XtraEditors.XtraMessageBox.Show(String.Format(Consts.msgNotSupportVersion,
          Consts.ProductName, assemblyVersion),
          Consts.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
        return (false);
      }
      return (true);

    }

    private void DisposeAddinComponents()
    {
      Log.AddMessage(" #### AddinModule.DisposeAddinComponents");
      // Shutdown only logs and writes the accumulated log to adxlog.txt in the product directory.
      Log.Save(System.IO.Path.Combine(Consts.ProductDirectory, "adxlog.txt"));
    }
    private void ShowHelpAbout()
    {
      Log.AddMessage(" #### AddinModule.ShowHelpAbout");
      if (Reg.FirstStart)
      {
        // The flag is cleared before the about form and the help page open.
        Reg.FirstStart = false;

        using (AdxThreadInfo AInfo = new AdxThreadInfo())
        {
          AInfo.ShowAboutForm();
        }

        adxHtmlHelp.ShowHelp(Consts.ProductHelpFilePath, "/first-start.html");
      }
    }

    /// <summary>
    /// Limits the trial reminder to one display per session of this module.
    /// </summary>
    bool TrialFormShown = false;
    private void ShowTrialForm()
    {
      if (TrialFormShown)
      {
        return;
      }
      using (AdxThreadInfo AInfo = new AdxThreadInfo())
      {
        // Shown only for an unactivated copy with 15 or fewer trial days left. For example, 20
        // days shows nothing, while 10 days shows the form once and later clicks skip it.
        if (!AInfo.ActivatedVersion && AInfo.TrialDays <= 15)
        {
          AInfo.ShowTrialForm();
          TrialFormShown = true;
        }
      }
    }

    #endregion Runtime

    #region Events

    private void AddinModule_AddinBeginShutdown(object sender, System.EventArgs e)
    {
      // Shutdown work runs only when the host is Excel.
      if (ExcelApp == null)
        return;
      DisposeAddinComponents();
    }

    private void AddinModule_AddinInitialize(object sender, System.EventArgs e)
    {
      if (ExcelApp == null)
        return;
      // When Excel is not under user control, neither the culture, the Excel helpers nor the skin
      // are set up.
      if (!ExcelApp.UserControl)
        return;

      this.OldCulture = System.Threading.Thread.CurrentThread.CurrentCulture;
      // The culture comes from Excel's UI language ID; for example, LCID 1033 gives en-US for the
      // thread.
      newCulture = new CultureInfo(ExcelApp.LanguageSettings.
          get_LanguageID (Office.MsoAppLanguageID.msoLanguageIDUI));
      System.Threading.Thread.CurrentThread.CurrentCulture = newCulture;

      adxExcelUtils.Initialize(ExcelApp);
      ChangeSkin();
    }

    private void AddinModule_AddinStartupComplete(object sender, System.EventArgs e)
    {
      if (ExcelApp == null)
        return;
      if (!ExcelApp.UserControl)
        return;

      Log.AddMessage(" #### AddinModule.OnAddinModuleAddinStartupComplete");

      // Reg is created before the version check, so ShowHelpAbout can always use it once startup
      // has passed this point.
      this.Reg = new adxRegistry(CurrentInstance.RegistryKey);

      if (!CheckForSupportedExcelVersion())
      {
        // On an unsupported version all three buttons are disabled and the first-start help is
        // skipped.
        SetButtonsEnabled(false);
        return;
      }

      //not show, now only first time
      ShowHelpAbout();

    }

    private void AddinModule_OfficeColorSchemeChanged(object sender, OfficeColorScheme theme)
    {
      if (ExcelApp == null)
        return;
      Log.AddMessage(" #### AddinModule.OnAddinModuleOfficeColorSchemeChanged");

      ChangeSkin();
    }

    private void AddinModule_OnError(ADXErrorEventArgs e)
    {
      // Errors are marked handled and only their message is logged.
      e.Handled = true;
      AddinExpress.XL.Log.AddException(" #### OnAddinModuleOnError", e.ADXError.Message);
    }
    private void SetButtonsEnabled(bool AEnabled)
    {
      this.rbReplicate.Enabled = AEnabled;
      this.cbReplicate.Enabled = AEnabled;
      this.mbReplicate.Enabled = AEnabled;
    }

    private void rbReplicate_OnClick(object sender, IRibbonControl control, bool pressed)
    {
      DoButtonClick();
    }
    private void cbReplicate_Click(object sender)
    {
      DoButtonClick();
    }
    private void mbReplicate_Click(object sender)
    {
      DoButtonClick();
    }

    /// <summary>
    /// The version check comes first, so unsupported Office versions never see the trial form or
    /// the dialog. Protected View comes next: it gets its message and nothing else.
    /// </summary>
    private void DoButtonClick()
    {
      if (!CheckForSupportedExcelVersion())
      {
        return;
      }
      if (IsProtectedView())
      {
        DevExpress.XtraEditors.XtraMessageBox.Show(Consts.msgProtectViewMode,
          Consts.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
        return;
      }
      // The reminder appears at most once, but ShowMainDialog still blocks the dialog when the
      // trial has expired.
      ShowTrialForm();
      ShowMainDialog();
    }

    /// <summary>
    /// The cell one row below the selection's bottom-right cell. It is set in ModifyLatestCell and
    /// released and cleared in RestoreLatestCell.
    /// </summary>
    Excel.Range NextCell = null;
    /// <summary>
    /// True only when ModifyLatestCell wrote a placeholder into NextCell that RestoreLatestCell
    /// must clear.
    /// </summary>
    private bool restoreLatestCell = false;
    /// <summary>
    /// For a multi-cell range, picks the bottom-right cell by row and column count and the cell
    /// below it. For example, A1:C10 gives C10 and then C11; a single-cell range changes nothing.
    /// </summary>
    private void ModifyLatestCell(Excel.Range ARange)
    {
      restoreLatestCell = false;
      Excel.Range cells = null;
      Excel.Range LatestCell = null;
      Excel.Worksheet excelSheet = null;
      if (!adxRangeUtils.IsSingleCellRange(ARange))
      {
        try
        {
          excelSheet = ExcelApp.ActiveSheet as Excel.Worksheet;
          cells = ARange.Cells;
          if (cells != null)
          {
            LatestCell = cells[adxRangeUtils.RowsCount(cells),
                adxRangeUtils.ColumnsCount(cells)] as Excel.Range;
            if (LatestCell != null)
            {
              NextCell = adxRangeUtils.RangeOffset(LatestCell, 1, 0) as Excel.Range;
              if (NextCell != null)
              {
                // A locked cell on a protected sheet cannot be written, so it is left alone and no
                // restore is flagged.
                if ((bool)NextCell.Locked && excelSheet.ProtectContents)
                {
                  return;
                }
                if (!((bool)NextCell.HasFormula))
                {
                  // Value is read and written late-bound with the English culture, and a null read
                  // means the cell is empty. Formula cells are skipped.
                  if (NextCell.GetType().InvokeMember("Value", System.Reflection.BindingFlags.GetProperty,
                  null, NextCell, null, adxExcelUtils.Application.EnglishCulture) == null)
                  {
                    NextCell.GetType().InvokeMember("Value", System.Reflection.BindingFlags.SetProperty,
                      null, NextCell, new Object[] { " " }, adxExcelUtils.Application.EnglishCulture);
                    restoreLatestCell = true;
                  }
                }
              }
            }
          }
        }
        finally
        {
          // Releases the sheet, the cells and the bottom-right cell, but not NextCell, which
          // RestoreLatestCell still needs.
          if (excelSheet != null)
          {
            Marshal.ReleaseComObject(excelSheet);
          }
          excelSheet = null;
          if (cells != null)
          {
            Marshal.ReleaseComObject(cells);
          }
          cells = null;
          if (LatestCell != null)
          {
            Marshal.ReleaseComObject(LatestCell);
          }
          LatestCell = null;
        }
      }
    }

    /// <summary>
    /// Clears the placeholder only if one was written, and releases NextCell in every case. Each
    /// ModifyLatestCell call therefore needs this call afterwards.
    /// </summary>
    private void RestoreLatestCell()
    {
      try
      {
        if (NextCell != null && restoreLatestCell)
        {
          NextCell.GetType().InvokeMember("Value", System.Reflection.BindingFlags.SetProperty,
                  null, NextCell, new Object[] { "" }, adxExcelUtils.Application.EnglishCulture);
        }
      }
      finally
      {
        if (NextCell != null)
        {
          Marshal.ReleaseComObject(NextCell);
        }
        NextCell = null;
      }
    }

    /// <summary>
    /// Returns false when the selection's first column covers an entire worksheet column. For
    /// example, B:B gives false and ShowMainDialog shows its warning, while B2:B50 gives true. Only
    /// the first column is checked.
    /// </summary>
    private bool CheckForFullColumns(Excel.Range SelectedRange)
    {
      Excel.Range sel = null;
      Excel.Range column = null;
      Excel.Range entireColumn = null;
      try
      {
        sel = SelectedRange.Columns;
        column = sel[1, Type.Missing] as Excel.Range;
        entireColumn = column.EntireColumn;
        if (adxRangeUtils.SameRange(column, entireColumn))
        {
          return false;
        }
      }
      finally
      {
        if (sel != null)
        {
          Marshal.ReleaseComObject(sel);
        }
        sel = null;
        if (column != null)
        {
          Marshal.ReleaseComObject(column);
        }
        column = null;
        if (entireColumn != null)
        {
          Marshal.ReleaseComObject(entireColumn);
        }
        entireColumn = null;
      }
      return true;
    }
    private void ShowMainDialog()
    {
      using (AdxThreadInfo AInfo = new AdxThreadInfo())
      {
        // An unactivated copy with zero or fewer trial days gets the trial form instead of the
        // dialog.
        if (!AInfo.ActivatedVersion && AInfo.TrialDays <= 0)
        {
          AInfo.ShowTrialForm();
          return;
        }
      }
      string address = String.Empty;
      object sel = null;
      Excel.Range rng = null;
      try
      {
        sel = ExcelApp.Selection;
        // A selection that is not a range, such as a chart, makes the click do nothing.
        if (sel != null && sel is Excel.Range)
        {
          // The local address is captured before the dialog so that the original range can be
          // reselected afterwards.
          address = (sel as Excel.Range).get_AddressLocal();
          if (!CheckForFullColumns(sel as Excel.Range))
          {
            MessageBox.Show(Consts.msgWarningRangeIsNotValid,
              Consts.ProductNameShort, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            return;
          }
          ModifyLatestCell(sel as Excel.Range);
          try
          {
            Excel.XlMousePointer OldCursor = ExcelApp.Cursor;
            using (FillBlankCellsForm FillBlankCellsDlg = new FillBlankCellsForm(address))
            {
              FillBlankCellsDlg.ShowDialog();
            }
            ExcelApp.Cursor = OldCursor;
          }
          finally
          {
            // Runs in finally, so the placeholder is removed even if the dialog throws.
            RestoreLatestCell();
          }
          rng = adxRangeUtils.RangeByAddressLocal(address);
          if (rng != null)
          {
           adxRangeUtils.RangeSelect(rng);
          }
        }
      }
      catch (System.Exception LErr)
      {
        // Any COM or dialog failure is logged and swallowed, so a click never raises into Excel.
        AddinExpress.XL.Log.AddException(" #### AddinModule.ShowMainDialog", LErr.Message);
      }
      finally
      {
        // Releases the selection and the reselected range whether the method returns early, fails
        // or completes.
        if (sel != null)
        {
          Marshal.ReleaseComObject(sel);
        }
        sel = null;
        if (rng != null)
        {
          Marshal.ReleaseComObject(rng);
        }
        rng = null;
      }
    }

    private void EnableButtons(bool AEnabled)
    {
      this.rbReplicate.Enabled = AEnabled;
      this.cbReplicate.Enabled = AEnabled;
      this.mbReplicate.Enabled = AEnabled;
    }

    private void OnExcelEventsSheetActivate(object sender, object hostObj)
    {
      Log.AddMessage(" #### AddinModule.OnExcelEventsSheetActivate");
      // Buttons are enabled only when the activated sheet is a worksheet.
      this.EnableButtons(adxWorksheetUtils.IsWorksheet(hostObj));
    }

    private void OnExcelEventsWindowActivate(object sender, object hostObj, object window)
    {
      Log.AddMessage(" #### AddinModule.OnExcelEventsWindowActivate");
      object sheet = null;
      try
      {
        // WindowState is read late-bound; the buttons are enabled only when the window is not
        // minimized and its active sheet is a worksheet.
        Excel.XlWindowState state = (Excel.XlWindowState)window.GetType().InvokeMember(
            "WindowState", System.Reflection.BindingFlags.GetProperty, null, window, null,
              adxExcelUtils.Application.excelCulture);
        sheet = (window as Excel.Window).ActiveSheet;
        this.EnableButtons(state != Excel.XlWindowState.xlMinimized && adxWorksheetUtils.IsWorksheet(sheet));
      }
      finally
      {
        // The active sheet is released even when reading the window state throws.
        adxUtils.ReleaseComObject(sheet);
      }
    }

    private void OnExcelEventsWindowDeactivate(object sender, object hostObj, object window)
    {
      Log.AddMessage(" #### AddinModule.OnExcelEventsWindowDeactivate");
      Excel.Workbooks workbooks = null;
      try
      {
        workbooks = ExcelApp.Workbooks;
        // With one workbook or none open, the buttons are disabled. With two or more, they are
        // left unchanged and the next activation event decides.
        if (workbooks.Count <= 1)
        {
          this.EnableButtons(false);
        }
      }
      finally
      {
        adxUtils.ReleaseComObject(workbooks);
      }
    }

    private void OnExcelEventsWindowResize(object sender, object hostObj, object window)
    {
      object sheet = null;
      try
      {
        // Applies the same rule as window activation, so minimizing a window disables the buttons
        // and restoring it can enable them again.
        Excel.XlWindowState state = (Excel.XlWindowState)window.GetType().InvokeMember(
            "WindowState", System.Reflection.BindingFlags.GetProperty, null, window, null,
              adxExcelUtils.Application.excelCulture);
        sheet = (window as Excel.Window).ActiveSheet;
        this.EnableButtons(state != Excel.XlWindowState.xlMinimized && adxWorksheetUtils.IsWorksheet(sheet));
      }
      finally
      {
        adxUtils.ReleaseComObject(sheet);
      }
    }
    #endregion


  }
}
