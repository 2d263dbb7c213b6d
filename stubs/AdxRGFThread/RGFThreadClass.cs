// Stand-in for the maker's licensing COM server (AdxRGFThread), which can't be had here. It always
// refuses: it is never registered, so creating it fails as creating an unregistered COM class does,
// and the add-in runs unlicensed. Its members are there only for the add-in to build against.
using System.Runtime.InteropServices;

namespace AdxRGFThread
{
  public class RGFThreadClass
  {
    public RGFThreadClass()
    {
      throw new COMException("Class not registered (REGDB_E_CLASSNOTREG)", unchecked((int)0x80040154));
    }

    public bool Property3 { get { return false; } }
    public bool Property4 { get { return false; } }
    public int Property7 { get { return 0; } }

    public void Method1(string key, string prefix)
    {
    }

    public void Method3()
    {
    }
  }
}
