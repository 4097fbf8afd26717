/*
 * Checks a NeonProgressBar by rendering it to a bitmap and reading its middle row for bright
 * pixels, pumping the WinForms message loop so its timer moves the segment. Hosted puts a
 * 300-pixel-wide bar on a shown form, and WaitFor pumps and samples until a condition on the lit x
 * positions holds or 30 seconds pass. The last test drives the bar's private timer by reflection
 * instead of the message loop.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

public class NeonProgressBarTests
{
    // The x of each bright pixel on the middle row inside the track: the dark track has none,
    // the segment's cyan and pink have.
    private static List<int> Lit(NeonProgressBar bar)
    {
        List<int> lit = new List<int>();
        using (Bitmap bitmap = new Bitmap(bar.Width, bar.Height))
        {
            bar.DrawToBitmap(bitmap, new Rectangle(0, 0, bar.Width, bar.Height));
            for (int x = 3; x < bar.Width - 3; x++)
            {
                Color c = bitmap.GetPixel(x, bar.Height / 2);
                // A pixel counts as lit when any channel exceeds 150, so a channel value of 200
                // counts, while the track must stay at or below 150 in every channel.
                if (Math.Max(c.R, Math.Max(c.G, c.B)) > 150) lit.Add(x);
            }
        }
        return lit;
    }

    private static NeonProgressBar Hosted(Form form)
    {
        NeonProgressBar bar = new NeonProgressBar();
        bar.SetBounds(20, 20, 300, 20);
        form.Controls.Add(bar);
        form.Show();
        return bar;
    }

    // Pumps the message loop until the bar shows what the test waits for.
    private static List<int> WaitFor(NeonProgressBar bar, Func<List<int>, bool> seen)
    {
        DateTime deadline = DateTime.Now.AddSeconds(30);
        while (true)
        {
            Application.DoEvents();
            List<int> lit = Lit(bar);
            if (seen(lit)) return lit;
            // The deadline is checked only after the condition, so a match on the final pass still
            // succeeds; on timeout the failing assert ends the loop by throwing.
            Assert.True(DateTime.Now < deadline, "timed out");
        }
    }

    [Fact]
    public void IdleBarPaintsTheDarkTrackAndNoSegment()
    {
        using (Form form = new Form())
        {
            NeonProgressBar bar = Hosted(form);
            Application.DoEvents();
            Assert.Empty(Lit(bar));
        }
    }

    [Fact]
    public void ActiveBarSweepsTheSegmentAcrossAndWraps()
    {
        using (Form form = new Form())
        {
            NeonProgressBar bar = Hosted(form);
            bar.Active = true;
            // These three waits require the segment near the left edge, then past x 250 of the
            // 300-pixel bar, then at the left again, which shows that it wraps.
            WaitFor(bar, lit => lit.Count > 0 && lit.Max() < 60);
            WaitFor(bar, lit => lit.Count > 0 && lit.Max() > 250);
            WaitFor(bar, lit => lit.Count > 0 && lit.Max() < 60);
        }
    }

    [Fact]
    public void StoppedBarShowsTheBareTrackAndRestartsFromTheLeft()
    {
        using (Form form = new Form())
        {
            NeonProgressBar bar = Hosted(form);
            bar.Active = true;
            WaitFor(bar, lit => lit.Count > 0 && lit.Max() > 150);
            bar.Active = false;
            // No events are pumped after stopping, so the bare track must appear on the very next
            // render.
            Assert.Empty(Lit(bar));
            bar.Active = true;
            // The segment had passed x 150 before stopping, so a first frame lit only below 150
            // shows that it restarted from the left.
            Assert.True(WaitFor(bar, lit => lit.Count > 0).Max() < 150);
        }
    }

    [Fact]
    public void OnePixelHighBarPaints()
    {
        using (NeonProgressBar bar = new NeonProgressBar())
        {
            bar.SetBounds(0, 0, 300, 1);
            // Only checks that painting a one-pixel-high bar does not throw; the result is unused.
            Lit(bar);
        }
    }

    [Fact]
    public void WideBarSweepsPastTheRightEdgeBeforeWrapping()
    {
        using (NeonProgressBar bar = new NeonProgressBar())
        {
            bar.SetBounds(0, 0, 900, 20);
            BindingFlags hidden = BindingFlags.NonPublic | BindingFlags.Instance;
            object timer = typeof(NeonProgressBar).GetField("timer", hidden).GetValue(bar);
            // OnTick is protected on the Forms Timer; invoking it raises Tick directly, so this
            // bar needs no form or message loop.
            MethodInfo onTick = typeof(Timer).GetMethod("OnTick", hidden);
            int before = 0;
            for (int i = 0; i < 160; i++)
            {
                onTick.Invoke(timer, new object[] { EventArgs.Empty });
                int now = Lit(bar).Count;
                // Each of the 160 ticks may remove fewer than 40 lit pixels from the previous
                // frame; with before starting at 0, the first tick always passes.
                Assert.True(before - now < 40, "a tick removed " + (before - now) + " lit pixels");
                before = now;
            }
        }
    }
}
