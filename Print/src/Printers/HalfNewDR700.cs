using Utils;

namespace Print.Printers {
    /// <summary>
    /// Sets up the DR700 on top of the HalfNewP800 driver: zero default margins, its own name and
    /// icon, 300 dpi (300 / 25.4 ≈ 11.81 px/mm) and a maximum print width of 48.0.
    /// </summary>
    public class HalfNewDR700 : HalfNewP800 {
        public HalfNewDR700(string vpath) : base(vpath) {
        }
        protected override void InitializeDefaultProperty() {
            base.InitializeDefaultProperty();
            this.DefaultName = "DR700";
            DefaultMarginLeft = 0;
            DefaultMarginTop = 0;
            DefaultMarginRight = 0;
            this.IconPath = @"pack://application:,,,/Print;component/Images/P800.png";
            this.PixelCountPerMM = 300.0 / 25.4;
            this.MaxPrintWidth = 48.0;
        }
    }
}
