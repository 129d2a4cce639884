/*
 * WPF user control that displays a bar code; the view model passed to its constructor becomes the
 * data context for its XAML bindings.
 */
using Norlenex.Symbols.ViewModels;
using System.Windows;
using System.Windows.Controls;

namespace Norlenex.Symbols
{
    /// <summary>
    /// Interaction logic for BarCodeView.xaml
    /// </summary>
    public partial class BarCodeView : UserControl
    {

        public BarCodeView(BarCodeViewModel barCodeViewModel)
        {
            DataContext = barCodeViewModel;
            InitializeComponent();
        }
        

    }
}
