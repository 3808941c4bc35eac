// Stand-in for the maker's TorteDex.Gis.GoogleEarth.GeMap, the control that hosts a Google Earth
// view. Google Earth is a host program that is not rebuilt here: this control keeps the map's
// paths, models, camera and layers and draws them in a plain latitude/longitude view (GDI+),
// centred on the main camera (or, without one, fitted to what the map holds).
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using TorteDex.ComponentModel;
using TorteDex.Maths.LinearAlgebra;

namespace TorteDex.Gis.GoogleEarth
{
    public class GeMap : UserControl, IMap
    {
        private readonly List<GeLargePath> _paths = new List<GeLargePath>();
        private readonly List<IModel> _models = new List<IModel>();
        private readonly Layer _gridLayer = new Layer("Latitude/Longitude Grid");
        private readonly Layer _pathsLayer = new Layer("Paths");
        private readonly Layer _modelsLayer = new Layer("Models");
        private readonly Dictionary<Layer, bool> _layerVisibility = new Dictionary<Layer, bool>();
        private ICamera _mainCamera;

        public GeMap()
        {
            DoubleBuffered = true;
            ResizeRedraw = true;
            BackColor = Color.FromArgb(24, 40, 64);
            ForeColor = Color.White;
            foreach (var layer in new[] { _gridLayer, _pathsLayer, _modelsLayer })
                _layerVisibility.Add(layer, true);
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public new string Name
        {
            get { return base.Name; }
            set
            {
                BeforePropertyChangedName(value);
                base.Name = value;
                OnPropertyChanged("Name");
            }
        }

        /// <summary>
        /// Always true: the stand-in has no host program to wait for.
        /// </summary>
        public bool IsMapLoaded
        {
            get { return true; }
        }

        public ICamera MainCamera
        {
            get { return _mainCamera; }
            set
            {
                var oldCamera = _mainCamera as INotifyPropertyChanged;
                if (oldCamera != null)
                    oldCamera.PropertyChanged -= ItemPropertyChanged;
                _mainCamera = value;
                var newCamera = _mainCamera as INotifyPropertyChanged;
                if (newCamera != null)
                    newCamera.PropertyChanged += ItemPropertyChanged;
                OnPropertyChanged("MainCamera");
                Redraw();
            }
        }

        public void AddPath(GeLargePath path)
        {
            _paths.Add(path);
            path.PointsChanged += (sender, e) => Redraw();
            Redraw();
        }

        public void AddModel(IModel model)
        {
            _models.Add(model);
            var notifying = model as INotifyPropertyChanged;
            if (notifying != null)
                notifying.PropertyChanged += ItemPropertyChanged;
            Redraw();
        }

        public Layer[] GetSupportedLayers()
        {
            return _layerVisibility.Keys.ToArray();
        }

        public bool IsLayerVisible(Layer layer)
        {
            return _layerVisibility[layer];
        }

        public void ToggleLayerVisibility(Layer layer, bool visible)
        {
            _layerVisibility[layer] = visible;
            Redraw();
        }

        /// <summary>
        /// Called before the name changes; throw to refuse the new name.
        /// </summary>
        protected virtual void BeforePropertyChangedName(string value)
        {
        }

        private void OnPropertyChanged(string propertyName)
        {
            var handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }

        private void ItemPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            Redraw();
        }

        /// <summary>
        /// Repaints; paths load and models move on other threads.
        /// </summary>
        private void Redraw()
        {
            if (!IsHandleCreated)
                return;
            if (InvokeRequired)
                BeginInvoke(new Action(Invalidate));
            else
                Invalidate();
        }

        #region Drawing

        private List<Vector3[]> PathPoints()
        {
            return _paths.Select(p => p.GetPoints()).ToList();
        }

        private List<IModel> PlacedModels()
        {
            return _models.Where(m => m.Location != null).ToList();
        }

