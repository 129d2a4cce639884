/*
 * Picks a style for an enum value by name: for Color.Red it looks up the resource
 * "Style.Color.Red". It returns null when nothing is found or when the resource is not a Style.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace WPF.StyleSelectors
{
    public class EnumStyleSelector : StyleSelector
    {
        public override Style SelectStyle(object item, DependencyObject container)
        {
            if (item == null)
            {
                return null;
            }

            Type t = item.GetType();
            string name = t.Name;
            // Enum.GetName throws when item is not an enum, so the items must be enum values.
            string member = Enum.GetName(t, item);
            Style style = null;

            string dataStyleKey = "Style." + name + "." + member;

            FrameworkElement element = container as FrameworkElement;

            if (element == null)
            {
                style = Application.Current.TryFindResource(dataStyleKey) as Style;
            }
            else
            {
                style = element.TryFindResource(dataStyleKey) as Style;
            }

            return style;
        }
    }
}
