/*
 * Presents the HalfNewP800 half-cut depth and image corrections as a PT1010 with the P800 icon,
 * zero left, top and right margins and a maximum print width of 48.
 */
using TubeMarking.Models;

namespace Print.Printers
{
    public class HalfNewPT1010 : HalfNewP800
    {
        public HalfNewPT1010(string vpath) : base(vpath) { }
        protected override void InitializeDefaultProperty()
        {
            base.InitializeDefaultProperty();
            this.DefaultName = "PT1010";
            this.DefaultMarginLeft = 0;
            this.DefaultMarginTop = 0;
            this.DefaultMarginRight = 0;
            this.IconPath = "pack://application:,,,/Print;component/Images/P800.png";
            int dpi = 300;
            // 25.4 is a double, so this is floating-point division: 300 / 25.4 is about 11.811
            // pixels per millimetre.
            this.PixelCountPerMM = dpi / 25.4;
            this.MaxPrintWidth = 48;
        }

    }

}
