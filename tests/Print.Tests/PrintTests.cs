using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using System.Threading;
using LabelPrinterStub;
using TubeMarking.Models;
using Xunit;

namespace Print.Tests
{
    public class PrintTests
    {
        /// <summary>
        /// A white paragraph with a black block whose place depends on the paragraph's index.
        /// </summary>
        private static Bitmap Paragraph(int index, int width = 40, int height = 10)
        {
            var bitmap = new Bitmap(width, height, PixelFormat.Format24bppRgb);
            for (int y = 0; y < height; y++)
                for (int x = 0; x < width; x++)
                    bitmap.SetPixel(x, y, x >= 3 + index * 9 && x < 9 + index * 9 && y >= 2 + index && y < 7 ? Color.Black : Color.White);
            return bitmap;
        }

        /// <summary>
        /// The rows a bitmap prints as, moved right by left and down by top pixels.
        /// </summary>
        private static List<byte[]> Rows(Bitmap bitmap, int left = 0, int top = 0)
        {
            var rows = new List<byte[]>();
            for (int y = 0; y < bitmap.Height; y++)
            {
                var row = new byte[(bitmap.Width + 7) / 8];
                // Starting at left and reading pixel x - left moves the image right, pixels pushed
                // past the width are dropped, and rows above top stay zero; a red value below 150
                // counts as black.
                for (int x = left; x < bitmap.Width; x++)
                    if (y >= top && bitmap.GetPixel(x - left, y - top).R < 150)
                        row[x / 8] |= (byte)(0x80 >> (x % 8));
                rows.Add(row);
            }
            return rows;
        }

        private static PrintItem Label(int paragraphCount)
        {
            return new PrintItem
            {
                Paragraphs = Enumerable.Range(0, paragraphCount).Select(i => new ParagraphIndexInfo { Index = i }).ToList(),
                Density = 6,
                HalfCutMode = HalfCutMode.None,
                HalfCutDepth = 3,
                Material = Material.Norm_420_415,
            };
        }

        private static PrintTask Run(Printer printer, PrintItem item, Func<PrintTask, ParagraphIndexInfo, Bitmap> draw = null)
        {
            var task = printer.CreatePrintTask(item);
            // The draw callback also receives the task, so it can pause or cancel it mid-print;
            // without a callback each paragraph gets Paragraph of its own index.
            task.GetPrintImageHandler = p => (draw ?? ((t, q) => Paragraph(q.Index)))(task, p);
            printer.Do(task);
            // Completed, Paused, Canceled and Fault all end this wait.
            WaitUntil(() => task.State != PrintTaskState.Printing && task.State != PrintTaskState.Waiting);
            return task;
        }

        private static void WaitUntil(Func<bool> condition)
        {
            var watch = Stopwatch.StartNew();
            while (!condition())
            {
                // Fails the test instead of hanging when the condition still does not hold after
                // 20 seconds.
                Assert.True(watch.ElapsedMilliseconds < 20000, "timed out");
                Thread.Sleep(10);
            }
        }

        [Fact]
        public void P800PrintsALabelOfTwoParagraphsWithItsSettingsAndMargins()
        {
            var printer = new StandInP800();
            var item = Label(2);
            item.MarginLeft = 1;
            item.MarginTop = 0.3;

            var task = Run(printer, item);

            Assert.Equal((PrintTaskState.Completed, null), (task.State, task.PrinterError));
            var device = printer.Device;
            // Settings must equal this dictionary exactly: density 6 and depth 3 are expected on
            // the wire as 5 and 2, and no paper type (0x10) or speed (0x12) setting may be sent.
            Assert.Equal(new Dictionary<byte, byte> { [0x11] = 5, [0x13] = (byte)HalfCutMode.None, [0x14] = 2, [0x15] = (byte)P800Material.Norm_420_415 }, device.Settings);
            int firstRow = device.Commands.IndexOf("Row");
            // IndexOf gives -1 for a missing command, which falls outside the range, so each
            // setting must be sent and must come before the first row.
            Assert.All(new[] { "Set11", "Set13", "Set14", "Set15" }, c => Assert.InRange(device.Commands.IndexOf(c), 0, firstRow));
            // 12 pixels a millimetre: 12 to the right, 3.6 rounded up to 4 down.
            var expected = Rows(Paragraph(0), 12, 4).Concat(Rows(Paragraph(1), 12, 4)).ToList();
            // Take allows rows printed after the label, such as the one-byte feed rows.
            Assert.Equal(expected, device.Rows.Take(expected.Count));
            Assert.Equal(2, task.PrintedCount);
        }

