/*
 * Picks a template for an enum value by looking up a DataTemplate resource keyed by type and
 * member name. When none exists, it builds a TextBlock whose Text follows a string resource for
 * the value. Both key methods are virtual, so a subclass can change the naming.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace WPF.TemplateSelectors
{
    public class EnumTemplateSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if (item == null)
            {
                return null;
            }

            Type t = item.GetType();
            string name = t.Name;
            // Enum.GetName throws for items that are not enums.
            string member = Enum.GetName(t, item);
            DataTemplate template = null;

            FrameworkElement element = container as FrameworkElement;
            string dataTemplateKey = GetDataTemplateKey(name, member);

            if (element == null)
            {
                template = Application.Current.TryFindResource(dataTemplateKey) as DataTemplate;
            }
            else
            {
                template = element.TryFindResource(dataTemplateKey) as DataTemplate;
            }

            // Also reached when the key names a resource that is not a DataTemplate, since the as
            // cast gives null.
            if (template == null)
            {
                template = new DataTemplate();
                template.VisualTree = new FrameworkElementFactory(typeof(TextBlock));
                template.VisualTree.SetResourceReference(TextBlock.TextProperty, GetKey(name, member));
            }

            return template;
        }

        /// <summary>
        /// With TypeName unset, Color.Red gives "DataTemplate.Color.Red". With TypeName "Tint" it
        /// gives "Tint.Red", the same key GetKey returns, so a string resource at that key becomes
        /// the text.
        /// </summary>
        protected virtual string GetDataTemplateKey(string typeName, string menberName)
        {
            if (string.IsNullOrWhiteSpace(TypeName))
            {
                return "DataTemplate." + typeName + "." + menberName;
            }
            else
            {
                return TypeName + "." + menberName;
            }
        }

        /// <summary>
        /// Color.Red gives the text key "Color.Red", or "Tint.Red" when TypeName is "Tint".
        /// </summary>
        protected virtual string GetKey(string typeName, string menberName)
        {
            if (string.IsNullOrWhiteSpace(TypeName))
            {
                return typeName + "." + menberName;
            }
            else
            {
                return TypeName + "." + menberName;
            }
        }

        public string TypeName { get; set; }
    }
}
