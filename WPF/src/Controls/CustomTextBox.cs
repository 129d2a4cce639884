/*
 * Drives a template element named CustomCaret as a caret for this text box. It styles the element
 * from CaretStyle, places it at the caret index and blinks it while the box has focus.
 * OnApplyTemplate finds the element and applies the style. GotFocus shows it and starts a
 * background thread whose ticks run on the UI thread through the Dispatcher. LostFocus clears the
 * shared _showCaret flag that keeps that loop running, then hides the element.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Threading;
using Utils;

namespace WPF.Controls
{
    public class CustomTextBox : TextBox
    {
        /// <summary>
        /// Default null. The change callback copies each new style onto the caret element, but only
        /// once the template has supplied one.
        /// </summary>
        public static readonly DependencyProperty CaretStyleProperty = DependencyProperty.Register("CaretStyle", typeof(Style), typeof(CustomTextBox)
           , new PropertyMetadata(null, new PropertyChangedCallback(OnCaretStyleChanged)));
        public Style CaretStyle
        {
            get { return (Style)GetValue(CaretStyleProperty); }
            // SetCurrentValue changes the effective value without replacing a binding or other
            // value source on the property.
            set { this.SetCurrentValue(CaretStyleProperty, value); }
        }
        /// <summary>
        /// A style set before the template is applied is not lost: OnApplyTemplate reads CaretStyle
        /// itself once it finds the element.
        /// </summary>
        private static void OnCaretStyleChanged(object sender, DependencyPropertyChangedEventArgs args)
        {
            var customTextBox = sender as CustomTextBox;
            if (customTextBox._customCaret != null)
            {
                customTextBox._customCaret.Style = args.NewValue as Style;
            }
        }
        static CustomTextBox()
        {
            // Makes WPF look up the default style keyed by this type instead of the TextBox style.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(CustomTextBox), new FrameworkPropertyMetadata(typeof(CustomTextBox)));
        }

        public CustomTextBox()
        {
            LostFocus += CustomTextBox_LostFocus;
            GotFocus += CustomTextBox_GotFocus;
        }
        /// <summary>
        /// Without a caret element from the template, no thread starts and focus changes do nothing
        /// here.
        /// </summary>
        private void CustomTextBox_GotFocus(object sender, RoutedEventArgs e)
        {
            if (_customCaret != null)
            {
                _customCaret.Visibility = Visibility.Visible;
                _showCaret = true;
                MoveCustomCaret();

                _caretThread = new Thread(UpdateCaret);
                _caretThread.IsBackground = true;
                _caretThread.Start();
            }
            
        }
        /// <summary>
        /// Each tick invokes synchronously on the UI thread, sleeps 100 ms and then increments i,
        /// which the lambda shares with this loop. When i reaches 5 the visibility flips and i
        /// resets to 0. Starting from 1, the first flip comes about 400 ms in, and later ones every
        /// 500 ms. While visible, the caret follows the caret index on every tick.
        /// </summary>
        private void UpdateCaret()
        {
            int i = 1;
            while (_showCaret)
            {
                this.Dispatcher.Invoke(() => {
                    try
                    {
                        if (i >= 5)
                        {
                            i = 0;
                            if (_customCaret.Visibility == Visibility.Visible)
                            {
                                _customCaret.Visibility = Visibility.Hidden;
                            }
                            else
                            {
                                _customCaret.Visibility = Visibility.Visible;
                            }
                        }
                        if (_customCaret.Visibility == Visibility.Visible)
                        {
                            this.MoveCustomCaret();
                        }

                    }
                    catch (Exception ex)
                    {
                        LogUtil.Log(ex, "");
                    }

                });
                Thread.Sleep(100);
                i++;
            }
        }
        private void CustomTextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            if (_customCaret != null)
            {
                try
                {
                    // Cleared first, so the loop's next check ends it.
                    _showCaret = false;

                    _customCaret.Visibility = Visibility.Hidden;
                    if (_caretThread != null)
                    {
                        _caretThread.Abort();
                        _caretThread = null;
                    }
                }
                catch (Exception ex)
                {
                    LogUtil.Log(ex, "");
                }
            }
        }
        private FrameworkElement _customCaret;

        private bool _showCaret = false;
        private Thread _caretThread;

        /// <summary>
        /// Takes the rectangle of the character at CaretIndex from the text box layout and places
        /// the element with Canvas.Left and Canvas.Top, which position it only inside a Canvas. An
        /// infinite value, such as those of Rect.Empty, leaves that coordinate or the height
        /// unchanged.
        /// </summary>
        private void MoveCustomCaret()
        {
            var size = RenderSize;
            var height = this.ActualHeight;
            var rect = this.GetRectFromCharacterIndex(this.CaretIndex);
            var location = rect.Location;

            if (!double.IsInfinity(location.X))
            {
                Canvas.SetLeft(_customCaret, location.X);
            }

            if (!double.IsInfinity(location.Y))
            {
                Canvas.SetTop(_customCaret, location.Y);
            }

            var cHeight = rect.Height;
            if (!double.IsInfinity(cHeight))
            {
                _customCaret.Height = cHeight;
            }
        }


        protected override void OnTextChanged(TextChangedEventArgs e)
        {
            base.OnTextChanged(e);
        }
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // Looks the element up by name in the applied template; a template without CustomCaret
            // leaves it null and turns the custom caret off.
            _customCaret = this.Template.FindName("CustomCaret", this) as FrameworkElement;
            if (_customCaret != null)
            {
                _customCaret.Style = this.CaretStyle;
            }
        }
    }
}
