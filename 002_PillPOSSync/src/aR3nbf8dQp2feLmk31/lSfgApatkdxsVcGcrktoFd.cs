/*
 * Builds a small, centered, topmost tool window filled by one progress bar. The constructor calls
 * y9QxMPcmpsyFBxX5WF.zM4poGmz2dmI9 before building the controls, and progressBar1 is public so
 * callers can move it.
 */
using System.ComponentModel;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;
using j5wkyNJoEQPLa8Rspw;
using GQDo1JHu0SZaSVZYoH;

namespace aR3nbf8dQp2feLmk31
{
	internal class lSfgApatkdxsVcGcrktoFd : Form
	{
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public lSfgApatkdxsVcGcrktoFd()
		{
			y9QxMPcmpsyFBxX5WF.zM4poGmz2dmI9();
			this.InitializeComponent();
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void InitializeComponent()
		{
			ComponentResourceManager componentResourceManager = new ComponentResourceManager(typeof(lSfgApatkdxsVcGcrktoFd));
			this.progressBar1 = new ProgressBar();
			base.SuspendLayout();
			this.progressBar1.Dock = DockStyle.Fill;
			this.progressBar1.Location = new Point(0, 0);
			this.progressBar1.Name = HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(498136);
			this.progressBar1.Size = new Size(123, 10);
			this.progressBar1.TabIndex = 0;
			this.progressBar1.Value = 65;
			base.AutoScaleBaseSize = new Size(5, 13);
			base.ClientSize = new Size(123, 10);
			base.Controls.Add(this.progressBar1);
			base.FormBorderStyle = FormBorderStyle.FixedToolWindow;
			base.Icon = (Icon)componentResourceManager.GetObject(HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(6666));
			base.Name = HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(498164);
			base.StartPosition = FormStartPosition.CenterScreen;
			this.Text = HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(498190);
			base.TopMost = true;
			base.ResumeLayout(false);
		}

		private Container components;

		public ProgressBar progressBar1;
	}
}
