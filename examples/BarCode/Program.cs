// Encodes the first argument as Code 128, the code system a new barcode symbol starts with
// (new BarCodeViewModel() creates a Code128Encoder), and prints the bars as one line of text.
using System;
using System.Linq;
using System.Text;
using Norlenex.BarCodes;
using Norlenex.BarCodes.Encoders;
using ZXing.Common;

EncoderBase encoder = new Code128Encoder { Text = args.FirstOrDefault() ?? "" };
Console.OutputEncoding = new UTF8Encoding(false);
if (!encoder.IsValid())
{
    Console.WriteLine($"invalid: Code 128 can't hold \"{encoder.Text}\"");
    return 1;
}
BitMatrix bars = encoder.Encode();
Console.WriteLine($"valid: {bars.Width} modules");
Console.WriteLine(string.Concat(Enumerable.Range(0, bars.Width).Select(x => bars[x, 0] ? '█' : ' ')));
return 0;
