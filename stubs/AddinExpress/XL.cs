// Stand-in for the Add-in Express framework's Excel parts (AddinExpress.XL): the task panes
// manager, which only keeps its owner here, and the log, kept in memory until it is saved.
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using AddinExpress.MSO;

namespace AddinExpress.XL
{
  public class ADXExcelTaskPanesManager : Component
  {
    public ADXExcelTaskPanesManager(IContainer container)
    {
      container.Add(this);
    }

    public ADXAddinModule Owner { get; private set; }

    public void SetOwner(ADXAddinModule owner)
    {
      Owner = owner;
    }
  }

  public static class Log
  {
    private static readonly List<string> lines = new List<string>();

    public static void AddMessage(string message)
    {
      lock (lines)
        lines.Add(message);
    }

    public static void AddException(string place, string message)
    {
      AddMessage(place + ": " + message);
    }

    public static void Save(string path)
    {
      lock (lines)
        File.WriteAllLines(path, lines);
    }
  }
}
