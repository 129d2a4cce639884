/*
 * Wraps a BarCode model for data binding. Text, CodeSystem and TextPosition read and write the
 * model directly, while FontSize and TextAlignment live only in this view model. GetEncoder picks
 * an encoder for the current code system, and _encoder caches it for reuse by GetLength, IsValid
 * and Geometry. Each of those first copies the current Text into the encoder. Geometry turns the
 * encoded bits into a path, and GetImageSource scales that path into a drawable image.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

using Norlenex.BarCodes;
using Norlenex.BarCodes.Encoders;
using Utils.MVVM;

namespace Norlenex.Symbols.ViewModels
{
	public class BarCodeViewModel:ObservableObject
	{
        /// <summary>
        /// Built lazily by BarCodeEncoder and replaced by the CodeSystem setter, so reads after a
        /// system change get an encoder for the new system.
        /// </summary>
        private EncoderBase _encoder = null;
		public BarCodeViewModel()
		{
			Model = new BarCode {CodeSystem = BarCodeSystem.Code128};
		}
		
		public BarCodeViewModel(BarCode barCode)
		{
			Model = barCode;
		}

		public BarCode Model
		{
			get;
			protected set;
		}

		public string Text
		{
			get { return Model.Data; }
			set
			{
				if (Model.Data != value)
				{
					Model.Data = value;
					// IsValid is raised as well because it is computed from the current text on
					// every read.
					OnPropertyChanged(() => Text);
					OnPropertyChanged(() => IsValid);
				}
			}
		}

        /// <summary>
        /// Shared by all instances, and its order is the order offered for selection. Code25 and
        /// UPCEAN are handled by GetEncoder but are not in this list.
        /// </summary>
        private static List<BarCodeSystem> _codeSystems = new List<BarCodeSystem>
        {
            BarCodeSystem.Code128, BarCodeSystem.Code128A, BarCodeSystem.Code128B, BarCodeSystem.Code128C,
            BarCodeSystem.Codabar, BarCodeSystem.Code39, BarCodeSystem.Code25i,
            BarCodeSystem.EAN128,BarCodeSystem.EAN8,BarCodeSystem.EAN13,BarCodeSystem.EAN,
            BarCodeSystem.UPCA, BarCodeSystem.UPCE, BarCodeSystem.RSS14
        };

        public List<BarCodeSystem> CodeSystems
        {
            get { return _codeSystems; }
        }

		public BarCodeSystem CodeSystem
		{
			get { return Model.CodeSystem; }
			set
			{
				if (Model.CodeSystem != value)
				{
					Model.CodeSystem = value;
                    // The encoder is swapped before notifying, so handlers that read IsValid
                    // already use the encoder for the new system.
                    _encoder = GetEncoder(CodeSystem);
					OnPropertyChanged(() => CodeSystem);
					OnPropertyChanged(() => IsValid);
				}
			}
		}

        public EncoderBase BarCodeEncoder
        {
            get
            {
                if (_encoder == null)
                    _encoder = GetEncoder(CodeSystem);
                return _encoder;
            }
        }


        /// <summary>
        /// Returns a new encoder on each call. Codabar, Code39, Code25i, EAN, EAN128 and UPCEAN go
        /// through ZXingEncoder with the system passed on, and the other listed systems use their
        /// own encoder classes. Plain Code128 leaves CharSet unset, while Code128A, B and C fix it.
        /// Any value not listed here yields null.
        /// </summary>
        protected virtual EncoderBase GetEncoder(BarCodeSystem barCodeSystem)
        {
            switch (barCodeSystem)
            {
                case BarCodeSystem.Codabar:
                    return new ZXingEncoder { CodeSystem = barCodeSystem };
                case BarCodeSystem.Code128:
                    return new Code128Encoder();
                case BarCodeSystem.Code128A:
                    return new Code128Encoder { CharSet = Code128CharSet.A };
                case BarCodeSystem.Code128B:
                    return new Code128Encoder { CharSet = Code128CharSet.B };
                case BarCodeSystem.Code128C:
                    return new Code128Encoder { CharSet = Code128CharSet.C };
                case BarCodeSystem.Code39:
                    return new ZXingEncoder { CodeSystem = barCodeSystem };
                case BarCodeSystem.Code25:
                    return new Code25Encoder();
                case BarCodeSystem.Code25i:
                    return new ZXingEncoder { CodeSystem = barCodeSystem };
                case BarCodeSystem.EAN:
                    return new ZXingEncoder { CodeSystem = barCodeSystem };
                case BarCodeSystem.EAN13:
                    return new EAN13Encoder();
                case BarCodeSystem.EAN8:
                    return new EAN8Encoder();
                case BarCodeSystem.EAN128:
                    return new ZXingEncoder { CodeSystem = barCodeSystem };
                case BarCodeSystem.UPCA:
                    return new UPCAEncoder();
                case BarCodeSystem.UPCE:
                    return new UPCEEncoder();
                case BarCodeSystem.UPCEAN:
                    return new ZXingEncoder { CodeSystem = barCodeSystem };
                case BarCodeSystem.RSS14:
                    return new RSS14Encoder();
                default:
                    return null;
            }
        }

        private static List<TextPosition> _textPositions = new List<TextPosition>()
        {
            TextPosition.None,
            TextPosition.Bottom,
            TextPosition.Top
        };

        public List<TextPosition> TextPositions
        {
            get { return _textPositions; }
        }

        public TextPosition TextPosition
		{
			get { return Model.TextPosition; }
			set
			{
				if (Model.TextPosition != value)
				{
					Model.TextPosition = value;
					OnPropertyChanged(() => TextPosition);
				}
			}
		}

        /// <summary>
        /// Width in drawing units given to each encoded module; fixed at 4.
        /// </summary>
        public int MinUnitWidth
		{
			get { return 4; }
		}
		
		/// <summary>
		/// Multiplies the encoder's length for the current text by MinUnitWidth; for example, an
		/// encoder length of 67 gives 268.
		/// </summary>
		public virtual double GetLength()
		{
            BarCodeEncoder.Text = Text;
            return BarCodeEncoder.GetLength()*MinUnitWidth;
		}

		/// <summary>
		/// Recomputed from the shared encoder on every read rather than stored, which is why the
		/// Text and CodeSystem setters raise it.
		/// </summary>
		public virtual bool IsValid
		{
			get
			{
                BarCodeEncoder.Text = Text;
                return BarCodeEncoder.IsValid();
			}
		}

        /// <summary>
        /// Any exception from encoding or from the path conversion is caught and turned into null,
        /// and GetImageSource checks for that null.
        /// </summary>
        public Geometry Geometry
        {
            get {
                BarCodeEncoder.Text = Text;
                try
                {
                    var bits = BarCodeEncoder.Encode();
                    return new BitMatrixToPathGeometryConverter().ToPathGeometry(bits);
                }
                catch (Exception)
                {

                }
                return null;
            }
        }

        public ImageSource GetImageSource(double height)
        {
            // The geometry is one unit a module and a row; it is drawn MinUnitWidth wide a module
            // and the given height.
            var geometry = Geometry;
            if (geometry == null)
            {
                return null;
            }
            // Example: with bounds 1 unit high and a height of 40, the scale factors are 4 and 40,
            // so each module becomes 4 units wide and the bars 40 units tall.
            geometry.Transform = new ScaleTransform(MinUnitWidth, height / geometry.Bounds.Height);
            return new DrawingImage(new GeometryDrawing(Brushes.Black, null, geometry));
        }

        /// <summary>
        /// Held only in this view model, not on the BarCode model; starts at 6.
        /// </summary>
        private double _fontSize = 6d;
        public double FontSize
		{
			get { return _fontSize; }
			set
			{
				if (_fontSize != value)
				{
					_fontSize = value;
					OnPropertyChanged(() => FontSize);
				}
			}
		}
		
		private TextAlignment _textAlignment = TextAlignment.Justify;
		public TextAlignment TextAlignment
		{
			get { return _textAlignment; }
			set
			{
				if (_textAlignment != value)
				{
					_textAlignment = value;
					OnPropertyChanged(() => TextAlignment);
				}
			}
		}
	}
}
