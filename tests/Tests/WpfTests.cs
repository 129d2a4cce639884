/*
 * Loads the WPF assembly and reads its WPF.g.resources manifest resource with ResourceReader. The
 * test passes only if one entry key is themes/generic.baml, the compiled default-style dictionary.
 */
using System.Collections;
using System.Linq;
using System.Reflection;
using System.Resources;
using Xunit;

namespace Tests
{
    public class WpfTests
    {
        [Fact]
        public void TheDefaultStylesLieWhereThemeInfoSendsWpf()
        {
            // ThemeInfo(…, SourceAssembly): WPF loads themes/generic.baml from the control library's resources.
            Assembly wpf = Assembly.Load("WPF");
            using (var reader = new ResourceReader(wpf.GetManifestResourceStream("WPF.g.resources")))
            {
                Assert.Contains("themes/generic.baml", reader.Cast<DictionaryEntry>().Select(e => (string)e.Key));
            }
        }
    }
}
