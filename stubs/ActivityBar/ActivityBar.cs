// Stands in for the outside ActivityBar control: a bar of shapes with a highlight that keeps moving
// along it while the control is enabled and visible, showing that work is going on. Members called
// by PAYURecharge only.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace ActivityBar
{
	public enum ElementStyle
	{
		Circle,
		Square
	}

	public class ActivityBar : Control
	{
		private readonly Timer timer = new Timer();
		private int position;

		public Border3DStyle BorderStyle { get; set; } = Border3DStyle.Flat;
		/// <summary>Milliseconds the highlight takes to cross the bar.</summary>
		public int CycleSpeed { get; set; } = 1000;
		public int ShapeSize { get; set; } = 5;
		public int ShapeSpacing { get; set; } = 5;
		public ElementStyle ShapeToDraw { get; set; }

		public ActivityBar()
		{
			SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint | ControlStyles.ResizeRedraw, true);
			timer.Tick += delegate { position = (position + 1) % ShapeCount; Invalidate(); };
		}

		private int ShapeCount
		{
			get { return Math.Max(1, (Width - 4 + ShapeSpacing) / Math.Max(1, ShapeSize + ShapeSpacing)); }
		}

		protected override void OnEnabledChanged(EventArgs e)
		{
			base.OnEnabledChanged(e);
			Animate();
		}

		protected override void OnVisibleChanged(EventArgs e)
		{
			base.OnVisibleChanged(e);
			Animate();
		}

		private void Animate()
		{
			timer.Interval = Math.Max(1, CycleSpeed / ShapeCount);
			timer.Enabled = Enabled && Visible;
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			ControlPaint.DrawBorder3D(e.Graphics, ClientRectangle, BorderStyle);
			int top = (Height - ShapeSize) / 2;
			using (Brush lit = new SolidBrush(ForeColor))
			using (Brush dim = new SolidBrush(ControlPaint.LightLight(ForeColor)))
			{
				for (int i = 0; i < ShapeCount; i++)
				{
					Rectangle shape = new Rectangle(2 + i * (ShapeSize + ShapeSpacing), top, ShapeSize, ShapeSize);
					Brush brush = (Enabled && i == position) ? lit : dim;
					if (ShapeToDraw == ElementStyle.Circle)
						e.Graphics.FillEllipse(brush, shape);
					else
						e.Graphics.FillRectangle(brush, shape);
				}
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
				timer.Dispose();
			base.Dispose(disposing);
		}
	}
}
