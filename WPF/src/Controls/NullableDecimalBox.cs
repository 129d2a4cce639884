/*
 * A templated numeric input whose nullable double Value and string Text drive each other. Editing
 * Text parses it and, when the number lies within the optional MinValue/MaxValue bounds, writes
 * Value. Changing Value, MinValue or MaxValue rewrites Text and recomputes IsValidValue. Empty
 * text clears Value, while out-of-range or unparsable text only sets IsValidValue to false and
 * leaves Value as it was. Losing focus replaces such text with Value's string, using DefaultValue
 * first when nulls are not allowed. IncreaseCommand steps Value by Increment and clamps the result
 * to the bounds.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows.Markup;
using System.ComponentModel;
using Utils.MVVM;
using Utils;

namespace WPF.Controls
{
    /// <summary>
    /// The focus and mouse handlers look this part up by name. With a template that has no TextBox
    /// named _textBox, they do nothing.
    /// </summary>
    [TemplatePart(Name = "_textBox", Type = typeof(TextBox))]
    [ContentProperty("Value")]//支持xaml标记扩展简写
    public class NullableDecimalBox : Control
    {
        /// <summary>
        /// All of these are registered in the static constructor below. Each CLR property further
        /// down is a thin wrapper over GetValue and either SetCurrentValue or SetValue on one of
        /// them.
        /// </summary>
        public static DependencyProperty ValueProperty;
        public static DependencyProperty DefaultValueProperty;
        public static DependencyProperty MinValueProperty;
        public static DependencyProperty MaxValueProperty;
        public static DependencyProperty IsValidValueProperty;
        public static DependencyProperty IncrementProperty;
        public static DependencyProperty MaxLengthProperty;
        public static DependencyProperty TextProperty;
        public static DependencyProperty MaxDigitsCountProperty;
        public static DependencyProperty ShowErrorTipProperty;
        public static DependencyProperty UnitNameProperty;
        public static DependencyProperty NullValueTipProperty;
        public static DependencyProperty ShowNullValueTipProperty;
        public static DependencyProperty AllowNullValueProperty;
        public static DependencyProperty TextTipProperty;
        public static readonly DependencyProperty CornerRadiusProperty;
        public static readonly DependencyProperty IsClickSelectAllProperty;
        public static readonly DependencyProperty IsShowToastProperty;


        /// <summary>
        /// Value, MinValue and MaxValue share the OnValueChanged callback, so changing a bound
        /// re-runs validation against the current Value. Value also passes through CheckValue
        /// before it is stored.
        /// </summary>
        static NullableDecimalBox()
        {
            //依赖属性注册
            NullableDecimalBox.ValueProperty = DependencyProperty.Register("Value", typeof(double?), typeof(NullableDecimalBox), new PropertyMetadata(null, OnValueChanged), CheckValue);
            NullableDecimalBox.DefaultValueProperty = DependencyProperty.Register("DefaultValue", typeof(double?), typeof(NullableDecimalBox), new PropertyMetadata(null));//默认值
            NullableDecimalBox.MinValueProperty = DependencyProperty.Register("MinValue", typeof(double?), typeof(NullableDecimalBox), new PropertyMetadata(null, OnValueChanged));
            NullableDecimalBox.MaxValueProperty = DependencyProperty.Register("MaxValue", typeof(double?), typeof(NullableDecimalBox), new PropertyMetadata(null, OnValueChanged));
            NullableDecimalBox.IsValidValueProperty = DependencyProperty.Register("IsValidValue", typeof(bool), typeof(NullableDecimalBox));
            // Increment defaults to 1.0 and is the step Increase uses in both directions.
            NullableDecimalBox.IncrementProperty = DependencyProperty.Register("Increment", typeof(double), typeof(NullableDecimalBox), new PropertyMetadata(1.0));
            NullableDecimalBox.MaxLengthProperty = DependencyProperty.Register("MaxLength", typeof(int), typeof(NullableDecimalBox), new PropertyMetadata(20));
            NullableDecimalBox.TextProperty = DependencyProperty.Register("Text", typeof(string), typeof(NullableDecimalBox), new PropertyMetadata(null, OnTextChanged));
            NullableDecimalBox.MaxDigitsCountProperty = DependencyProperty.Register("MaxDigitsCount", typeof(int), typeof(NullableDecimalBox), new PropertyMetadata(10));//允许输入的最大小数位数
            NullableDecimalBox.ShowErrorTipProperty = DependencyProperty.Register("ShowErrorTip", typeof(bool), typeof(NullableDecimalBox), new PropertyMetadata(true));//是否显示最值提示
            NullableDecimalBox.UnitNameProperty = DependencyProperty.Register("UnitName", typeof(string), typeof(NullableDecimalBox));//被绑定值得单位名称，用于显示误差提示
            NullableDecimalBox.NullValueTipProperty = DependencyProperty.Register("NullValueTip", typeof(string), typeof(NullableDecimalBox), new PropertyMetadata(string.Empty));
            NullableDecimalBox.ShowNullValueTipProperty = DependencyProperty.Register("ShowNullValueTip", typeof(bool), typeof(NullableDecimalBox), new PropertyMetadata(false));//空值时是否提示
            NullableDecimalBox.AllowNullValueProperty = DependencyProperty.Register("AllowNullValue", typeof(bool), typeof(NullableDecimalBox), new PropertyMetadata(false));//是否允许输入空
            NullableDecimalBox.TextTipProperty = DependencyProperty.Register("TextTip", typeof(string), typeof(NullableDecimalBox), new PropertyMetadata(null));
            NullableDecimalBox.CornerRadiusProperty = DependencyProperty.Register("CornerRadius", typeof(CornerRadius), typeof(NullableDecimalBox), new FrameworkPropertyMetadata(new CornerRadius(), FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.AffectsMeasure));
            NullableDecimalBox.IsClickSelectAllProperty = DependencyProperty.Register("IsClickSelectAll", typeof(bool), typeof(NullableDecimalBox), new FrameworkPropertyMetadata(true));
            NullableDecimalBox.IsShowToastProperty = DependencyProperty.Register("IsShowToast", typeof(bool), typeof(NullableDecimalBox), new PropertyMetadata(false));

            //确保继承TouchableDecimalBox的时样式不受影响
            DefaultStyleKeyProperty.OverrideMetadata(typeof(NullableDecimalBox), new FrameworkPropertyMetadata(typeof(NullableDecimalBox)));
        }

        /// <summary>
        /// Both handlers are attached to the control itself and are never detached.
        /// </summary>
        public NullableDecimalBox()
        {
            this.LostFocus += NullableDecimalBox_LostFocus;
            this.PreviewMouseLeftButtonUp += NullableDecimalBox_MouseLeftButtonDown;
        }


        #region 鼠标和键盘事件

        /// <summary>
        /// 鼠标左键按下
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void NullableDecimalBox_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // This runs on every left-button release inside the control, including its children,
            // so each click reselects the whole text of _textBox while IsClickSelectAll is true.
            TextBox textBox = this.Template.FindName("_textBox", this) as TextBox;
            if (textBox != null)
            {
                if (this.IsClickSelectAll)
                {
                    textBox.SelectAll();
                }
            }
        }

        /// <summary>
        /// 获取焦点事件
        /// </summary>
        /// <param name="e"></param>
        protected override void OnGotFocus(RoutedEventArgs e)
        {
            base.OnGotFocus(e);
            // When focus lands on the control, it is forwarded to the inner TextBox so typing goes
            // straight into it.
            TextBox textBox = this.Template.FindName("_textBox", this) as TextBox;
            if (textBox != null)
            {
                textBox.Focus();
                if (this.IsClickSelectAll)
                {
                    textBox.SelectAll();
                }
            }
        }

        /// <summary>
        /// 文本框失去焦点时事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void NullableDecimalBox_LostFocus(object sender, RoutedEventArgs e)
        {
            // Example: Text "abc" with DefaultValue 5 and AllowNullValue false makes Value 5. With
            // AllowNullValue true, or with no DefaultValue, Value keeps its last accepted number
            // or null.
            if (!IsValidValue || string.IsNullOrEmpty(Text))
            {
                if (DefaultValue != null && !AllowNullValue)
                {
                    // 为空或不可用时使用默认值替代
                    Value = DefaultValue.Value;
                }
            }
            // Rewriting Text from Value discards any rejected input. A null Value gives empty
            // text.
            Text = Value.ToString();
        }

        #endregion

        #region 属性以及依赖属性获取和设置

        /// <summary>
        /// 是否允许输入空
        /// </summary>

        public bool AllowNullValue
        {
            // This wrapper, like most below, uses SetCurrentValue, which changes the effective
            // value while keeping any binding or style source in place. Internal writes such as
            // those to Text and IsValidValue therefore do not break a consumer's binding.
            get { return (bool)GetValue(AllowNullValueProperty); }
            set { SetCurrentValue(AllowNullValueProperty, value); }
        }

        /// <summary>
        /// 是否显示输入空值提示
        /// </summary>
        public bool ShowNullValueTip
        {
            get { return (bool)GetValue(ShowNullValueTipProperty); }
            set { SetCurrentValue(ShowNullValueTipProperty, value); }
        }

        /// <summary>
        /// 输入空值时显示提示
        /// </summary>
        public string NullValueTip
        {
            get { return (string)GetValue(NullValueTipProperty); }
            set { SetCurrentValue(NullValueTipProperty, value); }
        }

        /// <summary>
        /// 提示文字
        /// </summary>
        public string TextTip
        {
            get { return (string)GetValue(TextTipProperty); }
            set { SetCurrentValue(TextTipProperty, value); }
        }

        /// <summary>
        /// 单位名称
        /// </summary>
        public string UnitName
        {
            get { return (string)GetValue(UnitNameProperty); }
            set { SetCurrentValue(UnitNameProperty, value); }
        }


        /// <summary>
        /// 是否显示最值提示
        /// </summary>
        public bool ShowErrorTip
        {
            get { return (bool)GetValue(ShowErrorTipProperty); }
            set { SetCurrentValue(ShowErrorTipProperty, value); }
        }

        /// <summary>
        /// 允许输入的最大小数位数
        /// </summary>
        public int MaxDigitsCount
        {
            get { return (int)GetValue(MaxDigitsCountProperty); }
            set { SetCurrentValue(MaxDigitsCountProperty, value); }
        }


        /// <summary>
        /// 文本
        /// </summary>
        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetCurrentValue(TextProperty, value); }
        }


        /// <summary>
        /// 默认值
        /// </summary>
        public double? DefaultValue
        {

            get { return (double?)GetValue(DefaultValueProperty); }
            set { SetCurrentValue(DefaultValueProperty, value); }

        }

        /// <summary>
        /// 最小值
        /// </summary>
        public double? MinValue
        {

            get { return (double?)GetValue(MinValueProperty); }
            set { SetCurrentValue(MinValueProperty, value); }

        }

        /// <summary>
        /// 最大值
        /// </summary>
        public double? MaxValue
        {
            get { return (double?)GetValue(MaxValueProperty); }
            set { SetCurrentValue(MaxValueProperty, value); }
        }

        /// <summary>
        /// 值是否有效
        /// </summary>
        public bool IsValidValue
        {

            get { return (bool)GetValue(IsValidValueProperty); }
            set { SetCurrentValue(IsValidValueProperty, value); }

        }

        /// <summary>
        /// 文本最大长度
        /// </summary>
        public int MaxLength
        {
            get { return (int)GetValue(MaxLengthProperty); }
            set { SetCurrentValue(MaxLengthProperty, value); }
        }


        /// <summary>
        /// Validate callback for Value. Null, or a value whose string form is empty or parses as a
        /// double, is accepted; anything else is rejected by the property system.
        /// </summary>
        private static bool CheckValue(object value)
        {
            if (value == null || string.IsNullOrEmpty(value.ToString()))
            {
                return true;
            }

            double val;
            // Parsing uses the current culture, the same culture that double.ToString uses when
            // Text is produced from Value.
            if (double.TryParse(value.ToString(), out val))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// 值
        /// </summary>
        public double? Value
        {
            get
            {
                return (double?)GetValue(ValueProperty);
            }
            // ValueChanged is raised on every call of this setter, even when the value is
            // unchanged. It is not raised when a binding or SetValue changes the property, since
            // those bypass this wrapper. A single assignment can raise it twice: OnValueChanged
            // rewrites Text, and OnTextChanged then assigns the parsed number back through this
            // setter.
            set
            {
                // Inline SetValue here. (SetCurrentValue does not clear binding).
                SetCurrentValue(ValueProperty, value);
                if (ValueChanged != null)
                {
                    ValueChanged.Invoke(this, new EventArgs());
                }
            }
        }

        /// <summary>
        /// 增量
        /// </summary>
        public double Increment
        {
            get { return (double)GetValue(IncrementProperty); }
            set { SetCurrentValue(IncrementProperty, value); }
        }

        /// <summary>
        /// 增减的命令
        /// </summary>
        public ICommand IncreaseCommand
        {
            // Each read builds a new command wrapping Increase. The string given to Increase picks
            // the direction: "-" steps down and anything else steps up.
            get
            {
                return new RelayCommand<string>(Increase);
            }
        }

        #endregion

        #region 依赖属性改变的回调

        /// <summary>
        /// Text改变时业务逻辑，比如判断是否有效等
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        private static void OnTextChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            (sender as NullableDecimalBox).OnTextChanged(args);
        }

        protected virtual void OnTextChanged(DependencyPropertyChangedEventArgs args)
        {
            try
            {
                //校验输入的值是否有效，不做绑定操作
                double data = 0;
                //有效字符
                if (double.TryParse(Text, out data))
                {
                    // Example with MinValue 0 and MaxValue 10: "7" makes Value 7, while "12"
                    // parses but sets IsValidValue to false and leaves Value untouched.
                    IsValidValue = ValidValue(data);
                    if (IsValidValue)
                    {                   
                        Value = data;
                    }
                }
                else
                {
                    // Empty text counts as valid and clears Value even when AllowNullValue is
                    // false. DefaultValue is substituted only later, when focus is lost.
                    if ((string.IsNullOrEmpty(Text)))
                    {
                        IsValidValue = true;
                        Value = null;
                    }
                    else
                    {
                        // Unparsable text such as "1.2.3" keeps the last accepted Value.
                        IsValidValue = false;
                    }
                }

            }
            catch (Exception ex)
            {
                LogUtil.Log(ex);
            }
        }

        /// <summary>
        /// Raised only from the Value setter, which covers edits made through Text and Increase as
        /// well as direct code assignments.
        /// </summary>
        public event EventHandler ValueChanged;
        /// <summary>
        /// 值改变的回调事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        private static void OnValueChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            // Changes to Value, MinValue and MaxValue land here. When the change arrives off the
            // UI thread, it is passed synchronously through Dispatcher.Invoke, so Text and
            // IsValidValue are written on the control's own thread.
            NullableDecimalBox nb = sender as NullableDecimalBox;
            try
            {
                if (nb.CheckAccess())
                {
                    nb.OnValueChanged(args);
                }
                else
                {
                    LogUtil.Info("跨线程改变控件属性");
                    nb.Dispatcher.Invoke(new Action(() => { nb.OnValueChanged(args); }));
                }

            }
            catch (Exception ex)
            {
                LogUtil.Log(ex);
            }
        }

        /// <summary>
        /// ShowErrorTip is recomputed on every change: it is true only while at least one bound is
        /// set, overriding any value assigned to it earlier. Example: Value 20 with MaxValue 10
        /// still shows "20" and keeps the value, but sets IsValidValue to false.
        /// </summary>
        protected virtual void OnValueChanged(DependencyPropertyChangedEventArgs args)
        {
            try
            {
                // 值改变时，显示碰撞最值提示
                ShowErrorTip = MaxValue != null || MinValue != null;
                if (Value != null)
                {
                    string text = Value.Value.ToString();
                    // Doubles that format in scientific notation are redisplayed through decimal,
                    // so 0.00001, which prints as "1E-05", becomes "0.00001". A magnitude beyond
                    // decimal's range makes the cast throw OverflowException, which is logged and
                    // leaves both Text and IsValidValue as they were.
                    if (text.Contains("E"))
                    {
                        text = ((decimal)Value.Value).ToString();
                    }

                    // 显示，是否有效，是否为空
                    Text = text;
                    IsValidValue = ValidValue(Value.Value);
                }
                else
                {
                    // 设置SetCurrent，清除绑定时，清除UI
                    Text = string.Empty;
                    // Null always counts as valid here, whatever AllowNullValue says.
                    IsValidValue = true;
                }

            }
            catch (Exception ex)
            {
                LogUtil.Log(ex);
            }
        }


        /// <summary>
        /// 文本框的值是否合法
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private bool ValidValue(double value)
        {
            //判断最值
            if (MinValue != null && value < MinValue) { return false; }
            // Both bounds are inclusive and a null bound is not checked. With MaxValue 10, exactly
            // 10 is valid and 10.0001 is not.
            if (MaxValue != null && value > MaxValue) { return false; }

            return true;
        }

        #endregion


        /// <summary>
        /// 加减一倍当前的增量
        /// </summary>
        /// <param name="type">+ 加 -减 </param>
        private void Increase(string type)
        {
            // Text containing a '.' switches to decimal arithmetic so fractional steps stay exact:
            // 0.2 + 0.1 gives 0.3 here, whereas double addition gives 0.30000000000000004. Text
            // without a '.' uses the double branch below.
            if (!string.IsNullOrWhiteSpace(this.Text) && this.Text.Contains("."))
            {
                decimal d = 0.0m;
                // The starting point is the current Value if it is set and in range. Otherwise it
                // is the parsed text, so an out-of-range entry such as "12.5" is stepped from
                // 12.5. If the text does not parse, it is DefaultValue.
                if (this.Value != null && this.IsValidValue)
                {
                    d = (decimal)this.Value.Value;
                }
                else if (string.IsNullOrWhiteSpace(Text) || !decimal.TryParse(this.Text, out d))
                {
                    // A failed TryParse leaves d at 0, so without a DefaultValue the step starts
                    // from zero.
                    if (this.DefaultValue != null)
                    {
                        d = (decimal)DefaultValue.Value;
                    }
                }

                if (type == "-")
                {
                    d -= (decimal)this.Increment;
                }
                else
                {
                    d += (decimal)this.Increment;
                }

                // The maximum is applied before the minimum, so if MinValue exceeds MaxValue the
                // result ends at MinValue. Example: Value 9.5, Increment 1 and MaxValue 10 give
                // 10.5, which is clamped to 10.
                if (MaxValue != null && d > (decimal)MaxValue.Value)
                {
                    d = (decimal)MaxValue.Value;
                }

                if (MinValue != null && d < (decimal)MinValue.Value)
                {
                    d = (decimal)MinValue.Value;

                }

                // Writing through the setter updates Text via OnValueChanged and raises
                // ValueChanged.
                this.Value = (double)d;
            }
            else
            {
                // Same steps as the decimal branch, in double arithmetic. This branch is reached
                // for empty text or text without a '.'.
                double d = 0.0;
                if (this.Value != null && this.IsValidValue)
                {
                    d = (double)this.Value;
                }
                else if (string.IsNullOrWhiteSpace(Text) || !double.TryParse(this.Text, out d))
                {
                    if (this.DefaultValue != null)
                    {
                        d = DefaultValue.Value;
                    }

                }

                if (type == "-")
                {
                    d -= this.Increment;
                }
                else
                {
                    d += this.Increment;
                }

                if (MaxValue != null && d > MaxValue)
                {
                    d = MaxValue.Value;
                }

                if (MinValue != null && d < MinValue)
                {
                    d = MinValue.Value;

                }

                this.Value = d;
            }
        }


        #region 增加圆角和仅带边框
        /// <summary>
        /// 圆角
        /// </summary>
        public CornerRadius CornerRadius
        {
            get { return (CornerRadius)GetValue(CornerRadiusProperty); }
            // Unlike the wrappers above, this and the next two use SetValue, which sets a local
            // value and so can replace a one-way binding on the property.
            set { SetValue(CornerRadiusProperty, value); }
        }

        /// <summary>
        /// 点击样式是否全选
        /// </summary>
        public bool IsClickSelectAll
        {
            get { return (bool)GetValue(IsClickSelectAllProperty); }
            set { SetValue(IsClickSelectAllProperty, value); }
        }

        /// <summary>
        /// 是否提示验证信息,默认不提示
        /// </summary>
        public bool IsShowToast
        {
            get { return (bool)GetValue(IsShowToastProperty); }
            set { SetValue(IsShowToastProperty, value); }
        }
        #endregion
    }
}
