/*
 * Tests the bar code encoders, the serial number and emoji view models and the text that marks a
 * symbol. Encoder maps each system to an encoder object. Each encoder row must accept a valid
 * sample, report its width in modules and reject a wrong text. RSS14 output is drawn into a bitmap
 * and decoded with ZXing to show it reads back.
 */
using System.Drawing;
using System.Globalization;
using Norlenex.BarCodes;
using Norlenex.BarCodes.Encoders;
using Norlenex.Symbols;
using Norlenex.Symbols.ViewModels;
using Xunit;
using ZXing;
using ZXing.Common;

namespace Tests
{
    public class SymbolsTests
    {
        /// <summary>
        /// The encoder BarCodeViewModel.GetEncoder creates for each system.
        /// </summary>
        private static EncoderBase Encoder(BarCodeSystem system)
        {
            // Systems without their own case, such as Codabar, Code39, Code25i, EAN128 and EAN,
            // fall to ZXingEncoder with CodeSystem set.
            switch (system)
            {
                case BarCodeSystem.Code128: return new Code128Encoder();
                case BarCodeSystem.Code128A: return new Code128Encoder { CharSet = Code128CharSet.A };
                case BarCodeSystem.Code128B: return new Code128Encoder { CharSet = Code128CharSet.B };
                case BarCodeSystem.Code128C: return new Code128Encoder { CharSet = Code128CharSet.C };
                case BarCodeSystem.Code25: return new Code25Encoder();
                case BarCodeSystem.EAN13: return new EAN13Encoder();
                case BarCodeSystem.EAN8: return new EAN8Encoder();
                case BarCodeSystem.UPCA: return new UPCAEncoder();
                case BarCodeSystem.UPCE: return new UPCEEncoder();
                case BarCodeSystem.RSS14: return new RSS14Encoder();
                default: return new ZXingEncoder { CodeSystem = system };
            }
        }

        /// <summary>
        /// Each row holds a valid text, its width in modules and a text that must fail; for
        /// example, EAN-13 "4006381333931" is 95 modules wide, and changing its last digit to 2
        /// gives a wrong check digit.
        /// </summary>
        [Theory]
        [InlineData(BarCodeSystem.Code128, "Tube", 79, "中")]
        [InlineData(BarCodeSystem.Code128A, "TUBE", 79, "tube")]
        [InlineData(BarCodeSystem.Code128B, "tube", 79, "tu\tbe")]
        [InlineData(BarCodeSystem.Code128C, "123456", 68, "12345")]
        [InlineData(BarCodeSystem.Codabar, "A1234B", 61, "12X4")]
        [InlineData(BarCodeSystem.Code39, "TUBE1", 90, "TUBE中")]
        [InlineData(BarCodeSystem.Code25i, "123456", 63, "12345")]
        [InlineData(BarCodeSystem.EAN128, "0101234567890128", 134, "01中")]
        [InlineData(BarCodeSystem.EAN8, "96385074", 67, "96385075")]
        [InlineData(BarCodeSystem.EAN13, "4006381333931", 95, "4006381333932")]
        [InlineData(BarCodeSystem.EAN, "4006381333931", 95, "400638133393X")]
        [InlineData(BarCodeSystem.UPCA, "036000291452", 95, "036000291453")]
        [InlineData(BarCodeSystem.UPCE, "01234565", 51, "01234566")]
        [InlineData(BarCodeSystem.RSS14, "0950110153000", 96, "09501101530004")]
        [InlineData(BarCodeSystem.Code25, "12345", 89, "12A45")]
        public void EachCodeSystemEncodesAValidSampleAndRejectsAWrongOne(BarCodeSystem system, string valid, int modules, string wrong)
        {
            // A rejected text must make GetLength return 0 rather than throw. Encode is only
            // called on the valid text, and its bit matrix must be exactly GetLength modules wide.
            EncoderBase encoder = Encoder(system);
            encoder.Text = valid;
            Assert.True(encoder.IsValid());
            Assert.Equal(modules, encoder.GetLength());
            Assert.Equal(modules, encoder.Encode().Width);

            encoder.Text = wrong;
            Assert.False(encoder.IsValid());
            Assert.Equal(0, encoder.GetLength());
        }

        /// <summary>
        /// ZXing returns 14 digits: the 13-digit input comes back with a check digit appended, and
        /// the 14-digit one comes back as given.
        /// </summary>
        [Theory]
        [InlineData("0950110153000", "09501101530003")]
        [InlineData("99999999999997", "99999999999997")]
        public void RSS14ReadsBackWithZXing(string gtin, string expected)
        {
            BitMatrix modules = new RSS14Encoder { Text = gtin }.Encode();
            // Each module is drawn 3 pixels wide after a 10-module white margin, with the same
            // margin after it, so pixel x shows module x/3-10. With 96 modules the bitmap is
            // (96+20)*3 = 348 pixels wide, and every row repeats row 0 of the matrix.
            using (var bitmap = new Bitmap((modules.Width + 20) * 3, 30))
            {
                for (int y = 0; y < bitmap.Height; y++)
                    for (int x = 0; x < bitmap.Width; x++)
                        bitmap.SetPixel(x, y, x / 3 - 10 >= 0 && x / 3 - 10 < modules.Width && modules[x / 3 - 10, 0] ? Color.Black : Color.White);
                // Only RSS_14 is allowed, and TryHarder is set, so the reader neither guesses
                // another format nor gives up early on the small image.
                var reader = new BarcodeReader { Options = new DecodingOptions { PossibleFormats = new[] { BarcodeFormat.RSS_14 }, TryHarder = true } };

                Assert.Equal(expected, reader.Decode(bitmap)?.Text);
            }
        }

        [Fact]
        public void SerialNumberReadsItsDataAndANewFormatClearsTheRange()
        {
            // From this data the test expects Start "1", End "500" and DisplayStart "001".
            // Assigning any new Format must then empty both Start and End.
            var serialNumber = new SerialNumberViewModel(new Symbol { Data = "1=500=000-999" });
            Assert.Equal(("1", "500", "001"), (serialNumber.Start, serialNumber.End, serialNumber.DisplayStart));

            serialNumber.Format = "a-z";
            Assert.Equal(("", ""), (serialNumber.Start, serialNumber.End));
        }

        [Fact]
        public void EmojisLoadFromTheEmbeddedFile()
        {
            // Every emoji must be more than one UTF-16 char yet a single text element. Surrogate
            // pairs and joined sequences therefore pass, but a plain single char would not.
            Assert.NotEmpty(EmojisViewModel.Emojis);
            Assert.All(EmojisViewModel.Emojis, e =>
            {
                Assert.Equal(SymbolType.Emoji, e.SymbolType);
                Assert.True(e.Data.Length > 1);
                Assert.Equal(1, new StringInfo(e.Data).LengthInTextElements);
            });
            Assert.Contains(EmojisViewModel.Emojis, e => e.Data == "😀");
        }

        [Fact]
        public void ASymbolsTextIsItsMarker()
        {
            // The text is SymbolStartSting, then dash-separated fields, then a closing bracket.
            // The bar code's fields come out as 0, 9, 1 and its data.
            Assert.Equal(Symbol.SymbolStartSting + "1-😀]", new Symbol { SymbolType = SymbolType.Emoji, Data = "😀" }.GetText());
            var barCode = new BarCode { CodeSystem = BarCodeSystem.EAN13, TextPosition = TextPosition.Bottom, Data = "4006381333931" };
            Assert.Equal(Symbol.SymbolStartSting + "0-9-1-4006381333931]", barCode.GetText());
        }
    }
}
