/*
 * Exposes a symbol's Data as editable text content and raises a change only when the new text
 * differs from the stored one.
 */
namespace Norlenex.Symbols.ViewModels
{
    public class StringSymbolViewModel : SymbolViewModel
    {
        public StringSymbolViewModel(Symbol symbol) : base(symbol)
        {
        }

        public string Content
        {
            get { return Model.Data; }
            set
            {
                if (Model.Data != value)
                {
                    Model.Data = value;
                    OnPropertyChanged(() => Content);
                }
            }
        }
    }
}
