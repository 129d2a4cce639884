/*
 * Labels the NewNewP800 behaviour, including its raster format, as a DR700 with the P800 icon,
 * zero margins, about 11.811 pixels per millimetre from 300 dpi and a maximum print width of 48.
 */
using TubeMarking.Models;

namespace Print.Printers
{
    public class NewNewDR700 : NewNewP800
    {
        public NewNewDR700(string vpath) : base(vpath) { }
        protected override void InitializeDefaultProperty()
        {
            base.InitializeDefaultProperty();
            this.DefaultName = "DR700";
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
