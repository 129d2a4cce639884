/*
 * Declares an empty class with no members and no base class.
 */
using System.Windows;

namespace WPF.Controls
{
    public class CustomDataTemplate
    {
    }
}
