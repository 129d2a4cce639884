/*
 * Symbol view model that fetches its image once from SymbolsManager when it is constructed and
 * exposes it for binding.
 */
using System.Windows.Media.Imaging;

namespace Norlenex.Symbols.ViewModels
{
    public class ImageSymbolViewModel : SymbolViewModel
    {
        public ImageSymbolViewModel(Symbol symbol) : base(symbol)
        {
            ImageSource = SymbolsManager.GetImageSource(symbol, 24);
        }

        private BitmapImage _imageSource;
        public BitmapImage ImageSource
        {
            get { return _imageSource; }
            set
            {
                // Compared by reference, so assigning a different bitmap object raises the change
                // even if it shows the same picture.
                if (_imageSource != value)
                {
                    _imageSource = value;
                    OnPropertyChanged(() => this.ImageSource);
                }
            }
        }
    }
}
