/*
 * Keeps all P900 behaviour, renaming the printer P995CH while reusing the P990 icon.
 */
using TubeMarking.Models;

namespace Print.Printers
{
    public class P995CH : P900
    {
        public P995CH(string vpath) : base(vpath) { }
        protected override void InitializeDefaultProperty()
        {
            base.InitializeDefaultProperty();
            this.DefaultName = "P995CH";
            this.IconPath = "pack://application:,,,/Print;component/Images/P990.png";
        }

    }

}
