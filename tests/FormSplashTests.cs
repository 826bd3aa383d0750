using System;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;

// The splashes share one display and message loop, so the tests run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Splash.Tests
{
  /// <summary>
  /// Job 1: show a picture as a splash
  /// </summary>
  public class ShowTests
  {
    [Fact]
    public void ShownSplashTakesPictureSizeAndStandsCentred()
    {
      using (FormSplash splash = new FormSplash(new Bitmap(300, 200)))
      {
        splash.Show();
        splash.Refresh();
        Rectangle area = Screen.PrimaryScreen.WorkingArea;
        Assert.Equal(new Size(300, 200), splash.Size);
        Assert.Equal(new Point(area.Width / 2 - 150, area.Height / 2 - 100), splash.Location);
      }
    }
  }

  /// <summary>
  /// Job 2: the version text and its marks
  /// </summary>
  public class VersionTextTests
  {
    private const string KeyName = @"SOFTWARE\UP\AUTSW\CREATEMYCONFIG_47";

    private static byte[] Render(FormSplash splash)
    {
      using (Bitmap bmp = new Bitmap(splash.Width, splash.Height))
      using (MemoryStream stream = new MemoryStream())
      {
        splash.DrawToBitmap(bmp, new Rectangle(Point.Empty, bmp.Size));
        bmp.Save(stream, ImageFormat.Png);
        return stream.ToArray();
      }
    }

    [Fact]
    public void UpdateValueAndPortableFileMarkTheText()
    {
      Bitmap picture = new Bitmap(300, 200);
      // A low resolution makes the text large enough for the "." to show.
      picture.SetResolution(24, 24);
      string portable = Path.Combine(Application.StartupPath, "portable");
      using (FormSplash splash = new FormSplash(picture))
      {
        splash.Show();
        splash.Refresh();
        byte[] plain = Render(splash);
        try
        {
          using (RegistryKey key = Registry.LocalMachine.CreateSubKey(KeyName))
            key.SetValue("update", "UPDATE");
          Assert.NotEqual(plain, Render(splash));
          Registry.LocalMachine.DeleteSubKey(KeyName);
          File.WriteAllText(portable, "");
          Assert.NotEqual(plain, Render(splash));
        }
        finally
        {
          Registry.LocalMachine.DeleteSubKey(KeyName, false);
          File.Delete(portable);
        }
        Assert.Equal(plain, Render(splash));
      }
    }
  }

  /// <summary>
  /// Job 3: close after a minimum time, asked before and after the splash shows
  /// </summary>
  public class CloseDelayedTests
  {
    /// <summary>
    /// Runs the splash's message loop and returns the seconds from its showing to its close.
    /// A splash still open after ten seconds fails the test.
    /// </summary>
    private static double RunUntilClosed(FormSplash splash, Action<FormSplash> afterShown)
    {
      Stopwatch clock = new Stopwatch();
      double closedAt = -1;
      Timer guard = new Timer();
      guard.Interval = 10000;
      guard.Tick += delegate { guard.Stop(); splash.Close(); };
      splash.Shown += delegate { clock.Start(); guard.Start(); afterShown(splash); };
      splash.FormClosed += delegate { if (guard.Enabled) closedAt = clock.Elapsed.TotalSeconds; };
      Application.Run(splash);
      guard.Dispose();
      Assert.True(closedAt >= 0, "the splash did not close by itself");
      return closedAt;
    }

    /// <summary>
    /// No minimum at all closes at once, as a minimum already passed does after showing.
    /// </summary>
    [Theory]
    [InlineData(1.0)]
    [InlineData(0.0)]
    public void CalledBeforeShowWaitsTheMinimumFromShowing(double seconds)
    {
      using (FormSplash splash = new FormSplash(new Bitmap(300, 200)))
      {
        splash.CloseDelayed(seconds);
        Assert.InRange(RunUntilClosed(splash, s => { }), seconds, seconds + 2.0);
      }
    }

    [Fact]
    public void CalledAfterShowWaitsOnlyTheRest()
    {
      using (FormSplash splash = new FormSplash(new Bitmap(300, 200)))
      {
        double closedAt = RunUntilClosed(splash, s =>
        {
          Timer later = new Timer();
          later.Interval = 1000;
          later.Tick += delegate { later.Dispose(); s.CloseDelayed(1.5); };
          later.Start();
        });
        // Waiting the whole 1.5 seconds again from the call would close at 2.5 at the soonest.
        Assert.InRange(closedAt, 1.5, 2.3);
      }
    }
  }
}
