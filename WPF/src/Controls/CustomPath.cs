/*
 * Draws a shape from the Geometry held in Data, and can clip its own layout to that geometry. When
 * IsClipToSelf is set, GetLayoutClip returns Data and StrokeThickness becomes twice
 * DisplayStrokeThickness. The stroke is centred on the outline, so the clip removes its outer half
 * and the visible stroke keeps the DisplayStrokeThickness width. Both change callbacks recompute
 * StrokeThickness from the current pair of values, so the result is the same whichever property is
 * set first.
 */
using System.Windows.Media;
using System.Windows;
using System.Windows.Shapes;

namespace WPF.Controls
{
    public class CustomPath : Shape
    {
        /// <summary>
        /// Returning null leaves the layout unclipped; with IsClipToSelf the path geometry itself
        /// becomes the clip.
        /// </summary>
        protected override Geometry GetLayoutClip(Size layoutSlotSize)
        {
            if (this.IsClipToSelf)
            {
                return this.Data;
            }
            return null;
        }
        public static readonly DependencyProperty IsClipToSelfProperty = DependencyProperty.Register("IsClipToSelf", typeof(bool), typeof(CustomPath), new PropertyMetadata(false, OnIsClipToSeftChanged));
        public static readonly DependencyProperty DataProperty = DependencyProperty.Register("Data", typeof(Geometry), typeof(CustomPath), new PropertyMetadata(null, new PropertyChangedCallback(OnDataChanged)));


        public Geometry Data
        {
            get
            {
                return (Geometry)base.GetValue(DataProperty);
            }
            set
            {
                base.SetCurrentValue(DataProperty, value);
            }
        }
        public bool IsClipToSelf
        {
            get
            {
                return (bool)base.GetValue(IsClipToSelfProperty);
            }
            set
            {
                base.SetCurrentValue(IsClipToSelfProperty, value);
            }
        }


        public static readonly DependencyProperty DisplayStrokeThicknessProperty
             = DependencyProperty.Register("DisplayStrokeThickness", typeof(double?), typeof(CustomPath), new PropertyMetadata(null, OnDisplayStrokeThicknessChanged));
        public double? DisplayStrokeThickness
        {
            get
            {
                return (double?)base.GetValue(DisplayStrokeThicknessProperty);
            }
            set
            {
                base.SetCurrentValue(DisplayStrokeThicknessProperty, value);
            }
        }


        /// <summary>
        /// A null DisplayStrokeThickness leaves StrokeThickness as it was set directly. Example:
        /// DisplayStrokeThickness 3 gives StrokeThickness 6 with IsClipToSelf and 3 without it.
        /// </summary>
        private static void OnDisplayStrokeThicknessChanged(object sender, DependencyPropertyChangedEventArgs args)
        {
            var p = (sender as CustomPath);
            if (!p.DisplayStrokeThickness.HasValue) return;
            if (p.IsClipToSelf)
            {
                if (p.DisplayStrokeThickness.HasValue)
                {
                    p.StrokeThickness = p.DisplayStrokeThickness.Value * 2;
                }
            }
            else
            {
                p.StrokeThickness = p.DisplayStrokeThickness.Value;
            }
        }
        /// <summary>
        /// Unlike the thickness callback, this one redraws even when DisplayStrokeThickness is
        /// null.
        /// </summary>
        private static void OnIsClipToSeftChanged(object sender, DependencyPropertyChangedEventArgs args)
        {
            var p = (sender as CustomPath);
            if (p.DisplayStrokeThickness.HasValue)
            {
                if (p.IsClipToSelf)
                {
                    p.StrokeThickness = p.DisplayStrokeThickness.Value * 2;
                }
                else
                {
                    p.StrokeThickness = p.DisplayStrokeThickness.Value;
                }
            }
            p.InvalidateVisual();
        }

        private static void OnDataChanged(object sender, DependencyPropertyChangedEventArgs args)
        {
            // A geometry of another size changes the desired size too.
            (sender as CustomPath).InvalidateMeasure();
            (sender as CustomPath).InvalidateVisual();
        }

        protected override Geometry DefiningGeometry
        {
            get
            {
                // An empty PathGeometry stands in for a null Data, so the shape always has a
                // geometry to measure and render.
                if (Data == null) return new PathGeometry();
                return this.Data;
            }
        }
    }
}
