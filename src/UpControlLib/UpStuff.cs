using System.IO;
using System.Windows.Forms;

namespace UpControlLib
{
  /// <summary>
  /// Helpers about the running program.
  /// </summary>
  public static class UpStuff
  {
    /// <summary>
    /// True where a file named portable stands in the program's own folder
    /// </summary>
    public static bool IsRunningAsPortable()
    {
      return File.Exists(Path.Combine(Application.StartupPath, "portable"));
    }
  }
}
