/*
 * Runs a command when a key gesture is pressed on a chosen element. Setting Target moves a
 * PreviewKeyDown handler from the old element to the new one and makes that element the command
 * target. The handler then tests Gesture against each key press before executing Command.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace WPF.InputBindings
{
    public class MyInputBinding : InputBinding
    {
        public static DependencyProperty TargetProperty =
            DependencyProperty.Register("Target", typeof(IInputElement), typeof(MyInputBinding),
            new PropertyMetadata(null, new PropertyChangedCallback(OnTargetChanged)));

        private static void OnTargetChanged(object sender, DependencyPropertyChangedEventArgs args)
        {
            (sender as MyInputBinding).OnTargetChanged(args);
        }

        public IInputElement Target
        {
            get { return (IInputElement)GetValue(TargetProperty); }
            // SetCurrentValue changes the value without replacing a binding set on Target.
            set { SetCurrentValue(TargetProperty, value); }
        }

        public override InputGesture Gesture { get; set; }

        private void OnTargetChanged(DependencyPropertyChangedEventArgs args)
        {
            if (args.OldValue != null)
            {
                (args.OldValue as IInputElement).PreviewKeyDown -= Target_PreviewKeyDown;
            }
            
            if (args.NewValue != null)
            {
                var element = args.NewValue as IInputElement;
                // Removing before adding keeps a single subscription even if this element was
                // already hooked, so one press never runs the command twice.
                element.PreviewKeyDown -= Target_PreviewKeyDown;
                element.PreviewKeyDown += Target_PreviewKeyDown;
            }

            CommandTarget = Target;
        }

        private void Target_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (Gesture != null)
            {
                // Key presses that start in a TextBox are left alone, so typing there is not taken
                // as a shortcut.
                if(e.OriginalSource is TextBox)
                {
                    return;
                }

                if(Gesture.Matches(Target, e))
                {
                    if(Command != null && Command.CanExecute(CommandParameter))
                    {
                        Command.Execute(CommandParameter);
                    }

                    // On a match the press is marked handled even when there is no command or it
                    // cannot run, so the press does not route further.
                    e.Handled = true;
                }
            }
        }
    }
}
