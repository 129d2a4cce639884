/*
 * Content control with a transparent, hit-testable background that hands itself to a
 * DragMoveHelper when constructed.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Utils;

namespace WPF.Controls
{
    public class DragableContentControl:ContentControl
    {
        public DragableContentControl()
        {
            Background = Brushes.Transparent;
            _dragMoveHelper = new DragMoveHelper(this);
        }

        private DragMoveHelper _dragMoveHelper;
    }
}
