/*
 * Draws an animated, indeterminate-style bar: a dark rounded track with a gradient segment that
 * slides left to right while Active is true. Setting Active to true starts a timer. Each tick
 * advances offset and calls Invalidate. OnPaint then draws the track and places the segment at
 * offset minus its width, clipped to an inset rounded path. Turning Active off stops the timer and
 * resets offset.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Windows.Forms;

internal sealed class NeonProgressBar : Control
{
    private readonly Timer timer;
    private int offset;
    private bool active;

    public NeonProgressBar()
    {
        DoubleBuffered = true;
        // The control repaints about 40 times a second, so double buffering and user painting keep
        // it from flickering, and ResizeRedraw repaints the whole control on a size change.
        SetStyle(ControlStyles.UserPaint | ControlStyles.ResizeRedraw | ControlStyles.AllPaintingInWmPaint, true);
        timer = new Timer();
        timer.Interval = 24;
        timer.Tick += delegate
        {
            // Offset runs 0..Width+179 and wraps, or 0..Width+Width/3-1 once the segment is wider
            // than 180, so the whole segment passes the right edge before restarting. Width 300
            // gives a cycle of 480 steps of 8, about 60 ticks.
            offset = (offset + 8) % Math.Max(1, Width + Math.Max(180, Width / 3));
            Invalidate();
        };
    }

    public bool Active
    {
        get { return active; }
        set
        {
            active = value;
            // Resetting offset to 0 on stop means the next start begins with the segment wholly
            // left of the track.
            if (active) timer.Start();
            else { timer.Stop(); offset = 0; }
            Invalidate();
        }
    }

    protected override void OnPaint(PaintEventArgs e)
    {
        base.OnPaint(e);
        Graphics g = e.Graphics;
        g.SmoothingMode = SmoothingMode.AntiAlias;
        // The rectangle is one pixel smaller than the control so the 1px outline stays inside the
        // client area.
        Rectangle outer = new Rectangle(0, 0, Width - 1, Height - 1);
        using (GraphicsPath track = RoundedRectanglePath(outer, Height / 2))
        using (SolidBrush brush = new SolidBrush(Color.FromArgb(180, 5, 10, 18)))
        using (Pen pen = new Pen(Color.FromArgb(150, 111, 255, 215), 1f))
        {
            g.FillPath(brush, track);
            g.DrawPath(pen, track);
        }
        int segment = Math.Max(120, Width / 3);
        // At width 300 the segment is 120, so offset 0 gives x = -120 (hidden) and offset 240
        // gives x = 120.
        int x = offset - segment;
        Rectangle bar = new Rectangle(x, 2, segment, Math.Max(1, Height - 4));
        using (LinearGradientBrush b = new LinearGradientBrush(bar, Color.FromArgb(20, 74, 255, 207), Color.FromArgb(240, 255, 50, 85), LinearGradientMode.Horizontal))
        using (GraphicsPath clipPath = RoundedRectanglePath(new Rectangle(2, 2, Width - 5, Height - 5), Height / 2))
        {
            ColorBlend blend = new ColorBlend();
            // The blend is transparent at both ends, so the segment fades in and out.
            blend.Positions = new float[] { 0f, 0.35f, 0.68f, 1f };
            blend.Colors = new Color[] {
                Color.FromArgb(0, 74, 255, 207),
                Color.FromArgb(220, 74, 255, 207),
                Color.FromArgb(250, 255, 50, 85),
                Color.FromArgb(0, 255, 211, 106)
            };
            b.InterpolationColors = blend;
            // The previous clip is put back after the fill so later painting is not clipped, and
            // the Region read from Clip is then disposed.
            Region oldClip = g.Clip;
            g.SetClip(clipPath);
            g.FillRectangle(b, bar);
            g.Clip = oldClip;
            oldClip.Dispose();
        }
    }

    private static GraphicsPath RoundedRectanglePath(Rectangle bounds, int radius)
    {
        // Height 20 gives radius 10 and diameter 20, which makes full half-circle ends.
        int diameter = Math.Max(2, radius * 2);
        GraphicsPath path = new GraphicsPath();
        path.AddArc(bounds.Left, bounds.Top, diameter, diameter, 180, 90);
        path.AddArc(bounds.Right - diameter, bounds.Top, diameter, diameter, 270, 90);
        path.AddArc(bounds.Right - diameter, bounds.Bottom - diameter, diameter, diameter, 0, 90);
        path.AddArc(bounds.Left, bounds.Bottom - diameter, diameter, diameter, 90, 90);
        path.CloseFigure();
        return path;
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing) timer.Dispose();
        base.Dispose(disposing);
    }
}
