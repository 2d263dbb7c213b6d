// Stand-in for the maker's form templates (AddinExpress.AddIns.Templates): plain About and Trial
// forms that show what they are given, with its links.
using System;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

namespace AddinExpress.AddIns.Templates
{
  public class RegistratorInfo
  {
    public RegistratorInfo(string productName, string supportMail, string homePage, string buyPage,
      string version, string helpFile, object licence)
    {
      ProductName = productName;
      SupportMail = supportMail;
      HomePage = homePage;
      BuyPage = buyPage;
      Version = version;
      HelpFile = helpFile;
      Licence = licence;
    }

    public string ProductName { get; private set; }
    public string SupportMail { get; private set; }
    public string HomePage { get; private set; }
    public string BuyPage { get; private set; }
    public string Version { get; private set; }
    public string HelpFile { get; private set; }
    public object Licence { get; private set; }

    /// <summary>Lays out a message, one link a line (shown without its query) and an OK button.</summary>
    internal void Lay(Form form, string title, string message, params string[] links)
    {
      form.Text = title;
      form.StartPosition = FormStartPosition.CenterScreen;
      var panel = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown, AutoSize = true, Padding = new Padding(12) };
      panel.Controls.Add(new Label { Text = message, AutoSize = true });
      foreach (string link in links)
      {
        var label = new LinkLabel { Text = link.Split('?')[0], AutoSize = true };
        label.LinkClicked += (sender, e) => { try { Process.Start(link); } catch (Exception) { } };
        panel.Controls.Add(label);
      }
      var ok = new Button { Text = "OK", DialogResult = DialogResult.OK };
      panel.Controls.Add(ok);
      form.AcceptButton = ok;
      form.Controls.Add(panel);
      form.AutoSize = true;
      form.AutoSizeMode = AutoSizeMode.GrowAndShrink;
    }
  }

  public class aboutForm : Form
  {
    public aboutForm(RegistratorInfo ri)
    {
      ri.Lay(this, "About " + ri.ProductName, ri.ProductName + " " + ri.Version + "\nHelp: " + ri.HelpFile, ri.SupportMail, ri.HomePage);
    }
  }

  public class trialForm : Form
  {
    public trialForm(RegistratorInfo ri)
    {
      ri.Lay(this, ri.ProductName + " - Trial", ri.ProductName + (ri.Licence == null ? " is not activated." : ""), ri.BuyPage, ri.HomePage);
    }
  }
}
