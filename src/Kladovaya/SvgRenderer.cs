/*
 * Turns SVG mask files embedded in the assembly into frozen WPF DrawingGroups, caching one per
 * relative path. Load finds the resource by name suffix and parses its XML; Parse sets up the
 * viewBox frame, and Walk descends the element tree carrying a cloned Style of inherited paint
 * settings. For each element ApplyStyle merges attributes and inline CSS into that Style,
 * ParseTransform and opacity may wrap it in a child group, and Shape builds the geometry drawn
 * with the resulting fill and pen. Resources that are missing or fail to parse become a drawing of
 * red text instead.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Media;
using System.Xml.Linq;

namespace Kladovaya
{
    // Минимальный обработчик SVG, чтобы маски рисовались без стороннего
    // пакета. Поддерживает: path, circle, ellipse, rect, line, polygon,
    // polyline и группы с атрибутами fill / stroke / stroke-width /
    // fill-opacity / stroke-opacity / fill-rule / opacity /
    // stroke-linecap / stroke-linejoin / transform (translate, scale,
    // rotate, matrix).
    // Стили (style="fill:#...;stroke:#...") тоже учитываются.
    public static class SvgRenderer
    {
        private static readonly CultureInfo Inv = CultureInfo.InvariantCulture;
        /// <summary>
        /// Keyed by the path exactly as passed, so two spellings of one mask get separate entries.
        /// </summary>
        private static readonly Dictionary<string, DrawingGroup> Cache =
            new Dictionary<string, DrawingGroup>();

        /// <summary>
        /// Returns the cached drawing when present; otherwise it builds, freezes and stores one,
        /// including the placeholder for failures, so a failing path is not searched or parsed
        /// again.
        /// </summary>
        public static DrawingGroup Load(string relPath)
        {
            DrawingGroup cached;
            if (Cache.TryGetValue(relPath, out cached)) return cached;

            var asm = Assembly.GetExecutingAssembly();
            // маска ищется по хвосту имени ресурса — namespace сборки тут ни к чему
            string suffix = "Masks." + relPath.Replace('/', '.').Replace('\\', '.');
            // A path "a/b.svg" becomes the suffix "Masks.a.b.svg", matched case-insensitively
            // against the end of each manifest resource name; the first match wins.
            string resName = asm.GetManifestResourceNames()
                .FirstOrDefault(n => n.EndsWith(suffix, StringComparison.OrdinalIgnoreCase));
            DrawingGroup g;
            if (resName == null)
            {
                g = Missing(relPath);
            }
            else
            {
                try
                {
                    using (var s = asm.GetManifestResourceStream(resName))
                        g = Parse(XDocument.Load(s).Root);
                }
                catch (Exception ex) { g = Missing(relPath + "\n" + ex.Message); }
            }
            // Freezing makes the drawing immutable, which lets the one cached instance back every
            // DrawingImage built from it.
            g.Freeze();
            Cache[relPath] = g;
            return g;
        }

        /// <summary>
        /// Parses SVG text directly, with no caching and no freezing; XML errors propagate to the
        /// caller.
        /// </summary>
        public static DrawingGroup ParseString(string svg)
        {
            return Parse(XDocument.Parse(svg).Root);
        }

        /// <summary>
        /// Placeholder drawing: a 400×500 transparent frame with the message drawn as dark red text
        /// geometry, the same default size that Parse uses.
        /// </summary>
        private static DrawingGroup Missing(string text)
        {
            var g = new DrawingGroup();
            var ft = new FormattedText("нет маски\n" + text,
                CultureInfo.CurrentCulture, FlowDirection.LeftToRight,
                new Typeface("Georgia"), 18, Brushes.DarkRed, 1.0);
            g.Children.Add(new GeometryDrawing(Brushes.Transparent, null,
                new RectangleGeometry(new Rect(0, 0, 400, 500))));
            g.Children.Add(new GeometryDrawing(Brushes.DarkRed, null,
                ft.BuildGeometry(new Point(20, 200))));
            return g;
        }

        // ---------------------------------------------------------------
        // Разбор
        // ---------------------------------------------------------------
        private static DrawingGroup Parse(XElement root)
        {
            var dg = new DrawingGroup();
            // 400×500 is the frame used when the root has neither a viewBox nor width and height.
            double vbX = 0, vbY = 0, vbW = 400, vbH = 500;
            string vb = (string)root.Attribute("viewBox");
            if (vb != null)
            {
                var n = Nums(vb);
                if (n.Length == 4)
                {
                    vbX = n[0]; vbY = n[1]; vbW = n[2]; vbH = n[3];
                    // Shifts content so the viewBox origin lands at 0,0; a viewBox of "50 20 300
                    // 400" moves everything by (-50, -20).
                    if (n[0] != 0 || n[1] != 0) dg.Transform = new TranslateTransform(-n[0], -n[1]);
                }
            }
            else
            {
                double w, h;
                if (Len((string)root.Attribute("width"), out w)) vbW = w;
                if (Len((string)root.Attribute("height"), out h)) vbH = h;
            }
            // A transparent rectangle over the whole frame makes the drawing's bounds equal the
            // viewBox even when the shapes leave margins, so the image keeps its intended size and
            // position.
            dg.Children.Add(new GeometryDrawing(Brushes.Transparent, null,
                new RectangleGeometry(new Rect(vbX, vbY, vbW, vbH))));

            // Root style: black fill, no stroke, width 1, per the field defaults.
            var style = new Style();
            foreach (var el in root.Elements()) Walk(el, style, dg);
            return dg;
        }

        /// <summary>
        /// Paint settings inherited down the tree; each element works on its own copy so sibling
        /// and parent settings stay untouched.
        /// </summary>
        private class Style
        {
            public Brush Fill = Brushes.Black;
            public Brush Stroke;
            public double StrokeWidth = 1.0;
            public double FillOpacity = 1.0;
            public double StrokeOpacity = 1.0;
            public PenLineCap Cap = PenLineCap.Flat;
            public PenLineJoin Join = PenLineJoin.Miter;
            public double[] Dash;
            public bool EvenOdd;
            /// <summary>
            /// A shallow copy is enough because the brushes are shared read-only and Dash arrays
            /// are replaced, not edited.
            /// </summary>
            public Style Clone() { return (Style)MemberwiseClone(); }
        }

        private static void Walk(XElement el, Style inherited, DrawingGroup parent)
        {
            string tag = el.Name.LocalName.ToLowerInvariant();
            if (tag == "defs" || tag == "title" || tag == "desc" || tag == "metadata" || tag == "style")
                return;

            // Attributes and inline CSS are resolved before the grouping and container checks, so
            // a g element passes its settings to all its children.
            var st = ApplyStyle(el, inherited);
            double opacity = Num(Attr(el, "opacity"), 1.0);
            Transform tr = ParseTransform(Attr(el, "transform"));

            DrawingGroup target = parent;
            // A child group is made only when there is a transform or partial opacity; it applies
            // to the element and, for containers, to all its descendants as one unit.
            if (tr != null || opacity < 1.0)
            {
                var g = new DrawingGroup { Transform = tr, Opacity = opacity };
                parent.Children.Add(g);
                target = g;
            }

            if (tag == "g" || tag == "svg" || tag == "a" || tag == "switch")
            {
                foreach (var c in el.Elements()) Walk(c, st, target);
                return;
            }

            Geometry geo = Shape(tag, el, st);
            if (geo == null) return;

            // A fill of null, from "none", means the shape is drawn only with its outline.
            Brush fill = st.Fill == null ? null : WithOpacity(st.Fill, st.FillOpacity);
            Pen pen = null;
            // A zero or negative stroke width drops the pen even when a stroke colour is set.
            if (st.Stroke != null && st.StrokeWidth > 0)
            {
                pen = new Pen(WithOpacity(st.Stroke, st.StrokeOpacity), st.StrokeWidth)
                {
                    StartLineCap = st.Cap, EndLineCap = st.Cap, DashCap = st.Cap, LineJoin = st.Join
                };
                if (st.Dash != null && st.Dash.Length > 0)
                    pen.DashStyle = new DashStyle(st.Dash.Select(d => d / st.StrokeWidth), 0);
            }
            // Shapes with neither fill nor pen are skipped instead of adding invisible drawings.
            if (fill == null && pen == null) return;
            target.Children.Add(new GeometryDrawing(fill, pen, geo));
        }

        private static Geometry Shape(string tag, XElement el, Style st)
        {
            switch (tag)
            {
                case "path":
                {
                    string d = Attr(el, "d");
                    if (string.IsNullOrWhiteSpace(d)) return null;
                    d = d.Trim();
                    // Prefixes the WPF path syntax fill-rule marker, F0 for even-odd and F1 for
                    // nonzero, unless the data already begins with one.
                    if (!d.StartsWith("F")) d = (st.EvenOdd ? "F0 " : "F1 ") + d;
                    // Path data WPF cannot parse makes the shape disappear instead of failing the
                    // whole mask.
                    try { return Geometry.Parse(d); } catch { return null; }
                }
                case "circle":
                {
                    double cx = Num(Attr(el, "cx"), 0), cy = Num(Attr(el, "cy"), 0), r = Num(Attr(el, "r"), 0);
                    return new EllipseGeometry(new Point(cx, cy), r, r);
                }
                case "ellipse":
                {
                    double cx = Num(Attr(el, "cx"), 0), cy = Num(Attr(el, "cy"), 0);
                    return new EllipseGeometry(new Point(cx, cy), Num(Attr(el, "rx"), 0), Num(Attr(el, "ry"), 0));
                }
                case "rect":
                {
                    double x = Num(Attr(el, "x"), 0), y = Num(Attr(el, "y"), 0);
                    double w = Num(Attr(el, "width"), 0), h = Num(Attr(el, "height"), 0);
                    double rx = Num(Attr(el, "rx"), double.NaN), ry = Num(Attr(el, "ry"), double.NaN);
                    // A missing corner radius copies the other one: rx absent and ry 5 gives 5 and
                    // 5; both absent give square corners.
                    if (double.IsNaN(rx)) rx = double.IsNaN(ry) ? 0 : ry;
                    if (double.IsNaN(ry)) ry = rx;
                    return new RectangleGeometry(new Rect(x, y, w, h), rx, ry);
                }
                case "line":
                    return new LineGeometry(
                        new Point(Num(Attr(el, "x1"), 0), Num(Attr(el, "y1"), 0)),
                        new Point(Num(Attr(el, "x2"), 0), Num(Attr(el, "y2"), 0)));
                case "polygon":
                case "polyline":
                {
                    var n = Nums(Attr(el, "points"));
                    // Fewer than four numbers is under two points, so there is no segment to draw.
                    if (n.Length < 4) return null;
                    var pf = new PathFigure { StartPoint = new Point(n[0], n[1]),
                        IsClosed = tag == "polygon", IsFilled = true };
                    // Numbers are read in x,y pairs; a trailing odd number is ignored by the i + 1
                    // bound.
                    for (int i = 2; i + 1 < n.Length; i += 2)
                        pf.Segments.Add(new LineSegment(new Point(n[i], n[i + 1]), true));
                    return new PathGeometry { FillRule = st.EvenOdd ? FillRule.EvenOdd : FillRule.Nonzero,
                        Figures = { pf } };
                }
                default:
                    return null;
            }
        }

        // ---------------------------------------------------------------
        // Стили
        // ---------------------------------------------------------------
        private static Style ApplyStyle(XElement el, Style inherited)
        {
            // Every attribute goes into the map first and style declarations after, so an inline
            // style value overrides the same-named attribute on that element.
            var s = inherited.Clone();
            var map = new Dictionary<string, string>();
            foreach (var a in el.Attributes()) map[a.Name.LocalName.ToLowerInvariant()] = a.Value.Trim();
            string css = Attr(el, "style");
            if (css != null)
                foreach (var decl in css.Split(';'))
                {
                    int c = decl.IndexOf(':');
                    if (c < 0) continue;
                    // Splitting at the first colon keeps values that contain colons themselves;
                    // declarations with no colon are skipped.
                    map[decl.Substring(0, c).Trim().ToLowerInvariant()] = decl.Substring(c + 1).Trim();
                }

            string v;
            if (map.TryGetValue("fill", out v)) s.Fill = ParseBrush(v, s.Fill);
            if (map.TryGetValue("stroke", out v)) s.Stroke = ParseBrush(v, s.Stroke);
            // Values Len cannot read leave the inherited width unchanged.
            if (map.TryGetValue("stroke-width", out v)) { double d; if (Len(v, out d)) s.StrokeWidth = d; }
            if (map.TryGetValue("fill-opacity", out v)) s.FillOpacity = Num(v, 1);
            if (map.TryGetValue("stroke-opacity", out v)) s.StrokeOpacity = Num(v, 1);
            if (map.TryGetValue("fill-rule", out v)) s.EvenOdd = v == "evenodd";
            if (map.TryGetValue("stroke-linecap", out v))
                s.Cap = v == "round" ? PenLineCap.Round : v == "square" ? PenLineCap.Square : PenLineCap.Flat;
            if (map.TryGetValue("stroke-linejoin", out v))
                s.Join = v == "round" ? PenLineJoin.Round : v == "bevel" ? PenLineJoin.Bevel : PenLineJoin.Miter;
            if (map.TryGetValue("stroke-dasharray", out v))
                s.Dash = v == "none" ? null : Nums(v);
            return s;
        }

        private static Brush ParseBrush(string v, Brush current)
        {
            if (string.IsNullOrEmpty(v) || v == "inherit") return current;
            if (v == "none" || v == "transparent") return null;
            if (v == "currentColor") return Brushes.Black;
            // Gradient and pattern references keep the inherited brush, or gray when there is
            // none.
            if (v.StartsWith("url(")) return current ?? Brushes.Gray;   // градиенты здесь не рисуем
            try
            {
                var m = Regex.Match(v, @"rgba?\(\s*([\d.]+)%?\s*,\s*([\d.]+)%?\s*,\s*([\d.]+)%?\s*(?:,\s*([\d.]+))?\s*\)");
                if (m.Success)
                {
                    byte r = (byte)Num(m.Groups[1].Value, 0);
                    byte g = (byte)Num(m.Groups[2].Value, 0);
                    byte b = (byte)Num(m.Groups[3].Value, 0);
                    // The alpha component is scaled from 0–1 to a byte: 0.5 gives 127.
                    byte a = m.Groups[4].Success ? (byte)(Num(m.Groups[4].Value, 1) * 255) : (byte)255;
                    var br = new SolidColorBrush(Color.FromArgb(a, r, g, b));
                    br.Freeze(); return br;
                }
                // Short hex is widened digit by digit, so "#f80" becomes "#ff8800".
                if (v.StartsWith("#") && v.Length == 4)
                    v = "#" + v[1] + v[1] + v[2] + v[2] + v[3] + v[3];
                var sb = new SolidColorBrush((Color)ColorConverter.ConvertFromString(v));
                sb.Freeze();
                return sb;
            }
            catch { return current; }
        }

        private static Brush WithOpacity(Brush b, double op)
        {
            // Brushes from ParseBrush are frozen and shared, so a copy is made to carry the
            // opacity.
            if (op >= 1.0) return b;
            var c = b.Clone();
            c.Opacity = op;
            c.Freeze();
            return c;
        }

        /// <summary>
        /// Reads the SVG transform list into one WPF transform, or null when nothing usable is
        /// found; unknown functions are skipped.
        /// </summary>
        private static Transform ParseTransform(string s)
        {
            if (string.IsNullOrWhiteSpace(s)) return null;
            var group = new TransformGroup();
            var nodes = new List<Transform>();
            foreach (Match m in Regex.Matches(s, @"(\w+)\s*\(([^)]*)\)"))
            {
                string fn = m.Groups[1].Value.ToLowerInvariant();
                double[] n = Nums(m.Groups[2].Value);
                Transform t = null;
                switch (fn)
                {
                    case "translate": t = new TranslateTransform(n.Length > 0 ? n[0] : 0, n.Length > 1 ? n[1] : 0); break;
                    // With one argument scale is uniform: "scale(2)" gives 2 on both axes.
                    case "scale": t = new ScaleTransform(n.Length > 0 ? n[0] : 1, n.Length > 1 ? n[1] : n.Length > 0 ? n[0] : 1); break;
                    case "rotate":
                        // Three arguments rotate about the point given by the second and third.
                        t = n.Length >= 3 ? new RotateTransform(n[0], n[1], n[2])
                            : new RotateTransform(n.Length > 0 ? n[0] : 0);
                        break;
                    case "matrix": if (n.Length == 6) t = new MatrixTransform(n[0], n[1], n[2], n[3], n[4], n[5]); break;
                    case "skewx": t = new SkewTransform(n.Length > 0 ? n[0] : 0, 0); break;
                    case "skewy": t = new SkewTransform(0, n.Length > 0 ? n[0] : 0); break;
                }
                if (t != null) nodes.Add(t);
            }
            if (nodes.Count == 0) return null;
            if (nodes.Count == 1) return nodes[0];
            // An SVG list applies its rightmost function to points first, while a TransformGroup
            // applies its first child first, so the list is reversed: "translate(10,0) scale(2)"
            // becomes scale then translate.
            for (int i = nodes.Count - 1; i >= 0; i--) group.Children.Add(nodes[i]);
            return group;
        }

        // ---------------------------------------------------------------
        // Утилиты
        // ---------------------------------------------------------------
        private static string Attr(XElement el, string name)
        {
            var a = el.Attribute(name);
            return a == null ? null : a.Value;
        }

        /// <summary>
        /// Returns def for blank or unreadable text.
        /// </summary>
        private static double Num(string s, double def)
        {
            if (string.IsNullOrWhiteSpace(s)) return def;
            double d;
            return Len(s, out d) ? d : def;
        }

        /// <summary>
        /// Accepts an optional "px" or "%" suffix and parses the remainder with invariant culture,
        /// so "2.5px" and "2.5" both give 2.5 whatever the system locale.
        /// </summary>
        private static bool Len(string s, out double d)
        {
            d = 0;
            if (string.IsNullOrWhiteSpace(s)) return false;
            s = s.Trim();
            if (s.EndsWith("px")) s = s.Substring(0, s.Length - 2);
            else if (s.EndsWith("%")) s = s.Substring(0, s.Length - 1);
            return double.TryParse(s, NumberStyles.Float, Inv, out d);
        }

        /// <summary>
        /// Matches signed integers, decimals such as ".5", and exponents, so "1-2" reads as 1 and
        /// -2 with no separator.
        /// </summary>
        private static readonly Regex NumRx = new Regex(
            @"-?(?:\d+\.?\d*|\.\d+)(?:[eE][-+]?\d+)?", RegexOptions.Compiled);

        /// <summary>
        /// Pulls every number out of a list with any separators; blank input gives an empty array,
        /// which the callers' length checks handle.
        /// </summary>
        private static double[] Nums(string s)
        {
            if (string.IsNullOrWhiteSpace(s)) return new double[0];
            return NumRx.Matches(s).Cast<Match>()
                .Select(m => double.Parse(m.Value, Inv)).ToArray();
        }
    }
}
