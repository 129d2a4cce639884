/*
 * Labels the NewP800 behaviour as a DR700 with the P800 icon, zero left, top and right margins,
 * 300 dpi expressed as about 11.811 pixels per millimetre and a maximum print width of 48.
 */
using TubeMarking.Models;

namespace Print.Printers
{
    public class NewDR700 : NewP800
    {
        public NewDR700(string vpath) : base(vpath) { }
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
