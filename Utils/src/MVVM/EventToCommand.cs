/*
 * Declares a public class in the Utils.MVVM namespace that has no members.
 */
using Microsoft.Win32;
using System.Windows;

namespace Utils.MVVM
{
    public class EventToCommand
    {
    }
}
