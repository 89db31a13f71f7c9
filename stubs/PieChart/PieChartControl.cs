// Stand-in for the third-party control System.Drawing.PieChart.PieChartControl (a 3D pie chart panel that no
// package registry serves). It draws the slices of Values in Colors, each pushed out by its relative displacement,
// with an edge, a shadow and a visible height as the properties ask, the Texts on the slices and the ToolTips
// over them. Only the members the callers use are here; its enums come from 021's eMask.cs.
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace System.Drawing.PieChart
{
    public class PieChartControl : Panel
    {
        private decimal[] _values;
        private Color[] _colors;
        private float[] _sliceRelativeDisplacements;
        private string[] _texts;
        private string[] _toolTips;
        private ShadowStyle _shadowStyle = ShadowStyle.NoShadow;
        private bool _fitChart = false;
        private float _sliceRelativeHeight = 0;
        private EdgeColorType _edgeColorType = EdgeColorType.SystemColor;
        private float _edgeLineWidth = 1;
        private float _initialAngle = 0;
        private ToolTip _toolTip = new ToolTip();
        private int _toolTipSlice = -1;

        public PieChartControl()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw, true);
        }

        public decimal[] Values { get { return _values; } set { _values = value; Invalidate(); } }
        public Color[] Colors { get { return _colors; } set { _colors = value; Invalidate(); } }
        public float[] SliceRelativeDisplacements { get { return _sliceRelativeDisplacements; } set { _sliceRelativeDisplacements = value; Invalidate(); } }
        public string[] Texts { get { return _texts; } set { _texts = value; Invalidate(); } }
        public string[] ToolTips { get { return _toolTips; } set { _toolTips = value; _toolTipSlice = -1; } }
        public ShadowStyle ShadowStyle { get { return _shadowStyle; } set { _shadowStyle = value; Invalidate(); } }
        public bool FitChart { get { return _fitChart; } set { _fitChart = value; Invalidate(); } }
        public float SliceRelativeHeight { get { return _sliceRelativeHeight; } set { _sliceRelativeHeight = value; Invalidate(); } }
        public EdgeColorType EdgeColorType { get { return _edgeColorType; } set { _edgeColorType = value; Invalidate(); } }
        public float EdgeLineWidth { get { return _edgeLineWidth; } set { _edgeLineWidth = value; Invalidate(); } }
        public float InitialAngle { get { return _initialAngle; } set { _initialAngle = value; Invalidate(); } }

        private decimal Total()
        {
            decimal total = 0;
            if (_values != null)
            {
                foreach (decimal v in _values)
                {
                    if (v > 0)
                        total += v;
                }
            }
            return total;
        }

        private Color SliceColor(int i)
        {
            if (_colors != null && _colors.Length > 0)
                return _colors[i % _colors.Length];
            return Color.FromArgb(255, 60 + (i * 70) % 190, 120, 200 - (i * 50) % 150);
        }

        private float Displacement(int i)
        {
            if (_sliceRelativeDisplacements != null && i < _sliceRelativeDisplacements.Length)
                return _sliceRelativeDisplacements[i];
            return 0;
        }

        private Color EdgeColor(Color surface)
        {
            switch (_edgeColorType)
            {
                case EdgeColorType.NoEdge: return Color.Transparent;
                case EdgeColorType.SystemColor: return SystemColors.WindowText;
                case EdgeColorType.SurfaceColor: return surface;
                case EdgeColorType.DarkerThanSurface: return ControlPaint.Dark(surface);
                case EdgeColorType.DarkerDarkerThanSurface: return ControlPaint.DarkDark(surface);
                case EdgeColorType.LighterThanSurface: return ControlPaint.Light(surface);
                case EdgeColorType.LighterLighterThanSurface: return ControlPaint.LightLight(surface);
                case EdgeColorType.Contrast: return surface.GetBrightness() > 0.5f ? ControlPaint.Dark(surface) : ControlPaint.Light(surface);
                case EdgeColorType.EnhancedContrast: return surface.GetBrightness() > 0.5f ? ControlPaint.DarkDark(surface) : ControlPaint.LightLight(surface);
                default: return surface.GetBrightness() > 0.5f ? Color.Black : Color.White;
            }
        }

        // The ellipse of the top surface: the largest that leaves room for the displacements, the height and the shadow.
        private RectangleF PieBounds()
        {
            float maxDisplacement = 0;
            if (_sliceRelativeDisplacements != null)
            {
                foreach (float d in _sliceRelativeDisplacements)
                    maxDisplacement = Math.Max(maxDisplacement, d);
            }
            float width = ClientSize.Width - Padding.Horizontal - 2;
            float height = ClientSize.Height - Padding.Vertical - 2;
            float diameter = Math.Min(width, _fitChart ? width : height) / (1 + 2 * maxDisplacement);
            float pieHeight = diameter * Math.Max(0, _sliceRelativeHeight);
            float ellipseHeight = _fitChart ? Math.Max(1, height - pieHeight) / (1 + 2 * maxDisplacement) : diameter * (_sliceRelativeHeight > 0 ? 0.6f : 1f);
            if (diameter <= 0 || ellipseHeight <= 0)
                return RectangleF.Empty;
            float x = Padding.Left + 1 + (width - diameter) / 2;
            float y = Padding.Top + 1 + (height - ellipseHeight - pieHeight) / 2;
            return new RectangleF(x, y, diameter, ellipseHeight);
        }

        private PointF SliceOffset(RectangleF bounds, float startAngle, float sweepAngle, float displacement)
        {
            double middle = (startAngle + sweepAngle / 2) * Math.PI / 180.0;
            return new PointF((float)(Math.Cos(middle) * displacement * bounds.Width), (float)(Math.Sin(middle) * displacement * bounds.Height));
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            decimal total = Total();
            RectangleF bounds = PieBounds();
            if (total <= 0 || bounds.IsEmpty)
                return;

            Graphics g = e.Graphics;
            g.SmoothingMode = SmoothingMode.AntiAlias;
            float pieHeight = bounds.Width * Math.Max(0, _sliceRelativeHeight);
            float angle = _initialAngle;
            for (int i = 0; i < _values.Length; i++)
            {
                if (_values[i] <= 0)
                    continue;
                float sweep = (float)(_values[i] / total * 360m);
                PointF offset = SliceOffset(bounds, angle, sweep, Displacement(i));
                RectangleF slice = new RectangleF(bounds.X + offset.X, bounds.Y + offset.Y, bounds.Width, bounds.Height);
                Color surface = SliceColor(i);

                if (pieHeight > 0)
                {
                    Color side = _shadowStyle == ShadowStyle.NoShadow ? surface : ControlPaint.Dark(surface);
                    using (Brush sideBrush = new SolidBrush(side))
                    {
                        for (float h = pieHeight; h > 0; h -= 1)
                            g.FillPie(sideBrush, slice.X, slice.Y + h, slice.Width, slice.Height, angle, sweep);
                    }
                }

                if (_shadowStyle == ShadowStyle.GradualShadow)
                {
                    using (Brush brush = new LinearGradientBrush(slice, ControlPaint.Light(surface), surface, LinearGradientMode.ForwardDiagonal))
                        g.FillPie(brush, slice.X, slice.Y, slice.Width, slice.Height, angle, sweep);
                }
                else
                {
                    using (Brush brush = new SolidBrush(surface))
                        g.FillPie(brush, slice.X, slice.Y, slice.Width, slice.Height, angle, sweep);
                }

                if (_edgeLineWidth > 0 && _edgeColorType != EdgeColorType.NoEdge)
                {
                    using (Pen pen = new Pen(EdgeColor(surface), _edgeLineWidth))
                        g.DrawPie(pen, slice.X, slice.Y, slice.Width, slice.Height, angle, sweep);
                }

                if (_texts != null && i < _texts.Length && !string.IsNullOrEmpty(_texts[i]))
                {
                    PointF textOffset = SliceOffset(slice, angle, sweep, 0.3f);
                    SizeF textSize = g.MeasureString(_texts[i], Font);
                    using (Brush textBrush = new SolidBrush(ForeColor))
                        g.DrawString(_texts[i], Font, textBrush, slice.X + slice.Width / 2 + textOffset.X - textSize.Width / 2, slice.Y + slice.Height / 2 + textOffset.Y - textSize.Height / 2);
                }
                angle += sweep;
            }
        }

        // The slice under a point of the control, or -1.
        private int SliceAt(Point p)
        {
            decimal total = Total();
            RectangleF bounds = PieBounds();
            if (total <= 0 || bounds.IsEmpty)
                return -1;
            float angle = _initialAngle;
            for (int i = 0; i < _values.Length; i++)
            {
                if (_values[i] <= 0)
                    continue;
                float sweep = (float)(_values[i] / total * 360m);
                PointF offset = SliceOffset(bounds, angle, sweep, Displacement(i));
                using (GraphicsPath path = new GraphicsPath())
                {
                    path.AddPie(bounds.X + offset.X, bounds.Y + offset.Y, bounds.Width, bounds.Height, angle, sweep);
                    if (path.IsVisible(p))
                        return i;
                }
                angle += sweep;
            }
            return -1;
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            int slice = SliceAt(e.Location);
            if (slice == _toolTipSlice)
                return;
            _toolTipSlice = slice;
            if (slice >= 0 && _toolTips != null && slice < _toolTips.Length)
                _toolTip.SetToolTip(this, _toolTips[slice]);
            else
                _toolTip.SetToolTip(this, null);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                _toolTip.Dispose();
            base.Dispose(disposing);
        }
    }
}
