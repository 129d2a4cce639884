/*
 * Commands that double or halve a Slider's Value, clamped to its Maximum or Minimum. Each property
 * read builds a new RelayCommand, which receives the Slider as the command parameter.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Utils.MVVM;

namespace WPF.Controls
{
    public static class SliderCommands
    {
        public static ICommand IncreaseScaleCommand
        {
            get { return new RelayCommand<Slider>(IncreaseScale); }
        }

        public static void IncreaseScale(object sender)
        {
            Slider slider = sender as Slider;
            // For example, Value 0.75 with Maximum 1 doubles to 1.5 and is clamped to 1.
            double value = slider.Value * 2;
            if (value > slider.Maximum)
            {
                value = slider.Maximum;
            }
            // SetCurrentValue changes the value without replacing a binding or style setter on
            // Value.
            slider.SetCurrentValue(Slider.ValueProperty, value);
        }

        public static ICommand DecreaseScaleCommand
        {
            get { return new RelayCommand<Slider>(DecreaseScale); }
        }

        public static void DecreaseScale(Slider slider)
        {
            double value = slider.Value / 2;
            if (value < slider.Minimum)
            {
                value = slider.Minimum;
            }
            slider.SetCurrentValue(Slider.ValueProperty, value);
        }
    }
}