        [Fact]
        public void PTCustomPrinterLaysOutItsPrintData()
        {
            var printer = new StandInPTCustomPrinter();
            var bitmap = new Bitmap(20, 2, PixelFormat.Format24bppRgb);
            for (int x = 0; x < 20; x++)
            {
                bitmap.SetPixel(x, 0, x == 0 || x == 15 ? Color.Black : Color.White);
                bitmap.SetPixel(x, 1, x == 19 ? Color.Black : Color.White);
            }

            // The bytes are compared whole: a 0x1f 0x20 header with 8 parameter bytes and 4 more,
            // then one 0x16 row command of length 2 per bitmap row, then 0x1f 0x23 and 0x1f 0x25.
            // In the first row, x 0 gives 0x80 and x 15 gives 0x01.
            byte[] data = printer.GetPrintData(new PrintItem { Image = bitmap });

            Assert.Equal(new byte[]
            {
                0x1f, 0x20, 2, 0, 0, 0, 2, 0, 1, 1, 8, 0, 0, 0,
                0x16, 2, 0x80, 0x01,
                0x16, 2, 0x00, 0x00,
                0x1f, 0x23, 0x1f, 0x25,
            }, data);
        }

        [Fact]
        public void NewNewP800CountsPagesAndEndsAtTheFullCutPosition()
        {
            var printer = new StandInNewNewP800();

            var task = Run(printer, Label(2));

            Assert.Equal(PrintTaskState.Completed, task.State);
            var device = printer.Device;
            // Bytes 6 and 7 of each SetLabelParameters are expected as (2, 1) for the first
            // paragraph and (2, 2) for the second.
            Assert.Equal(new[] { (2, 1), (2, 2) }, device.LabelParameters.Select(p => ((int)p[6], (int)p[7])));
            // Status queries are left out of the check, so the last real command must be the move
            // to the full-cut position.
            Assert.Equal("GoToFullCutPosition", device.Commands.Last(c => c != "GetState" && c != "GetError" && c != "GetRibbonInfo"));
            Assert.DoesNotContain("Forward", device.Commands);
        }

        [Fact]
        public void P900SendsItsMaterialByteAndChecksNoRibbon()
        {
            var printer = new StandInP900();
            printer.Device.HasRibbon = false;
            var item = Label(1);
            item.Material = Material.RNR200400;

            var task = Run(printer, item);

            Assert.Equal(PrintTaskState.Completed, task.State);
            // Material RNR200400 is expected as material byte 0x05, and with HasRibbon false the
            // task still completes because GetRibbonInfo is never sent.
            Assert.Equal(0x05, printer.Device.Settings[0x15]);
            Assert.DoesNotContain("GetRibbonInfo", printer.Device.Commands);
        }

        [Fact]
        public void APausedTaskContinuesAtItsSavedParagraph()
        {
            var printer = new StandInP800();
            bool paused = false;
            var task = Run(printer, Label(3), (t, p) =>
            {
                // Pauses once, while paragraph 1 is requested; the bitmap returned on that call
                // must not print, since the rows checked below hold paragraph 0 alone.
                if (p.Index == 1 && !paused)
                {
                    paused = true;
                    t.State = PrintTaskState.Paused;
                }
                return Paragraph(p.Index);
            });
            Assert.Equal(PrintTaskState.Paused, task.State);
            // Run returns as soon as the state reads Paused, but the printer may still be busy, so
            // the test waits until no task is current before reading rows.
            WaitUntil(() => printer.CurrentPrintTask == null);
            Assert.Equal(Rows(Paragraph(0)), printer.Device.Rows);

            // Resuming must start at paragraph 1, so the rows run 0, 1, 2 with nothing repeated
            // and PrintedCount reaches 3.
            printer.ContinueTask(task);
            WaitUntil(() => task.State == PrintTaskState.Completed && printer.CurrentPrintTask == null);

            var expected = Rows(Paragraph(0)).Concat(Rows(Paragraph(1))).Concat(Rows(Paragraph(2))).ToList();
            Assert.Equal(expected, printer.Device.Rows.Take(expected.Count));
            Assert.Equal(3, task.PrintedCount);
        }

        [Fact]
        public void ACanceledTaskSendsNoMoreParagraphs()
        {
            var printer = new StandInP800();
            var task = Run(printer, Label(3), (t, p) =>
            {
                if (p.Index == 1)
                {
                    // Cancelling while paragraph 1 is requested must keep both that paragraph and
                    // paragraph 2 off the device; the exact row match also rules out feed rows.
                    t.Cancel();
                }
                return Paragraph(p.Index);
            });

            Assert.Equal(PrintTaskState.Canceled, task.State);
            Assert.Equal(Rows(Paragraph(0)), printer.Device.Rows);
        }