        /// <summary>
        /// The view's centre and its height in degrees of latitude: from the main camera's eye, else
        /// fitted to the paths and models, else the whole world.
        /// </summary>
        private void GetView(List<Vector3[]> paths, List<IModel> models, out double centreLat, out double centreLon, out double spanLat)
        {
            var camera = _mainCamera as GeCamera;
            if (camera != null && camera.Location != null)
            {
                var eye = camera.Location.Lla;
                centreLat = eye.X;
                centreLon = eye.Y;
                spanLat = GeCamera.ViewSpanInDegrees(eye.Z);
                return;
            }

            var points = paths.SelectMany(p => p).Concat(models.Select(m => m.Location.Lla)).ToList();
            if (points.Count == 0)
            {
                centreLat = 0;
                centreLon = 0;
                spanLat = 180;
                return;
            }
            double minLat = points.Min(p => p.X), maxLat = points.Max(p => p.X);
            double minLon = points.Min(p => p.Y), maxLon = points.Max(p => p.Y);
            centreLat = (minLat + maxLat) / 2;
            centreLon = (minLon + maxLon) / 2;
            double aspect = Height / (double)Math.Max(Width, 1);
            spanLat = Math.Max(Math.Max(maxLat - minLat, (maxLon - minLon) * Math.Cos(centreLat * Math.PI / 180) * aspect) * 1.2, 0.001);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            var g = e.Graphics;
            g.SmoothingMode = SmoothingMode.AntiAlias;

            var paths = PathPoints();
            var models = PlacedModels();
            double centreLat, centreLon, spanLat;
            GetView(paths, models, out centreLat, out centreLon, out spanLat);

            double pixelsPerDegree = Math.Max(Height, 1) / spanLat;
            double lonScale = Math.Max(Math.Cos(centreLat * Math.PI / 180), 0.01);
            Func<double, double, PointF> toScreen = (lat, lon) => new PointF(
                Clamp(Width / 2.0 + (lon - centreLon) * pixelsPerDegree * lonScale),
                Clamp(Height / 2.0 - (lat - centreLat) * pixelsPerDegree));

            if (_layerVisibility[_gridLayer])
                DrawGrid(g, centreLat, centreLon, spanLat, pixelsPerDegree * lonScale, toScreen);

            if (_layerVisibility[_pathsLayer])
            {
                using (var pen = new Pen(Color.Yellow, 2))
                {
                    foreach (var path in paths.Where(p => p.Length > 1))
                        g.DrawLines(pen, path.Select(p => toScreen(p.X, p.Y)).ToArray());
                }
            }

            if (_layerVisibility[_modelsLayer])
            {
                foreach (var model in models)
                {
                    var lla = model.Location.Lla;
                    var at = toScreen(lla.X, lla.Y);
                    DrawModelMarker(g, at, model.Attitude == null ? 0 : model.Attitude.AsYpr.YawInDegs);
                    var webModel = model as GeWebModel;
                    string label = string.Format(CultureInfo.InvariantCulture, "{0} {1:F5}, {2:F5}, {3:F0} m",
                        webModel == null ? string.Empty : webModel.DisplayName, lla.X, lla.Y, lla.Z).Trim();
                    TextRenderer.DrawText(g, label, Font, new Point((int)at.X + 9, (int)at.Y - 7), ForeColor);
                }
            }

            string caption = _mainCamera == null
                ? "No camera"
                : string.Format(CultureInfo.InvariantCulture, "{0}: {1:F5}, {2:F5}", _mainCamera.Name, centreLat, centreLon);
            TextRenderer.DrawText(g, caption, Font, new Point(4, 4), ForeColor);
        }

        /// <summary>
        /// An arrow pointing along the heading (yaw, clockwise from north).
        /// </summary>
        private static void DrawModelMarker(Graphics g, PointF at, double yawInDegs)
        {
            var state = g.Save();
            g.TranslateTransform(at.X, at.Y);
            g.RotateTransform((float)yawInDegs);
            var arrow = new[] { new PointF(0, -10), new PointF(7, 8), new PointF(0, 4), new PointF(-7, 8) };
            g.FillPolygon(Brushes.OrangeRed, arrow);
            g.DrawPolygon(Pens.White, arrow);
            g.Restore(state);
        }

        private void DrawGrid(Graphics g, double centreLat, double centreLon, double spanLat, double pixelsPerLonDegree, Func<double, double, PointF> toScreen)
        {
            double step = GridStep(spanLat / 4);
            double halfLat = spanLat / 2, halfLon = Width / 2.0 / pixelsPerLonDegree;
            using (var pen = new Pen(Color.FromArgb(70, 110, 150)))
            {
                for (double lat = Math.Ceiling((centreLat - halfLat) / step) * step; lat <= centreLat + halfLat; lat += step)
                {
                    var left = toScreen(lat, centreLon - halfLon);
                    g.DrawLine(pen, 0, left.Y, Width, left.Y);
                    TextRenderer.DrawText(g, FormatDegrees(lat, step), Font, new Point(2, (int)left.Y), pen.Color);
                }
                for (double lon = Math.Ceiling((centreLon - halfLon) / step) * step; lon <= centreLon + halfLon; lon += step)
                {
                    var top = toScreen(centreLat + halfLat, lon);
                    g.DrawLine(pen, top.X, 0, top.X, Height);
                    TextRenderer.DrawText(g, FormatDegrees(lon, step), Font, new Point((int)top.X + 2, Height - Font.Height - 2), pen.Color);
                }
            }
        }

        /// <summary>
        /// The round step (1, 2 or 5 times a power of ten degrees) nearest above the wanted one.
        /// </summary>
        private static double GridStep(double wanted)
        {
            double power = Math.Pow(10, Math.Floor(Math.Log10(wanted)));
            foreach (var factor in new[] { 1.0, 2.0, 5.0 })
                if (factor * power >= wanted)
                    return factor * power;
            return 10 * power;
        }

        private static string FormatDegrees(double value, double step)
        {
            int decimals = Math.Max(0, (int)Math.Ceiling(-Math.Log10(step)));
            return Math.Round(value, decimals).ToString("F" + decimals, CultureInfo.InvariantCulture) + "\u00B0";
        }

        /// <summary>
        /// Keeps far-off points inside what GDI+ can draw.
        /// </summary>
        private static float Clamp(double value)
        {
            return (float)Math.Max(-1e6, Math.Min(1e6, value));
        }

        #endregion
    }
}
