/*
 * Presents the base P800 behaviour as a PT1010 with the P800 icon, zero left, top and right
 * margins, 300 dpi expressed as about 11.811 pixels per millimetre and a maximum print width of
 * 48.
 */
using System.Windows;
using Utils;
using TubeMarking.Models;

namespace Print.Printers
{
    public class PT1010 : P800
    {
        public PT1010(string vpath) : base(vpath) { }
        protected override void InitializeDefaultProperty()
        {
            base.InitializeDefaultProperty();
            this.DefaultName = "PT1010";
            this.DefaultMarginLeft = 0;
            this.DefaultMarginTop = 0;
            this.DefaultMarginRight = 0;
            this.IconPath = "pack://application:,,,/Print;component/Images/P800.png";
            int dpi = 300;
            this.PixelCountPerMM = dpi / 25.4;
            this.MaxPrintWidth = 48;
        }
    }
}
