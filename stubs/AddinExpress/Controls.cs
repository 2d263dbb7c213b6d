// Stand-in for the Add-in Express framework's ribbon, command-bar and Excel event components
// (AddinExpress.MSO): they keep what the designer code sets, add themselves to the module's
// container, and their buttons raise their click when Excel, or a user, presses them.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace AddinExpress.MSO
{
  public delegate void ADXRibbonOnAction_EventHandler(object sender, IRibbonControl control, bool pressed);
  public delegate void ADXClick_EventHandler(object sender);
  public delegate void ADXHostActiveObject_EventHandler(object sender, object hostObj);
  public delegate void ADXHostWindow_EventHandler(object sender, object hostObj, object window);

  public enum ADXRibbons { adxrbExcelWorkbook }
  public enum ADXRibbonXControlSize { adxRibbonXControlSizeRegular, adxRibbonXControlSizeLarge }
  public enum ADXMsoButtonStyle { adxMsoButtonIcon, adxMsoButtonIconAndCaption }

  public interface IRibbonControl
  {
    string Id { get; }
  }

  public class ADXComponent : Component
  {
    public ADXComponent(IContainer container)
    {
      container.Add(this);
    }

    public string Caption { get; set; }
    public List<Component> Controls { get; } = new List<Component>();
  }

  public class ADXRibbonTab : ADXComponent
  {
    public ADXRibbonTab(IContainer container) : base(container) { }

    public string Id { get; set; }
    public ADXRibbons Ribbons { get; set; }
    public bool Shared { get; set; }
  }

  public class ADXRibbonGroup : ADXComponent
  {
    public ADXRibbonGroup(IContainer container) : base(container) { }

    public string Id { get; set; }
    public Color ImageTransparentColor { get; set; }
    public ADXRibbons Ribbons { get; set; }
  }

  public class ADXRibbonButton : ADXComponent, IRibbonControl
  {
    public ADXRibbonButton(IContainer container) : base(container) { }

    public string Id { get; set; }
    public int Image { get; set; }
    public ImageList ImageList { get; set; }
    public Color ImageTransparentColor { get; set; }
    public ADXRibbons Ribbons { get; set; }
    public string ScreenTip { get; set; }
    public ADXRibbonXControlSize Size { get; set; }
    public bool Enabled { get; set; } = true;

    public event ADXRibbonOnAction_EventHandler OnClick;

    /// <summary>The user presses the button; a disabled button can't be pressed.</summary>
    public void PerformClick()
    {
      if (Enabled)
        ADXAddinModule.CurrentInstance.Call(() => { if (OnClick != null) OnClick(this, this, false); });
    }
  }

  public class ADXCommandBar : ADXComponent
  {
    public ADXCommandBar(IContainer container) : base(container) { }

    public string CommandBarName { get; set; }
    public string CommandBarTag { get; set; }
    public ADXOfficeHostApp SupportedApps { get; set; }
    public int UpdateCounter { get; set; }
  }

  public class ADXCommandBarPopup : ADXComponent
  {
    public ADXCommandBarPopup(IContainer container) : base(container) { }

    public int AfterID { get; set; }
    public string ControlTag { get; set; }
    public int UpdateCounter { get; set; }
  }

  public class ADXCommandBarButton : ADXComponent
  {
    public ADXCommandBarButton(IContainer container) : base(container) { }

    public bool BeginGroup { get; set; }
    public string ControlTag { get; set; }
    public int Image { get; set; }
    public ImageList ImageList { get; set; }
    public Color ImageTransparentColor { get; set; }
    public ADXMsoButtonStyle Style { get; set; }
    public string TooltipText { get; set; }
    public int UpdateCounter { get; set; }
    public bool Enabled { get; set; } = true;

    public event ADXClick_EventHandler Click;

    /// <summary>The user presses the button; a disabled button can't be pressed.</summary>
    public void PerformClick()
    {
      if (Enabled)
        ADXAddinModule.CurrentInstance.Call(() => { if (Click != null) Click(this); });
    }
  }

  /// <summary>Forwards the Excel application's events to the add-in, once the module connects it.</summary>
  public class ADXExcelAppEvents : Component
  {
    public ADXExcelAppEvents(IContainer container)
    {
      container.Add(this);
    }

    public event ADXHostActiveObject_EventHandler SheetActivate;
    public event ADXHostWindow_EventHandler WindowActivate;
    public event ADXHostWindow_EventHandler WindowDeactivate;
    public event ADXHostWindow_EventHandler WindowResize;

    internal void Connect(ADXAddinModule module, Excel._Application app)
    {
      app.SheetActivate += sheet => module.Call(() => { if (SheetActivate != null) SheetActivate(this, sheet); });
      app.WindowActivate += (book, window) => module.Call(() => Forward(WindowActivate, book, window));
      app.WindowDeactivate += (book, window) => module.Call(() => Forward(WindowDeactivate, book, window));
      app.WindowResize += (book, window) => module.Call(() => Forward(WindowResize, book, window));
    }

    private void Forward(ADXHostWindow_EventHandler handler, object book, object window)
    {
      if (handler != null)
        handler(this, book, window);
    }
  }
}
