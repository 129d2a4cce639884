/*
 * Picks a template for an enum value by the resource key "DataTemplate.<Type>.<Member>", searched
 * from the container or, when the container is not a FrameworkElement, from the application. When
 * no template is found it builds a TextBlock whose text refers to the resource "<Type>.<Member>";
 * for example, UpdateState.Failed tries "DataTemplate.UpdateState.Failed" and then falls back to
 * the resource "UpdateState.Failed".
 */
using ValnoRa._0.Models;
using System;
using System.Windows;
using System.Windows.Controls;

namespace WPF.TemplateSelectors
{
    public class EnumTemplateSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if(item == null)
            {
                return null;
            }
            Type type = item.GetType();
            string typeName = type.Name;
            // Enum.GetName throws for an item that is not an enum and returns null for a value
            // with no named member, so in that case both keys end with a dot.
            string value = Enum.GetName(type, item);

            DataTemplate dataTemplate = null;
            FrameworkElement element = container as FrameworkElement;
            if(element == null)
            {
                dataTemplate = Application.Current.TryFindResource("DataTemplate." + typeName + "." + value) as DataTemplate;
            }
            else
            {
                dataTemplate = element.TryFindResource("DataTemplate." + typeName + "." + value) as DataTemplate;
            }
            if(dataTemplate == null)
            {
                dataTemplate = new DataTemplate();
                dataTemplate.VisualTree = new FrameworkElementFactory(typeof(TextBlock));
                // A resource reference rather than a fixed string, so the text follows any later
                // change to the resource with that key.
                dataTemplate.VisualTree.SetResourceReference(TextBlock.TextProperty, typeName + "." + value);
            }
            return dataTemplate;
        }
    }
}
