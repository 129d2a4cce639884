// Prints a label of two paragraphs with a P800 on the stand-in printer, then writes what the
// printer printed to a PNG file (the first argument, else printed.png).
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using System.Threading;
using LabelPrinterStub;
using Print;
using Print.Printers;
using TubeMarking.Models;
using USB;

var printer = new StandInP800();
var item = new PrintItem
{
    Paragraphs = Enumerable.Range(0, 2).Select(i => new ParagraphIndexInfo { Index = i }).ToList(),
    Density = 6,
    HalfCutMode = HalfCutMode.Line,
    HalfCutDepth = 3,
    Material = Material.Norm_420_415,
    MarginLeft = 1,
    MarginTop = 1,
};
var task = printer.CreatePrintTask(item);
// Each paragraph is drawn when the printer asks for it, by the paragraph's index.
task.GetPrintImageHandler = paragraph => Draw(paragraph.Index);
printer.Do(task);
// The task may still be queued or printing after Do returns, so this polls every 10 ms and stops
// on any other state, a fault included.
while (task.State == PrintTaskState.Waiting || task.State == PrintTaskState.Printing)
{
    Thread.Sleep(10);
}

string output = args.Length > 0 ? args[0] : "printed.png";
// The picture holds every recorded row, margins and any feed rows included, and is as wide as the
// widest row.
using (var printed = printer.Device.ToBitmap())
{
    printed.Save(output, ImageFormat.Png);
}
Console.WriteLine(task.State + (task.PrinterError == null ? "" : " " + task.PrinterError));
Console.WriteLine("Printed " + printer.Device.Rows.Count + " rows to " + output);

// Paragraph 0: two bars; paragraph 1: a ring.
static Bitmap Draw(int index)
{
    var bitmap = new Bitmap(240, 120);
    using (var g = Graphics.FromImage(bitmap))
    {
        g.Clear(Color.White);
        if (index == 0)
        {
            g.FillRectangle(Brushes.Black, 20, 20, 200, 20);
            g.FillRectangle(Brushes.Black, 20, 70, 120, 20);
        }
        else
        {
            g.DrawEllipse(new Pen(Color.Black, 12), 70, 10, 100, 100);
        }
    }
    return bitmap;
}

class StandInP800 : P800
{
    public StandInP800() : base("usb-p800") { }

    public LabelPrinter Device { get; } = new LabelPrinter();

    /// <summary>
    /// Handing the driver this recording device is what keeps printing off real hardware.
    /// </summary>
    protected override IUsbDevice CreateUsbDevice() => Device;
}
