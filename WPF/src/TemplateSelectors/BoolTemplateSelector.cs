/*
 * Shows a bool as text: each call builds a new TextBlock template whose Text follows a resource
 * named "True" or "False". With PropertyName "IsOpen", the resources are "IsOpen.True" and
 * "IsOpen.False" instead. Items that are not bools get no template.
 */
using System.Windows;
using System.Windows.Controls;

namespace WPF.TemplateSelectors
{
    public class BoolTemplateSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if (item == null)
            {
                return null;
            }

            if (!(item is bool))
            {
                return null;
            }

            bool value = (bool)item;
            string key = value ? "True" : "False";                

            DataTemplate template = new DataTemplate();
            template.VisualTree = new FrameworkElementFactory(typeof(TextBlock));

            if (string.IsNullOrWhiteSpace(PropertyName))
            {
                // A resource reference, unlike a one-time lookup, updates the text if the resource
                // changes later.
                template.VisualTree.SetResourceReference(TextBlock.TextProperty, key);
            }
            else
            {
                template.VisualTree.SetResourceReference(TextBlock.TextProperty, PropertyName + "." + key);
            }

            return template;
        }

        public string PropertyName { get; set; }
    }
}
