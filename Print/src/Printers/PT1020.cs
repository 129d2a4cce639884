/*
 * Keeps P900's printing unchanged; only the default name and icon are replaced, after the base
 * defaults are set.
 */
using System.Drawing.Imaging;
using TubeMarking.Models;

namespace Print.Printers
{
    /// <summary>
    /// PT1020
    /// </summary>
    public class PT1020 : P900
    {
        public PT1020(string vpath)
            : base(vpath)
        {
        }

        protected override void InitializeDefaultProperty()
        {
            base.InitializeDefaultProperty();

            DefaultName = "PT1020";
            IconPath = @"pack://application:,,,/Print;component/Images/PT1020.png";
        }
    }
}
