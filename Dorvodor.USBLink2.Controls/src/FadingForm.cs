using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace Dorvodor.USBLink2.Controls {
  /// <summary>
  /// Provides a fading display and hide feature.  Similar to a tooltip.
  /// </summary>
  public partial class FadingForm : Form {
    #region Constants
    /// <summary>
    /// Opacity is rounded to this many places before it is compared with 0 and 1, so floating-point
    /// drift from repeated steps, such as 0.9999999, still counts as fully shown.
    /// </summary>
    private const int FADE_PRECISION = 3; // The number of decimal places used in the control for fading
    #endregion

    #region Fields
    private bool fadeIn;
    private bool fadeOut;
    private bool autoClose;
    private bool forceClose;
    private bool showing = false;
    private double fadeRate;
    #endregion

    #region Constructors
    /// <summary>
    /// Initializes a new instance of the <see cref="FadingForm"/> class.
    /// </summary>
    public FadingForm() {
      InitializeComponent();
      fadeRate = 0.1d;
    }
    #endregion

    #region Properties
    /// <summary>
    /// Gets or sets a value indicating whether the form closes automatically after a specified duration.
    /// </summary>
    [Category("Behavior"),
    Description("Indicates whether the form closes automatically after a specified duration."),
    DefaultValue(false)]
    public bool AutoClose {
      get { return autoClose; }
      set { autoClose = value; }
    }

    /// <summary>
    /// Gets or sets the number of milliseconds to show the form before it closes automatically.
    /// </summary>
    [Category("Behavior"),
    Description("Specifies the number of milliseconds to show the form before it closes automatically."),
    DefaultValue(3000)]
    public int AutoCloseDuration {
      // The designer sets this to 3000 on the timer. Timer.Interval throws for values below 1.
      get { return this.timerAutoClose.Interval; }
      set { this.timerAutoClose.Interval = value; }
    }

    /// <summary>
    /// Gets or sets a value indicating whether the form fades in when shown.
    /// </summary>
    [Category("Appearance"),
    Description("Indicates whether the form fades in when shown."),
    DefaultValue(false)]
    public bool FadeIn {
      get { return fadeIn; }
      set { fadeIn = value; }
    }

    /// <summary>
    /// Gets or sets a value indicating whether the form fades out when hidden or closed.
    /// </summary>
    [Category("Appearance"),
    Description("Indicates whether the form fades out when hidden or closed."),
    DefaultValue(false)]
    public bool FadeOut {
      get { return fadeOut; }
      set { fadeOut = value; }
    }

    /// <summary>
    /// Gets or sets the rate at which fading occurs.
    /// </summary>
    [Category("Appearance"),
    Description("Indicates the rate at which fading occurs."),
    DefaultValue(0.1d)]
    public double FadeRate {
      get { return fadeRate; }
      set {
        // Zero is allowed and turns off the delayed close in OnFormClosing.
        if (value < 0 || value > 1) {
          throw new ArgumentOutOfRangeException("value");
        }
        fadeRate = value;
      }
    }
    #endregion

    #region Methods - Event Processing
    /// <summary>
    /// Specifies custom creation parameters that will be used when the control's handle is created.
    /// </summary>
    protected override CreateParams CreateParams {
      get {
        CreateParams baseParams = base.CreateParams;

        // Composited painting reduces flicker while opacity changes. It is skipped on the design
        // surface.
        if ((this.Site == null) || (!this.Site.DesignMode)) {
          baseParams.ExStyle |= 0x02000000; // WS_EX_COMPOSITED
        }

        return baseParams;
      }
    }

    /// <summary>
    /// Raises the <see cref="Control.ControlAdded"/> event.
    /// </summary>
    /// <param name="e"></param>
    protected override void OnControlAdded(ControlEventArgs e) {
      // Important for wiring up event handlers for all child controls
      e.Control.MouseEnter += new EventHandler(Control_MouseEnter);
      // Moving the pointer onto a child raises MouseLeave on the form. Forwarding the child's
      // MouseEnter stops the fade that started. Only direct children are hooked.
      e.Control.MouseLeave += new EventHandler(Control_MouseLeave);
      base.OnControlAdded(e);
    }

    /// <summary>
    /// Raises the <see cref="Control.ControlRemoved"/> event.
    /// </summary>
    /// <param name="e"></param>
    protected override void OnControlRemoved(ControlEventArgs e) {
      // Important for removing event handlers for all child controls
      e.Control.MouseEnter -= new EventHandler(Control_MouseEnter);
      e.Control.MouseLeave -= new EventHandler(Control_MouseLeave);
      base.OnControlRemoved(e);
    }

    /// <summary>
    /// Raises the <see cref="Form.FormClosing"/> event.
    /// </summary>
    /// <param name="e"></param>
    protected override void OnFormClosing(FormClosingEventArgs e) {
      // Only user-initiated closes are held back. forceClose lets the timer's own Close call
      // through.
      if ((e.CloseReason == CloseReason.UserClosing) && (!forceClose) && fadeOut && (fadeRate > 0)) {
        e.Cancel = true;
        showing = false;
        this.timerFade.Start();
      }

      base.OnFormClosing(e);
    }

    /// <summary>
    /// Raises the Load event.
    /// </summary>
    /// <param name="e"></param>
    protected override void OnLoad(EventArgs e) {
      if (fadeIn) {
        SuspendLayout();
        // Set before base.OnLoad so the form is never painted at full opacity first.
        base.Opacity = 0;
        ResumeLayout();
        showing = true;
        this.timerFade.Start();
      }
      else if (autoClose) {
        // Without a fade-in the form is fully shown at once.
        this.timerAutoClose.Start();
      }

      base.OnLoad(e);
    }

    /// <summary>
    /// Raises the <see cref="Control.MouseEnter"/> event.
    /// </summary>
    /// <param name="e"></param>
    protected override void OnMouseEnter(EventArgs e) {
      // Hovering keeps the form fully visible and cancels a pending auto-close.
      this.timerFade.Stop();
      this.timerAutoClose.Stop();
      base.Opacity = 1.0d;
      base.OnMouseEnter(e);
    }

    /// <summary>
    /// Raises the <see cref="Control.MouseLeave"/> event.
    /// </summary>
    /// <param name="e"></param>
    protected override void OnMouseLeave(EventArgs e) {
      this.showing = false;
      // If FadeOut is false, the timer ticks without changing anything and the form stays open.
      this.timerFade.Start();
      base.OnMouseLeave(e);
    }
    #endregion

    #region Methods - Public Instance
    /// <summary>
    /// Shows the control without taking focus.
    /// </summary>
    public void ShowNotification() {
      // The native calls come before base.Show so the window appears without being activated.
      // Reading Handle creates it if needed.
      NativeMethods.ShowWindow(this.Handle, 4);
      NativeMethods.SetWindowPos(this.Handle, -1, this.Left, this.Top, this.Width, this.Height, NativeMethods.SetWindowPosFlags.SWP_NOACTIVATE);
      base.Show();
    }
    #endregion

    #region Methods - Event Processing
    private void Control_MouseEnter(object sender, EventArgs e) {
      OnMouseEnter(e);
    }

    private void Control_MouseLeave(object sender, EventArgs e) {
      OnMouseLeave(e);
    }

    private void timerFade_Tick(object sender, EventArgs e) {
      double opacity = Math.Round(base.Opacity, FADE_PRECISION, MidpointRounding.ToEven);

      if (showing) {
        if (fadeIn) {
          if (opacity < 1.0d) {
            base.Opacity += this.fadeRate;
          }
          else {
            this.timerFade.Stop();
            // With a fade-in, the auto-close timer starts once full opacity is reached.
            if ((opacity >= 1.0d) && autoClose) {
              this.timerAutoClose.Start();
            }
          }
        }
      }
      else {
        if (fadeOut) {
          if (opacity > 0.0d) {
            // At rate 0.1 from 1.0, ten ticks reach 0 and the eleventh closes the form.
            base.Opacity -= this.fadeRate;
          }
          else {
            this.timerFade.Stop();
            // Set before Close so that OnFormClosing does not cancel this close again.
            this.forceClose = true;
            this.Close();
          }
        }
      }
    }

    private void timerAutoClose_Tick(object sender, EventArgs e) {
      this.Close();
    }
    #endregion
  }
}
