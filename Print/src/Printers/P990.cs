/*
 * Keeps every P900 setting and lookup, changing only the display name to P990 and its icon.
 */
using TubeMarking.Models;

namespace Print.Printers
{
    public class P990 : P900
    {
        public P990(string vpath) : base(vpath) { }
        protected override void InitializeDefaultProperty()
        {
            base.InitializeDefaultProperty();
            this.DefaultName = "P990";
            this.IconPath = "pack://application:,,,/Print;component/Images/P990.png";
        }

    }

}
