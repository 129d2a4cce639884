/*
 * Labels NewP800 behaviour, with its material corrections, as a PT1010 using the P800 icon, zero
 * margins, about 11.811 pixels per millimetre from 300 dpi and a print width limit of 48.
 */
using TubeMarking.Models;

namespace Print.Printers
{
    public class NewPT1010 : NewP800
    {
        public NewPT1010(string vpath) : base(vpath) { }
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
