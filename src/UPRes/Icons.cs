using System.Drawing;

namespace UPRes
{
  /// <summary>
  /// Icons embedded in this assembly.
  /// </summary>
  public static class Icons
  {
    /// <summary>
    /// The splash's icon
    /// </summary>
    public static Icon SCI
    {
      get { return new Icon(typeof(Icons), "SCI.ico"); }
    }
  }
}
