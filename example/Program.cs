using System;
using System.Drawing;
using System.Windows.Forms;

internal static class Program
{
    [STAThread]
    private static void Main()
    {
        Form form = new Form();
        form.Text = "NeonProgressBar";
        form.ClientSize = new Size(340, 60);
        NeonProgressBar bar = new NeonProgressBar();
        bar.SetBounds(20, 20, 300, 20);
        bar.Active = true;
        form.Controls.Add(bar);
        // A click on the form beside the bar switches it on and off.
        form.Click += delegate { bar.Active = !bar.Active; };
        Application.Run(form);
    }
}
