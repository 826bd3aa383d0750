using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace Splash.Example
{
  /// <summary>
  /// Shows a picture as a splash for a minimum number of seconds.
  /// </summary>
  public static class Program
  {
    /// <summary>
    /// Usage: Example.exe PICTURE SECONDS
    /// </summary>
    [STAThread]
    public static void Main(string[] args)
    {
      FormSplash splash = new FormSplash(Image.FromFile(args[0]));
      splash.CloseDelayed(double.Parse(args[1], CultureInfo.InvariantCulture));
      Application.Run(splash);
    }
  }
}
