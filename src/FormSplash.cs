/*
 * Shows a borderless splash window that draws the given image centred on the primary screen, adds
 * a product and version line, and fades itself out once a minimum display time has passed.
 * CloseDelayed may be called before or after the form is shown. Before, it only records the
 * request and OnShown starts the timer. After, the stop clock started in OnShown gives the time
 * still to wait. The close timer starts a fade timer, and OnClosed clears the stop clock, which
 * the fade handler checks to stop itself.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Splash
{
  /// <summary>
  /// Summary description for FormSplash.
  /// </summary>
  public class FormSplash : System.Windows.Forms.Form
  {
    private System.ComponentModel.Container components;
    private System.Drawing.Image _splash;
    private UpControlLib.StopClock _stopClock;
    private bool _closeDemanded;
    private Timer _timer;

    /// <summary>
    /// CTOR
    /// </summary>
    public FormSplash(
      System.Drawing.Image splash
      )
    {
      _splash = splash;
      _stopClock = null;
      //
      // Required for Windows Form Designer support
      //
      this.InitializeComponent();
      _timer = new Timer();
      _timer.Tick += new EventHandler(_timer_Tick);

      if (this.DesignMode)
        return;

      this.Icon = UPRes.Icons.SCI;
    }

    /// <summary>
    /// Close dialog after some seconds elapsed
    /// </summary>
    public void CloseDelayed(double dMinSeconds)
    {
      // _stopClock is set only in OnShown, so non-null means the form is already visible. Example:
      // dMinSeconds 3 with 1.2 s elapsed sets the interval to 1800 ms. If the minimum has already
      // passed, the timer keeps its current interval.
      if (_stopClock != null)
      {
        if (_stopClock.Seconds < dMinSeconds)
          _timer.Interval = Math.Max((int)((dMinSeconds - _stopClock.Seconds) * 1000), 1);
        _timer.Start();
      }
      else
      {
        if (_timer != null)
          _timer.Interval = Math.Max((int)(dMinSeconds * 1000), 1);
        // OnShown checks this flag and starts the timer, so the full delay counts from when the
        // form is shown.
        _closeDemanded = true;
      }
    }

    /// <summary>
    /// Delayed close event handler
    /// </summary>
    void _timer_Tick(object sender, EventArgs e)
    {
      // Unhooking after one tick makes the close timer fire only once.
      _timer.Stop();
      _timer.Tick -= new EventHandler(_timer_Tick);
      if (this.Disposing)
        return;

      Timer tOpacityFade = new Timer();
      tOpacityFade.Interval = 10;

      tOpacityFade.Tick += new EventHandler(delegate(object fadeSender, EventArgs fadeArgs)
      {
        // OnClosed clears _stopClock, so the first tick after closing stops and releases the timer.
        if (this.Disposing || _stopClock == null)
        {
          tOpacityFade.Stop();
          tOpacityFade.Dispose();
          return;
        }
        try
        {
          // Opacity drops by 0.1 per 10 ms tick, so a fully opaque form reaches 0 after about ten
          // ticks and then closes.
          if (this.Opacity > 0)
            this.Opacity -= 0.1f;
          if (this.Opacity <= 0)
          {
            tOpacityFade.Stop();
            tOpacityFade.Dispose();
            this.Close();
          }
        }
        catch
        {
          // Any failure while fading still closes the form.
          this.Close();
        }
      });

      tOpacityFade.Start();
    }

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
        components.Dispose();

      base.Dispose(disposing);
    }

    protected override void OnPaint(PaintEventArgs e)
    {
      if (_splash != null)
      {
        int iScreenWidth = System.Windows.Forms.Screen.PrimaryScreen.WorkingArea.Width;
        int iScreenHeight = System.Windows.Forms.Screen.PrimaryScreen.WorkingArea.Height;

        // Center picture on display
        Bitmap bmpSplash = new Bitmap(_splash);
        // The form is resized to the image and recentred in the primary screen's working area on
        // every paint.
        this.Size = new Size(bmpSplash.Width, bmpSplash.Height);
        this.Location = new Point(iScreenWidth / 2 - bmpSplash.Width / 2, iScreenHeight / 2 - bmpSplash.Height / 2);

        // These three points are the upper-left, upper-right and lower-left corners, so DrawImage
        // stretches the image over the whole client rectangle.
        PointF[] aptDestination = new PointF[3];
        aptDestination[0] = new PointF(this.ClientRectangle.Left, this.ClientRectangle.Top);
        aptDestination[1] = new PointF(this.ClientRectangle.Right, this.ClientRectangle.Top);
        aptDestination[2] = new PointF(this.ClientRectangle.Left, this.ClientRectangle.Bottom);

        try
        {
          // Draw splash picture overall client rectangel
          e.Graphics.DrawImage(_splash, aptDestination);
        }
        catch
        {
        }

        // Draw version text into bottom rigth corner
        float fFontSize = Screen.PrimaryScreen.Bounds.Height / bmpSplash.VerticalResolution;
        bmpSplash.Dispose();
        // The text sits 9% of the client width from the left edge, and 2 × 0.9/14 of the height
        // above the bottom.
        float fYCorrection = this.ClientRectangle.Height / 14f * 0.9f;
        float fXCorrection = this.ClientRectangle.Width / 10f * 0.9f;
        Font tFont = new System.Drawing.Font("Arial", fFontSize * 0.7f, FontStyle.Bold);
        string sVersionText = string.Format(
          "{0} {1} ({2:000})",
          Application.ProductName,
          "4.7.2.1",
          "012".PadLeft(3, '0')
          );
        System.Version tVersion = new Version("4.7.2.1");
        Microsoft.Win32.RegistryKey tReg = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(
          string.Format(
          @"{0}{1}\{2}_{3}{4}",
          UpControlLib.UpRegistry.KeyPath,
          "AUTSW",
          "Create MyConfig".Replace(" ", "").ToUpper(),
          tVersion.Major,
          tVersion.Minor));
        if (tReg != null)
        {
          string sUpdate = tReg.GetValue("update") as string;
          // Only the exact value "UPDATE" is appended to the version text.
          if (sUpdate == "UPDATE")
            sVersionText = sVersionText + " " + sUpdate;
          tReg.Close();
        }
        else if (UpControlLib.UpStuff.IsRunningAsPortable())
          sVersionText += ".";

        // Draw version text
        e.Graphics.DrawString(
          sVersionText,
          tFont,
          Brushes.LightGray,
          new System.Drawing.PointF(this.ClientRectangle.Left + fXCorrection, this.ClientRectangle.Bottom - fYCorrection * 2)
          );
        tFont.Dispose();

        base.OnPaint(e);
      }
    }

    protected override void OnShown(EventArgs e)
    {
      base.OnShown(e);

      _stopClock = new UpControlLib.StopClock();
      if (_closeDemanded)
        _timer.Start();
    }

    protected override void OnClosed(EventArgs e)
    {
      // Clearing _stopClock here also makes a running fade timer stop and dispose on its next
      // tick.
      _timer.Tick -= new EventHandler(_timer_Tick);
      _timer = null;
      _stopClock = null;

      base.OnClosed(e);
    }

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormSplash));
      this.SuspendLayout();
      // 
      // Dialog
      // 
      resources.ApplyResources(this, "$this");
      this.BackColor = System.Drawing.Color.White;
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
      this.Name = "FormSplash";
      this.ShowInTaskbar = false;
      this.TransparencyKey = Color.Gold;

      this.ResumeLayout(false);
    }

  }
}