        [Fact]
        public void AParagraphWithoutAnImageFaultsWithUnknowError()
        {
            var printer = new StandInP800();

            // Paragraph 0 prints normally, and the null image for paragraph 1 must turn the task
            // into a Fault.
            var task = Run(printer, Label(2), (t, p) => p.Index == 0 ? Paragraph(0) : null);

            Assert.Equal(PrintTaskState.Fault, task.State);
            Assert.Equal(PrinterError.UnknowError, task.PrinterError);
        }

        [Fact]
        public void TasksQueuedWhileOnePrintsRunInTurn()
        {
            var printer = new StandInP800();
            var tasks = Enumerable.Range(0, 3).Select(i => printer.CreatePrintTask(Label(1))).ToList();
            using (var queued = new ManualResetEventSlim())
            {
                foreach (var task in tasks)
                {
                    // Every handler blocks until all three tasks are queued; each Label(1)
                    // paragraph has index 0, so the task's place in the list picks its bitmap.
                    task.GetPrintImageHandler = p => { queued.Wait(); return Paragraph(tasks.IndexOf(task)); };
                    printer.Do(task);
                }
                queued.Set();
                WaitUntil(() => printer.CurrentPrintTask == null && tasks.All(t => t.State != PrintTaskState.Waiting));
            }

            Assert.All(tasks, t => Assert.Equal(PrintTaskState.Completed, t.State));
            // The one-byte rows between the labels feed them to the cut.
            Assert.Equal(Rows(Paragraph(0)).Concat(Rows(Paragraph(1))).Concat(Rows(Paragraph(2))), printer.Device.Rows.Where(r => r.Length > 1));
        }

        [Fact]
        public void AFaultEndsItsTaskAndStartsTheQueuedOne()
        {
            var printer = new StandInP800();
            var first = printer.CreatePrintTask(Label(2));
            var second = printer.CreatePrintTask(Label(1));
            using (var queued = new ManualResetEventSlim())
            {
                first.GetPrintImageHandler = p =>
                {
                    queued.Wait();
                    // The lid opens while the first page prints: the wait after it fails.
                    printer.Device.State = 0x10;
                    printer.Device.ErrorBits = 1 << 3;
                    return Paragraph(p.Index);
                };
                second.GetPrintImageHandler = p => Paragraph(p.Index);
                printer.Do(first);
                printer.Do(second);
                queued.Set();
                WaitUntil(() => printer.CurrentPrintTask == null && second.State != PrintTaskState.Waiting);
            }

            Assert.Equal((PrintTaskState.Fault, PrinterError.LidOpened), (first.State, first.PrinterError));
            Assert.Equal((PrintTaskState.Fault, PrinterError.LidOpened), (second.State, second.PrinterError));
        }

        [Theory]
        [InlineData(0x10, 1 << 3, 0, true, PrinterError.LidOpened)]
        [InlineData(0x00, 0, 5, true, PrinterError.OutOfMaterial)]
        [InlineData(0x00, 0, 16, true, PrinterError.RibbonUnidentified)]
        [InlineData(0x00, 0, 10, true, PrinterError.StickerNotFound)]
        [InlineData(0x00, 0, 0, false, PrinterError.OutOfCarbonRibbon)]
        public void PrinterStatusEndsTheTaskInFault(byte state, byte errorBits, byte extendedError, bool hasRibbon, PrinterError expected)
        {
            var printer = new StandInP800();
            printer.Device.State = state;
            printer.Device.ErrorBits = errorBits;
            printer.Device.ExtendedError = extendedError;
            printer.Device.HasRibbon = hasRibbon;

            var task = Run(printer, Label(1));

            Assert.Equal(PrintTaskState.Fault, task.State);
            Assert.Equal(expected, task.PrinterError);
            Assert.Empty(printer.Device.Rows);
        }

        [Fact]
        public void PrintBitmapPrintsThatBitmap()
        {
            var printer = new StandInP800();
            var bitmap = Paragraph(2);

            // Print takes the bitmap directly, with no PrintItem; setting 0x11 must be 2 and the
            // rows must carry the bitmap with no margin shift.
            var task = printer.Print(bitmap, 3, 2, PaperGapType.Gap);
            WaitUntil(() => task.State == PrintTaskState.Completed);

            Assert.Equal(2, printer.Device.Settings[0x11]);
            var expected = Rows(bitmap);
            Assert.Equal(expected, printer.Device.Rows.Take(expected.Count));
        }

        [Fact]
        public void SelectableSpeedsAndDensitiesSpanTheirBounds()
        {
            var printer = new StandInP800();

            Assert.Equal(new[] { 1, 2, 3, 4, 5 }, printer.GetSelectableSpeeds());
            Assert.Equal(Enumerable.Range(1, 15), printer.GetSelectableDensity());
        }
    }
}
