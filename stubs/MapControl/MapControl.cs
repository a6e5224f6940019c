// Stand-in for the XAML Map Control package (namespace MapControl). It draws no tiles: Map is a plain
// panel holding its layer and children, and places children that have MapPanel.Location at their
// Web-Mercator position (256-px tiles) relative to Center and ZoomLevel.
using System;
using System.Net.Http;
using System.Runtime.Caching;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace MapControl
{
    /// <summary>A geographic position in degrees; equal when both coordinates are equal.</summary>
    public class Location
    {
        public Location() { }

        public Location(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }

        public double Latitude { get; set; }
        public double Longitude { get; set; }

        public override bool Equals(object? obj) =>
            obj is Location other && Latitude.Equals(other.Latitude) && Longitude.Equals(other.Longitude);

        public override int GetHashCode() => HashCode.Combine(Latitude, Longitude);
    }

    /// <summary>Where the tiles of a MapTileLayer would come from; {z}/{x}/{y} in UriTemplate.</summary>
    public class TileSource
    {
        public string? UriTemplate { get; set; }
    }

    /// <summary>A tile layer, set as Map.MapLayer. Nothing is drawn.</summary>
    public class MapTileLayer : FrameworkElement
    {
        public TileSource? TileSource { get; set; }
        public string? SourceName { get; set; }
        public string? Description { get; set; }
    }

    public static class ImageLoader
    {
        public static HttpClient HttpClient { get; } = new HttpClient();
    }

    public static class TileImageLoader
    {
        public static ObjectCache? Cache { get; set; }
    }

    /// <summary>
    /// Arranges children that have an attached Location at their projected position (centred there)
    /// and stretches the others over the panel. Center and ZoomLevel are inherited from the Map.
    /// </summary>
    public class MapPanel : Panel
    {
        public static readonly DependencyProperty LocationProperty = DependencyProperty.RegisterAttached(
            "Location", typeof(Location), typeof(MapPanel),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsParentArrange));

        public static Location? GetLocation(UIElement element) => (Location?)element.GetValue(LocationProperty);

        public static void SetLocation(UIElement element, Location? value) => element.SetValue(LocationProperty, value);

        protected override Size MeasureOverride(Size availableSize)
        {
            foreach (UIElement child in InternalChildren)
            {
                child.Measure(GetLocation(child) != null ? new Size(double.PositiveInfinity, double.PositiveInfinity) : availableSize);
            }
            return new Size(double.IsInfinity(availableSize.Width) ? 0 : availableSize.Width,
                double.IsInfinity(availableSize.Height) ? 0 : availableSize.Height);
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            var center = (Location?)GetValue(Map.CenterProperty) ?? new Location();
            var zoomLevel = (double)GetValue(Map.ZoomLevelProperty);
            foreach (UIElement child in InternalChildren)
            {
                var location = GetLocation(child);
                if (location == null)
                {
                    child.Arrange(new Rect(finalSize));
                    continue;
                }
                var (x, y) = Project(location, zoomLevel);
                var (cx, cy) = Project(center, zoomLevel);
                var size = child.DesiredSize;
                child.Arrange(new Rect(finalSize.Width / 2 + x - cx - size.Width / 2,
                    finalSize.Height / 2 + y - cy - size.Height / 2, size.Width, size.Height));
            }
            return finalSize;
        }

        /// <summary>Web-Mercator world pixel of a location at a zoom level (256 * 2^zoom pixels wide).</summary>
        internal static (double X, double Y) Project(Location location, double zoomLevel)
        {
            var worldSize = 256d * Math.Pow(2d, zoomLevel);
            var lat = Math.Clamp(location.Latitude, -85.0511287798, 85.0511287798) * Math.PI / 180d;
            return ((location.Longitude + 180d) / 360d * worldSize,
                (1d - Math.Log(Math.Tan(lat) + 1d / Math.Cos(lat)) / Math.PI) / 2d * worldSize);
        }

        internal static Location Unproject(double x, double y, double zoomLevel)
        {
            var worldSize = 256d * Math.Pow(2d, zoomLevel);
            return new Location(
                Math.Atan(Math.Sinh(Math.PI * (1d - 2d * y / worldSize))) * 180d / Math.PI,
                x / worldSize * 360d - 180d);
        }
    }

    /// <summary>The map: a panel holding MapLayer (first) and its children. No tiles are drawn.</summary>
    public class Map : MapPanel
    {
        // Attached and inherited, so that MapPanels inside the map (e.g. of a MapItemsControl) see them.
        public static readonly DependencyProperty CenterProperty = DependencyProperty.RegisterAttached(
            "Center", typeof(Location), typeof(Map),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.Inherits | FrameworkPropertyMetadataOptions.AffectsArrange));

        public static readonly DependencyProperty ZoomLevelProperty = DependencyProperty.RegisterAttached(
            "ZoomLevel", typeof(double), typeof(Map),
            new FrameworkPropertyMetadata(1d, FrameworkPropertyMetadataOptions.Inherits | FrameworkPropertyMetadataOptions.AffectsArrange));

        public static readonly DependencyProperty MapLayerProperty = DependencyProperty.Register(
            "MapLayer", typeof(UIElement), typeof(Map), new PropertyMetadata(null, (d, e) =>
            {
                var children = ((Map)d).Children;
                if (e.OldValue is UIElement oldLayer) { children.Remove(oldLayer); }
                if (e.NewValue is UIElement newLayer) { children.Insert(0, newLayer); }
            }));

        public Map()
        {
            Background = Brushes.Transparent; // so that clicks on the empty map reach it
            ClipToBounds = true;
        }

        public Location? Center
        {
            get => (Location?)GetValue(CenterProperty);
            set => SetValue(CenterProperty, value);
        }

        public double ZoomLevel
        {
            get => (double)GetValue(ZoomLevelProperty);
            set => SetValue(ZoomLevelProperty, value);
        }

        public UIElement? MapLayer
        {
            get => (UIElement?)GetValue(MapLayerProperty);
            set => SetValue(MapLayerProperty, value);
        }

        /// <summary>The location under a point given relative to this map.</summary>
        public Location ViewToLocation(Point point)
        {
            var (cx, cy) = Project(Center ?? new Location(), ZoomLevel);
            return Unproject(cx + point.X - ActualWidth / 2, cy + point.Y - ActualHeight / 2, ZoomLevel);
        }
    }

    /// <summary>An ItemsControl on a MapPanel: item containers are placed by their MapPanel.Location.</summary>
    public class MapItemsControl : ItemsControl
    {
        static MapItemsControl()
        {
            var panel = new ItemsPanelTemplate(new FrameworkElementFactory(typeof(MapPanel)));
            panel.Seal();
            ItemsPanelProperty.OverrideMetadata(typeof(MapItemsControl), new FrameworkPropertyMetadata(panel));
        }
    }
}
