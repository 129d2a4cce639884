/*
 * Defines a Button subclass that stores a full set of per-state appearance values as dependency
 * properties. These are foreground, background and border brushes for checked, unchecked,
 * mouse-over, pressed and disabled looks, plus three state paddings, a content margin and a corner
 * radius. Each CLR property is a thin wrapper over GetValue and SetValue, so XAML attributes,
 * bindings, style setters and code all write the same dependency-property store. The static
 * constructor points the default style key at this type, so the visible result comes from a style
 * written for EasyColorButton; the class itself has no logic that picks one state's values over
 * another.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace WPF.Controls
{
    /// <summary>
    /// Every property below follows one pattern: a public static readonly registration field and a
    /// CLR wrapper whose getter casts the stored object back to the registered type. SetValue
    /// rejects a value of the wrong type, and an unset property returns its metadata default, so
    /// these casts hold.
    /// </summary>
    public class EasyColorButton : Button
    {

        #region CheckedForeground
        /// <summary>
        /// Registered with Inherits, so a value set on an ancestor element reaches a nested
        /// EasyColorButton that has no local, template or style value of its own. The default
        /// brush, RGB 48,48,48, is created once at registration and shared by every button that
        /// keeps the default.
        /// </summary>
        public static readonly DependencyProperty CheckedForegroundProperty = DependencyProperty.Register("CheckedForeground", typeof(Brush), typeof(EasyColorButton), new FrameworkPropertyMetadata(new SolidColorBrush(Color.FromRgb(48, 48, 48)), FrameworkPropertyMetadataOptions.Inherits));
        /// <summary>
        /// Assigning a brush here overrides the inherited and default values on this instance only;
        /// ClearValue on the property restores them.
        /// </summary>
        public Brush CheckedForeground
        {
            get
            {
                return (Brush)GetValue(CheckedForegroundProperty);
            }
            set
            {
                SetValue(CheckedForegroundProperty, value);
            }
        }
        #endregion

        #region UnCheckedForeground
        /// <summary>
        /// Same pattern with default RGB 239,239,239; because of Inherits, setting this once on a
        /// containing panel changes every button inside it that has no value of its own.
        /// </summary>
        public static readonly DependencyProperty UnCheckedForegroundProperty = DependencyProperty.Register("UnCheckedForeground", typeof(Brush), typeof(EasyColorButton), new FrameworkPropertyMetadata(new SolidColorBrush(Color.FromRgb(239, 239, 239)), FrameworkPropertyMetadataOptions.Inherits));
        public Brush UnCheckedForeground
        {
            get
            {
                return (Brush)GetValue(UnCheckedForegroundProperty);
            }
            set
            {
                SetValue(UnCheckedForegroundProperty, value);
            }
        }
        #endregion

        #region MouseOverForeground
        /// <summary>
        /// Default RGB 0,0,0, the same colour as the PressedForeground default, so the mouse-over
        /// and pressed text colours differ only once one of them is set.
        /// </summary>
        public static readonly DependencyProperty MouseOverForegroundProperty = DependencyProperty.Register("MouseOverForeground", typeof(Brush), typeof(EasyColorButton), new FrameworkPropertyMetadata(new SolidColorBrush(Color.FromRgb(0, 0, 0)), FrameworkPropertyMetadataOptions.Inherits));
        public Brush MouseOverForeground
        {
            get
            {
                return (Brush)GetValue(MouseOverForegroundProperty);
            }
            set
            {
                SetValue(MouseOverForegroundProperty, value);
            }
        }
        #endregion

        #region PressedForeground
        /// <summary>
        /// Inherits like the others; its default is a separate brush instance from
        /// MouseOverForeground's, even though the colour is the same.
        /// </summary>
        public static readonly DependencyProperty PressedForegroundProperty = DependencyProperty.Register("PressedForeground", typeof(Brush), typeof(EasyColorButton), new FrameworkPropertyMetadata(new SolidColorBrush(Color.FromRgb(0, 0, 0)), FrameworkPropertyMetadataOptions.Inherits));
        public Brush PressedForeground
        {
            get
            {
                return (Brush)GetValue(PressedForegroundProperty);
            }
            set
            {
                SetValue(PressedForegroundProperty, value);
            }
        }
        #endregion

        #region DisableForeground
        /// <summary>
        /// Default RGB 131,131,131; kept apart from Button's own Foreground, so the enabled
        /// foreground can change without touching this value.
        /// </summary>
        public static readonly DependencyProperty DisableForegroundProperty = DependencyProperty.Register("DisableForeground", typeof(Brush), typeof(EasyColorButton), new FrameworkPropertyMetadata(new SolidColorBrush(Color.FromRgb(131, 131, 131)), FrameworkPropertyMetadataOptions.Inherits));
        public Brush DisableForeground
        {
            get
            {
                return (Brush)GetValue(DisableForegroundProperty);
            }
            set
            {
                SetValue(DisableForegroundProperty, value);
            }
        }
        #endregion

        #region CheckedBackground
        /// <summary>
        /// Background brushes are separate from Button's inherited Background property; setting
        /// Background does not change any of these five values.
        /// </summary>
        public static readonly DependencyProperty CheckedBackgroundProperty = DependencyProperty.Register("CheckedBackground", typeof(Brush), typeof(EasyColorButton), new FrameworkPropertyMetadata(new SolidColorBrush(Color.FromRgb(188, 221, 238)), FrameworkPropertyMetadataOptions.Inherits));
        public Brush CheckedBackground
        {
            get
            {
                return (Brush)GetValue(CheckedBackgroundProperty);
            }
            set
            {
                SetValue(CheckedBackgroundProperty, value);
            }
        }
        #endregion

        #region UnCheckedBackground
        /// <summary>
        /// Default RGB 221,221,221; Inherits lets a container supply one unchecked background for
        /// all the buttons inside it.
        /// </summary>
        public static readonly DependencyProperty UnCheckedBackgroundProperty = DependencyProperty.Register("UnCheckedBackground", typeof(Brush), typeof(EasyColorButton), new FrameworkPropertyMetadata(new SolidColorBrush(Color.FromRgb(221, 221, 221)), FrameworkPropertyMetadataOptions.Inherits));
        public Brush UnCheckedBackground
        {
            get
            {
                return (Brush)GetValue(UnCheckedBackgroundProperty);
            }
            set
            {
                SetValue(UnCheckedBackgroundProperty, value);
            }
        }
        #endregion

        #region MouseOverBackground
        /// <summary>
        /// Default RGB 190,230,253, which differs from the pressed default of 196,229,246 by only a
        /// few units per channel.
        /// </summary>
        public static readonly DependencyProperty MouseOverBackgroundProperty = DependencyProperty.Register("MouseOverBackground", typeof(Brush), typeof(EasyColorButton), new FrameworkPropertyMetadata(new SolidColorBrush(Color.FromRgb(190, 230, 253)), FrameworkPropertyMetadataOptions.Inherits));
        public Brush MouseOverBackground
        {
            get
            {
                return (Brush)GetValue(MouseOverBackgroundProperty);
            }
            set
            {
                SetValue(MouseOverBackgroundProperty, value);
            }
        }
        #endregion

        #region PressedBackground
        /// <summary>
        /// Default RGB 196,229,246; like every brush here, a null value is accepted and stored,
        /// since the registration has no validation callback.
        /// </summary>
        public static readonly DependencyProperty PressedBackgroundProperty = DependencyProperty.Register("PressedBackground", typeof(Brush), typeof(EasyColorButton), new FrameworkPropertyMetadata(new SolidColorBrush(Color.FromRgb(196, 229, 246)), FrameworkPropertyMetadataOptions.Inherits));
        public Brush PressedBackground
        {
            get
            {
                return (Brush)GetValue(PressedBackgroundProperty);
            }
            set
            {
                SetValue(PressedBackgroundProperty, value);
            }
        }
        #endregion

        #region DisableBackground
        /// <summary>
        /// Default RGB 244,244,244, used as the disabled background when nothing else supplies a
        /// value.
        /// </summary>
        public static readonly DependencyProperty DisableBackgroundProperty = DependencyProperty.Register("DisableBackground", typeof(Brush), typeof(EasyColorButton), new FrameworkPropertyMetadata(new SolidColorBrush(Color.FromRgb(244, 244, 244)), FrameworkPropertyMetadataOptions.Inherits));
        public Brush DisableBackground
        {
            get
            {
                return (Brush)GetValue(DisableBackgroundProperty);
            }
            set
            {
                SetValue(DisableBackgroundProperty, value);
            }
        }
        #endregion

        #region CheckedBorderBrush
        /// <summary>
        /// Border brushes are separate from Button's BorderBrush, and these registrations carry no
        /// thickness; the border width comes from elsewhere.
        /// </summary>
        public static readonly DependencyProperty CheckedBorderBrushProperty = DependencyProperty.Register("CheckedBorderBrush", typeof(Brush), typeof(EasyColorButton), new FrameworkPropertyMetadata(new SolidColorBrush(Color.FromRgb(36, 90, 131)), FrameworkPropertyMetadataOptions.Inherits));
        public Brush CheckedBorderBrush
        {
            get
            {
                return (Brush)GetValue(CheckedBorderBrushProperty);
            }
            set
            {
                SetValue(CheckedBorderBrushProperty, value);
            }
        }
        #endregion

        #region UnCheckedBorderBrush
        /// <summary>
        /// Default RGB 112,112,112; Inherits applies here as it does for the foreground and
        /// background brushes.
        /// </summary>
        public static readonly DependencyProperty UnCheckedBorderBrushProperty = DependencyProperty.Register("UnCheckedBorderBrush", typeof(Brush), typeof(EasyColorButton), new FrameworkPropertyMetadata(new SolidColorBrush(Color.FromRgb(112, 112, 112)), FrameworkPropertyMetadataOptions.Inherits));
        public Brush UnCheckedBorderBrush
        {
            get
            {
                return (Brush)GetValue(UnCheckedBorderBrushProperty);
            }
            set
            {
                SetValue(UnCheckedBorderBrushProperty, value);
            }
        }
        #endregion

        #region MouseOverBorderBrush
        /// <summary>
        /// Default RGB 60,127,177, shared as one instance by every button that does not set its own
        /// value.
        /// </summary>
        public static readonly DependencyProperty MouseOverBorderBrushProperty = DependencyProperty.Register("MouseOverBorderBrush", typeof(Brush), typeof(EasyColorButton), new FrameworkPropertyMetadata(new SolidColorBrush(Color.FromRgb(60, 127, 177)), FrameworkPropertyMetadataOptions.Inherits));
        public Brush MouseOverBorderBrush
        {
            get
            {
                return (Brush)GetValue(MouseOverBorderBrushProperty);
            }
            set
            {
                SetValue(MouseOverBorderBrushProperty, value);
            }
        }
        #endregion

        #region PressedBorderBrush
        /// <summary>
        /// Default RGB 44,98,139; value precedence still applies, so a style setter overrides an
        /// inherited value and a local value overrides both.
        /// </summary>
        public static readonly DependencyProperty PressedBorderBrushProperty = DependencyProperty.Register("PressedBorderBrush", typeof(Brush), typeof(EasyColorButton), new FrameworkPropertyMetadata(new SolidColorBrush(Color.FromRgb(44, 98, 139)), FrameworkPropertyMetadataOptions.Inherits));
        public Brush PressedBorderBrush
        {
            get
            {
                return (Brush)GetValue(PressedBorderBrushProperty);
            }
            set
            {
                SetValue(PressedBorderBrushProperty, value);
            }
        }
        #endregion

        #region DisableBorderBrush
        /// <summary>
        /// Default RGB 173,178,181; last of the fifteen Inherits brush properties.
        /// </summary>
        public static readonly DependencyProperty DisableBorderBrushProperty = DependencyProperty.Register("DisableBorderBrush", typeof(Brush), typeof(EasyColorButton), new FrameworkPropertyMetadata(new SolidColorBrush(Color.FromRgb(173, 178, 181)), FrameworkPropertyMetadataOptions.Inherits));
        public Brush DisableBorderBrush
        {
            get
            {
                return (Brush)GetValue(DisableBorderBrushProperty);
            }
            set
            {
                SetValue(DisableBorderBrushProperty, value);
            }
        }
        #endregion

        #region ContentMargin
        /// <summary>
        /// Default Thickness() is zero on all four sides. AffectsMeasure together with
        /// AffectsParentMeasure means a change re-measures both this button and its container, so a
        /// larger margin can grow the button and push its neighbours.
        /// </summary>
        public static readonly DependencyProperty ContentMarginProperty = DependencyProperty.Register("ContentMargin", typeof(Thickness), typeof(EasyColorButton), new FrameworkPropertyMetadata(new Thickness(), FrameworkPropertyMetadataOptions.AffectsMeasure | FrameworkPropertyMetadataOptions.AffectsParentMeasure));
        public Thickness ContentMargin
        {
            get
            {
                return (Thickness)GetValue(ContentMarginProperty);
            }
            set
            {
                SetValue(ContentMarginProperty, value);
            }
        }
        #endregion

        #region CheckedPadding
        /// <summary>
        /// Unlike ContentMargin, only AffectsParentMeasure is set, so a change asks the parent to
        /// re-measure without invalidating this button's own measure; it also does not inherit.
        /// </summary>
        public static readonly DependencyProperty CheckedPaddingProperty = DependencyProperty.Register("CheckedPadding", typeof(Thickness), typeof(EasyColorButton), new FrameworkPropertyMetadata(new Thickness(0, 0, 0, 0), FrameworkPropertyMetadataOptions.AffectsParentMeasure));
        public Thickness CheckedPadding
        {
            get
            {
                return (Thickness)GetValue(CheckedPaddingProperty);
            }
            set
            {
                SetValue(CheckedPaddingProperty, value);
            }
        }
        #endregion

        #region MouseOverPadding
        /// <summary>
        /// Zero on all sides by default and non-inheriting, so each button must receive it from its
        /// own value or its style.
        /// </summary>
        public static readonly DependencyProperty MouseOverPaddingProperty = DependencyProperty.Register("MouseOverPadding", typeof(Thickness), typeof(EasyColorButton), new FrameworkPropertyMetadata(new Thickness(0, 0, 0, 0), FrameworkPropertyMetadataOptions.AffectsParentMeasure));
        public Thickness MouseOverPadding
        {
            get
            {
                return (Thickness)GetValue(MouseOverPaddingProperty);
            }
            set
            {
                SetValue(MouseOverPaddingProperty, value);
            }
        }
        #endregion

        #region PressedPadding
        /// <summary>
        /// Same metadata as the other two state paddings: zero default, parent re-measure on
        /// change.
        /// </summary>
        public static readonly DependencyProperty PressedPaddingProperty = DependencyProperty.Register("PressedPadding", typeof(Thickness), typeof(EasyColorButton), new FrameworkPropertyMetadata(new Thickness(0, 0, 0, 0), FrameworkPropertyMetadataOptions.AffectsParentMeasure));
        public Thickness PressedPadding
        {
            get
            {
                return (Thickness)GetValue(PressedPaddingProperty);
            }
            set
            {
                SetValue(PressedPaddingProperty, value);
            }
        }
        #endregion

        #region CornerRadius
        /// <summary>
        /// Button has no corner radius of its own, so this adds one. The all-zero default gives
        /// square corners, and a change only flags the parent for re-measure.
        /// </summary>
        public static readonly DependencyProperty CornerRadiusProperty = DependencyProperty.Register("CornerRadius", typeof(CornerRadius), typeof(EasyColorButton), new FrameworkPropertyMetadata(new CornerRadius(0, 0, 0, 0), FrameworkPropertyMetadataOptions.AffectsParentMeasure));
        public CornerRadius CornerRadius
        {
            get
            {
                return (CornerRadius)GetValue(CornerRadiusProperty);
            }
            set
            {
                SetValue(CornerRadiusProperty, value);
            }
        }
        #endregion



        /// <summary>
        /// Runs once before the type is first used. Overriding the default style key makes WPF look
        /// for a theme style keyed by EasyColorButton instead of reusing Button's, so every
        /// instance gets the template that reads the properties above.
        /// </summary>
        static EasyColorButton()
        {
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(EasyColorButton), new FrameworkPropertyMetadata(typeof(EasyColorButton)));
        }
    }
}
