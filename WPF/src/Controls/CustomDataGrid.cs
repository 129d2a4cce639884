/*
 * Declares an empty class with no members and no base class.
 */
using System.Windows.Controls;

namespace WPF.Controls
{
    public class CustomDataGrid
    {
    }
}
