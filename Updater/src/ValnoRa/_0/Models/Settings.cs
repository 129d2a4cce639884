/*
 * Holds the chosen user interface language.
 */
using Newtonsoft.Json;
using ValnoRa._0.Utils;

namespace ValnoRa._0.Models
{
    public class Settings
    {
        public string Language { get; set; }
    }
}
