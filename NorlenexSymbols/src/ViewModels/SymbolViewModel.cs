/*
 * Wraps a Symbol for binding; only this class and its subclasses can replace Model.
 */
using Utils.MVVM;

namespace Norlenex.Symbols.ViewModels
{
    public class SymbolViewModel : ObservableObject
    {
        public SymbolViewModel(Symbol symbol)
        {
            Model = symbol;
        }

        public Symbol Model
        {
            get;
            protected set;
        }
    }
}
