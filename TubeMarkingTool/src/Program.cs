/*
 * Calls SetClassesRoot for "ptl" and then "ptlx", skipping the second call if the first returns
 * false.
 */
namespace TubeMarkingTool
{
    class Program
    {
        static void Main(string[] args)
        {
            if (!Utils.RegEditUtil.SetClassesRoot("TubeMarking", "ptl"))
            {
                return;
            }

            // The result of this call is ignored.
            Utils.RegEditUtil.SetClassesRoot("TubeMarking", "ptlx");
        }
    }
}
