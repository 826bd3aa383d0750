using System;

namespace UpControlLib
{
  /// <summary>
  /// Measures the time since it was created.
  /// </summary>
  public class StopClock
  {
    private DateTime _start;

    /// <summary>
    /// CTOR, starts the clock
    /// </summary>
    public StopClock()
    {
      _start = DateTime.UtcNow;
    }

    /// <summary>
    /// Seconds elapsed since the clock was created
    /// </summary>
    public double Seconds
    {
      get { return (DateTime.UtcNow - _start).TotalSeconds; }
    }
  }
}
