/*
 * Extends ComboBox with dependency properties for brushes in several states, item padding, edit
 * box margin, corner radii, popup offsets and placement, a tooltip switch and a selection-box
 * template selector. The class itself only stores these values. The default style looked up for
 * this type is what reads them, so their effect depends on that template. Each CLR property
 * forwards to GetValue and SetValue on its registered field.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace WPF.Controls
{
    public class EasyColorComboBox : ComboBox
    {
        /// <summary>
        /// The brushes come in five groups, Expand, Editable, MouseOver, ItemMouseOver and Disable,
        /// each with Foreground, Background and BorderBrush. Which part or state of the template
        /// uses each one is decided by the template, not here.
        /// </summary>
        public Brush ExpandForeground
        {
            get { return (Brush)GetValue(ExpandForegroundProperty); }
            // SetValue sets a local value, so assigning in code replaces any binding set locally
            // on the same property.
            set { SetValue(ExpandForegroundProperty, value); }
        }

        public Brush EditableForeground
        {
            get { return (Brush)GetValue(EditableForegroundProperty); }
            set { SetValue(EditableForegroundProperty, value); }
        }

        /// <summary>
        /// Default shares its RGB triple with ExpandForeground and ItemMouseOverForeground.
        /// </summary>
        public Brush MouseOverForeground
        {
            get { return (Brush)GetValue(MouseOverForegroundProperty); }
            set { SetValue(MouseOverForegroundProperty, value); }
        }

        public Brush ItemMouseOverForeground
        {
            get { return (Brush)GetValue(ItemMouseOverForegroundProperty); }
            set { SetValue(ItemMouseOverForegroundProperty, value); }
        }

        /// <summary>
        /// Default is a triple of its own, distinct from the other four foregrounds.
        /// </summary>
        public Brush DisableForeground
        {
            get { return (Brush)GetValue(DisableForegroundProperty); }
            set { SetValue(DisableForegroundProperty, value); }
        }

        /// <summary>
        /// Default matches MouseOverBackground and ExpandBorderBrush.
        /// </summary>
        public Brush ExpandBackground
        {
            get { return (Brush)GetValue(ExpandBackgroundProperty); }
            set { SetValue(ExpandBackgroundProperty, value); }
        }

        public Brush EditableBackground
        {
            get { return (Brush)GetValue(EditableBackgroundProperty); }
            set { SetValue(EditableBackgroundProperty, value); }
        }

        public Brush MouseOverBackground
        {
            get { return (Brush)GetValue(MouseOverBackgroundProperty); }
            set { SetValue(MouseOverBackgroundProperty, value); }
        }

        public Brush ItemMouseOverBackground
        {
            get { return (Brush)GetValue(ItemMouseOverBackgroundProperty); }
            set { SetValue(ItemMouseOverBackgroundProperty, value); }
        }

        /// <summary>
        /// Default matches DisableBorderBrush.
        /// </summary>
        public Brush DisableBackground
        {
            get { return (Brush)GetValue(DisableBackgroundProperty); }
            set { SetValue(DisableBackgroundProperty, value); }
        }

        public Brush ExpandBorderBrush
        {
            get { return (Brush)GetValue(ExpandBorderBrushProperty); }
            set { SetValue(ExpandBorderBrushProperty, value); }
        }

        public Brush EditableBorderBrush
        {
            get { return (Brush)GetValue(EditableBorderBrushProperty); }
            set { SetValue(EditableBorderBrushProperty, value); }
        }

        public Brush MouseOverBorderBrush
        {
            get { return (Brush)GetValue(MouseOverBorderBrushProperty); }
            set { SetValue(MouseOverBorderBrushProperty, value); }
        }

        public Brush ItemMouseOverBorderBrush
        {
            get { return (Brush)GetValue(ItemMouseOverBorderBrushProperty); }
            set { SetValue(ItemMouseOverBorderBrushProperty, value); }
        }

        public Brush DisableBorderBrush
        {
            get { return (Brush)GetValue(DisableBorderBrushProperty); }
            set { SetValue(DisableBorderBrushProperty, value); }
        }

        /// <summary>
        /// Thickness takes left, top, right and bottom; this default of 3, 0, 3, 0 pads only the
        /// sides.
        /// </summary>
        public Thickness ItemPadding

        {
            get { return (Thickness)GetValue(ItemPaddingProperty); }
            set { SetValue(ItemPaddingProperty, value); }
        }

        /// <summary>
        /// Same default as ItemPadding: 3 on the left and right, 0 on the top and bottom.
        /// </summary>
        public Thickness EditTextBoxMargin

        {
            get { return (Thickness)GetValue(EditTextBoxMarginProperty); }
            set { SetValue(EditTextBoxMarginProperty, value); }
        }

        /// <summary>
        /// Registered on this class and read by its template; defaults to 0 on every corner, as
        /// does PopupCornerRadius.
        /// </summary>
        public CornerRadius CornerRadius
        {
            get { return (CornerRadius)GetValue(CornerRadiusProperty); }
            set { SetValue(CornerRadiusProperty, value); }
        }

        public CornerRadius PopupCornerRadius
        {
            get { return (CornerRadius)GetValue(PopupCornerRadiusProperty); }
            set { SetValue(PopupCornerRadiusProperty, value); }
        }
        /// <summary>
        /// Popup offsets and placement are plain stored values; a popup in the template must bind
        /// to them to use them. Defaults are 0, 0 and PlacementMode.Bottom.
        /// </summary>
        public double PopupHorizontalOffset
        {
            get { return (double)GetValue(PopupHorizontalOffsetProperty); }
            set { SetValue(PopupHorizontalOffsetProperty, value); }
        }
        
        public double PopupVerticalOffset
        {
            get { return (double)GetValue(PopupVerticalOffsetProperty); }
            set { SetValue(PopupVerticalOffsetProperty, value); }

        }

        public PlacementMode PopupPlacement
        {
            get { return (PlacementMode)GetValue(PopupPlacementProperty); }
            set { SetValue(PopupPlacementProperty, value); }

        }

        /// <summary>
        /// Defaults to true; registered with no metadata options, so a change invalidates no
        /// layout.
        /// </summary>
        public bool IsShowToolTip
        {
            get { return (bool)GetValue(IsShowToolTipProperty); }
            set { SetValue(IsShowToolTipProperty, value); }
        }

        /// <summary>
        /// Default null. It is separate from ComboBox's own template selector properties and takes
        /// effect only where the template binds to it.
        /// </summary>
        public DataTemplateSelector SelectionBoxItemTemplateSelector
        {
            get { return (DataTemplateSelector)GetValue(SelectionBoxItemTemplateSelectorProperty); }
            set { SetValue(SelectionBoxItemTemplateSelectorProperty, value); }

        }

        #region DependencyProperty
        /// <summary>
        /// Each default brush is created once at registration and shared by every instance that
        /// sets no value of its own. The Inherits option lets these values take part in WPF
        /// property value inheritance down the element tree. EditableForeground is the only
        /// foreground whose default matches no other.
        /// </summary>
        public static readonly DependencyProperty ExpandForegroundProperty = DependencyProperty.Register("ExpandForeground", typeof(Brush), typeof(EasyColorComboBox), new FrameworkPropertyMetadata(new SolidColorBrush(Color.FromRgb(105, 104, 127)), FrameworkPropertyMetadataOptions.Inherits));
        public static readonly DependencyProperty EditableForegroundProperty = DependencyProperty.Register("EditableForeground", typeof(Brush), typeof(EasyColorComboBox), new FrameworkPropertyMetadata(new SolidColorBrush(Color.FromRgb(71, 70, 92)), FrameworkPropertyMetadataOptions.Inherits));
        public static readonly DependencyProperty MouseOverForegroundProperty = DependencyProperty.Register("MouseOverForeground", typeof(Brush), typeof(EasyColorComboBox), new FrameworkPropertyMetadata(new SolidColorBrush(Color.FromRgb(105, 104, 127)), FrameworkPropertyMetadataOptions.Inherits));
        public static readonly DependencyProperty ItemMouseOverForegroundProperty = DependencyProperty.Register("ItemMouseOverForeground", typeof(Brush), typeof(EasyColorComboBox), new FrameworkPropertyMetadata(new SolidColorBrush(Color.FromRgb(105, 104, 127)), FrameworkPropertyMetadataOptions.Inherits));
        public static readonly DependencyProperty DisableForegroundProperty = DependencyProperty.Register("DisableForeground", typeof(Brush), typeof(EasyColorComboBox), new FrameworkPropertyMetadata(new SolidColorBrush(Color.FromRgb(178, 177, 199)), FrameworkPropertyMetadataOptions.Inherits));

        /// <summary>
        /// ExpandBackground and MouseOverBackground share one triple; EditableBackground and
        /// ItemMouseOverBackground both use 255, 255, 255.
        /// </summary>
        public static readonly DependencyProperty ExpandBackgroundProperty = DependencyProperty.Register("ExpandBackground", typeof(Brush), typeof(EasyColorComboBox), new FrameworkPropertyMetadata(new SolidColorBrush(Color.FromRgb(241, 243, 251)), FrameworkPropertyMetadataOptions.Inherits));
        public static readonly DependencyProperty EditableBackgroundProperty = DependencyProperty.Register("EditableBackground", typeof(Brush), typeof(EasyColorComboBox), new FrameworkPropertyMetadata(new SolidColorBrush(Color.FromRgb(255, 255, 255)), FrameworkPropertyMetadataOptions.Inherits));
        public static readonly DependencyProperty MouseOverBackgroundProperty = DependencyProperty.Register("MouseOverBackground", typeof(Brush), typeof(EasyColorComboBox), new FrameworkPropertyMetadata(new SolidColorBrush(Color.FromRgb(241, 243, 251)), FrameworkPropertyMetadataOptions.Inherits));
        public static readonly DependencyProperty ItemMouseOverBackgroundProperty = DependencyProperty.Register("ItemMouseOverBackground", typeof(Brush), typeof(EasyColorComboBox), new FrameworkPropertyMetadata(new SolidColorBrush(Color.FromRgb(255, 255, 255)), FrameworkPropertyMetadataOptions.Inherits));
        public static readonly DependencyProperty DisableBackgroundProperty = DependencyProperty.Register("DisableBackground", typeof(Brush), typeof(EasyColorComboBox), new FrameworkPropertyMetadata(new SolidColorBrush(Color.FromRgb(230, 231, 239)), FrameworkPropertyMetadataOptions.Inherits));

        /// <summary>
        /// Of the border brushes, only ExpandBorderBrush and DisableBorderBrush differ from 255,
        /// 255, 255; each repeats the triple of its matching background.
        /// </summary>
        public static readonly DependencyProperty ExpandBorderBrushProperty = DependencyProperty.Register("ExpandBorderBrush", typeof(Brush), typeof(EasyColorComboBox), new FrameworkPropertyMetadata(new SolidColorBrush(Color.FromRgb(241, 243, 251)), FrameworkPropertyMetadataOptions.Inherits));
        public static readonly DependencyProperty EditableBorderBrushProperty = DependencyProperty.Register("EditableBorderBrush", typeof(Brush), typeof(EasyColorComboBox), new FrameworkPropertyMetadata(new SolidColorBrush(Color.FromRgb(255, 255, 255)), FrameworkPropertyMetadataOptions.Inherits));
        public static readonly DependencyProperty MouseOverBorderBrushProperty = DependencyProperty.Register("MouseOverBorderBrush", typeof(Brush), typeof(EasyColorComboBox), new FrameworkPropertyMetadata(new SolidColorBrush(Color.FromRgb(255, 255, 255)), FrameworkPropertyMetadataOptions.Inherits));
        public static readonly DependencyProperty ItemMouseOverBorderBrushProperty = DependencyProperty.Register("ItemMouseOverBorderBrush", typeof(Brush), typeof(EasyColorComboBox), new FrameworkPropertyMetadata(new SolidColorBrush(Color.FromRgb(255, 255, 255)), FrameworkPropertyMetadataOptions.Inherits));
        public static readonly DependencyProperty DisableBorderBrushProperty = DependencyProperty.Register("DisableBorderBrush", typeof(Brush), typeof(EasyColorComboBox), new FrameworkPropertyMetadata(new SolidColorBrush(Color.FromRgb(230, 231, 239)), FrameworkPropertyMetadataOptions.Inherits));


        /// <summary>
        /// AffectsParentMeasure makes a change to ItemPadding, EditTextBoxMargin, CornerRadius or
        /// PopupCornerRadius invalidate the measure of this control's parent, not its own.
        /// </summary>
        public static readonly DependencyProperty ItemPaddingProperty = DependencyProperty.Register("ItemPadding", typeof(Thickness), typeof(EasyColorComboBox), new FrameworkPropertyMetadata(new Thickness(3, 0, 3, 0), FrameworkPropertyMetadataOptions.AffectsParentMeasure));
        public static readonly DependencyProperty EditTextBoxMarginProperty = DependencyProperty.Register("EditTextBoxMargin", typeof(Thickness), typeof(EasyColorComboBox), new FrameworkPropertyMetadata(new Thickness(3, 0, 3, 0), FrameworkPropertyMetadataOptions.AffectsParentMeasure));
        public static readonly DependencyProperty CornerRadiusProperty = DependencyProperty.Register("CornerRadius", typeof(CornerRadius), typeof(EasyColorComboBox), new FrameworkPropertyMetadata(new CornerRadius(0, 0, 0, 0), FrameworkPropertyMetadataOptions.AffectsParentMeasure));

        public static readonly DependencyProperty PopupCornerRadiusProperty = DependencyProperty.Register("PopupCornerRadius", typeof(CornerRadius), typeof(EasyColorComboBox), new FrameworkPropertyMetadata(new CornerRadius(0, 0, 0, 0), FrameworkPropertyMetadataOptions.AffectsParentMeasure));
        /// <summary>
        /// AffectsMeasure invalidates this control's own measure when the popup offsets, placement
        /// or selection-box selector change.
        /// </summary>
        public static readonly DependencyProperty PopupHorizontalOffsetProperty = DependencyProperty.Register("PopupHorizontalOffset", typeof(double),typeof(EasyColorComboBox), new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.AffectsMeasure));
        public static readonly DependencyProperty PopupVerticalOffsetProperty = DependencyProperty.Register("PopupVerticalOffset",typeof(double),typeof(EasyColorComboBox), new FrameworkPropertyMetadata(0.0,FrameworkPropertyMetadataOptions.AffectsMeasure));
        public static readonly DependencyProperty PopupPlacementProperty = DependencyProperty.Register("PopupPlacement",typeof(PlacementMode),typeof(EasyColorComboBox), new FrameworkPropertyMetadata(PlacementMode.Bottom,FrameworkPropertyMetadataOptions.AffectsMeasure));


        public static readonly DependencyProperty IsShowToolTipProperty = DependencyProperty.Register("IsShowToolTip", typeof(bool), typeof(EasyColorComboBox), new FrameworkPropertyMetadata(true));
        public static readonly DependencyProperty SelectionBoxItemTemplateSelectorProperty = DependencyProperty.Register("SelectionBoxItemTemplateSelector", typeof(DataTemplateSelector), typeof(EasyColorComboBox), new FrameworkPropertyMetadata(null,FrameworkPropertyMetadataOptions.AffectsMeasure));


        #endregion

        static EasyColorComboBox()
        {
            // Makes WPF look up the default style keyed by EasyColorComboBox instead of the
            // ComboBox style, which is where these properties get read.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(EasyColorComboBox), new FrameworkPropertyMetadata(typeof(EasyColorComboBox)));
        }
    }
}
