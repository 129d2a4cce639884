/*
 * Tests the Utils helpers one feature at a time. Each test instance works in a GUID-named temp
 * folder that Dispose deletes, and files are created there through Write. Some tests touch shared
 * state instead: the host's app settings, the thread culture and files served by LocalHttpServer.
 * Excel tests compare the results of several import paths on the same workbook.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Text;
using System.Threading;
using ICSharpCode.SharpZipLib.Zip;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using Utils;
using Utils.MVVM;
using Xunit;

namespace Tests
{
    public class UtilsTests : IDisposable
    {
        private readonly string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;

        public void Dispose()
        {
            Directory.Delete(this.dir, true);
        }

        private string Write(string name, string text)
        {
            string path = Path.Combine(this.dir, name);
            File.WriteAllText(path, text);
            return path;
        }

        [Fact]
        public void ZipUtilZipsAndUnzipsToTheSameBytes()
        {
            // ZipFile packs one file and ZipFiles several. The unzipped files are expected
            // directly under the target folder, named like their sources without any folders.
            string a = Write("a.txt", new string('a', 10000));
            string b = Write("b.txt", "bee");
            ZipUtil.ZipFile(a, Path.Combine(this.dir, "one.zip"));
            ZipUtil.ZipFiles(new List<string> { a, b }, Path.Combine(this.dir, "two.zip"));

            Assert.True(ZipUtil.IsZipFile(Path.Combine(this.dir, "one.zip")));
            ZipUtil.UnZipFile(Path.Combine(this.dir, "one.zip"), Path.Combine(this.dir, "one"));
            ZipUtil.UnZipFile(Path.Combine(this.dir, "two.zip"), Path.Combine(this.dir, "two"));
            Assert.Equal(File.ReadAllText(a), File.ReadAllText(Path.Combine(this.dir, "one", "a.txt")));
            Assert.Equal(File.ReadAllText(a), File.ReadAllText(Path.Combine(this.dir, "two", "a.txt")));
            Assert.Equal("bee", File.ReadAllText(Path.Combine(this.dir, "two", "b.txt")));
        }

        [Fact]
        public void ZipUtilWritesNoEntryLeadingOutsideTheTarget()
        {
            string zip = Path.Combine(this.dir, "evil.zip");
            // Builds with SharpZipLib an archive whose one entry is named ../evil.txt. Extracting
            // it into dir/out would write dir/evil.txt if that name were followed.
            using (var stream = new ZipOutputStream(File.Create(zip)))
            {
                stream.PutNextEntry(new ZipEntry("../evil.txt"));
                stream.Write(new byte[] { 1 }, 0, 1);
            }
            ZipUtil.UnZipFile(zip, Path.Combine(this.dir, "out"));

            // Reaching this assert also requires UnZipFile not to throw on such an entry.
            Assert.False(File.Exists(Path.Combine(this.dir, "evil.txt")));
        }

        [Fact]
        public void DesUtilDecryptsWhatItEncrypts()
        {
            // The overloads without extra arguments use their own fixed values, so text encrypted
            // with "12345678" and "87654321" must differ. Chinese characters show the round trip
            // is not limited to ASCII.
            Assert.Equal("标签 label", DesUtil.DESDecrypt(DesUtil.DESEncrypt("标签 label")));
            string secret = DesUtil.DESEncrypt("label", "12345678", "87654321");
            Assert.Equal("label", DesUtil.DESDecrypt(secret, "12345678", "87654321"));
            Assert.NotEqual(DesUtil.DESEncrypt("label"), secret);
        }

        /// <summary>
        /// XmlSerializer needs a public type with a parameterless constructor and public settable
        /// properties, which is why Item is public.
        /// </summary>
        public class Item
        {
            public string Name { get; set; }
            public int Count { get; set; }
        }

        [Fact]
        public void XmlUtilRoundTripsAndCopiesAnObject()
        {
            var item = new Item { Name = "P800", Count = 3 };
            var back = XmlUtil.Deserialize<Item>(XmlUtil.Serialize(item));
            // Copy returns object, hence the cast; NotSame below checks that it built a new
            // instance.
            var copy = (Item)XmlUtil.Copy(item);

            Assert.Equal(("P800", 3), (back.Name, back.Count));
            Assert.NotSame(item, copy);
            Assert.Equal(("P800", 3), (copy.Name, copy.Count));
        }

        [Fact]
        public void ConfigUtilWritesAndReadsAppSettings()
        {
            // A unique key keeps runs from reading each other's value. Writing twice checks that
            // an existing key is overwritten and both writes still report true.
            string key = "Key" + Guid.NewGuid().ToString("N");
            Assert.True(ConfigUtil.SetConfigValue(key, "one"));
            Assert.True(ConfigUtil.SetConfigValue(key, "two"));

            Assert.Equal("two", ConfigUtil.GetConfigValue(key));
            // Only app.exe.config has content; the empty app.exe just supplies the path that the
            // settings file is found from.
            string exe = Write("app.exe", "");
            Write("app.exe.config", "<configuration><appSettings><add key=\"Environment\" value=\"Test\" /></appSettings></configuration>");
            Assert.Equal("Test", ConfigUtil.GetAppSettingValue(exe, "Environment"));
        }

        [Fact]
        public void WebClientUtilDownloadsATextAndAFile()
        {
            // File.WriteAllText writes UTF-8 by default, so the Chinese text checks that Download
            // decodes it the same way.
            Write("hello.txt", "你好");
            using (var server = new LocalHttpServer(this.dir))
            {
                Assert.Equal("你好", WebClientUtil.Download(server.Url + "hello.txt"));
                WebClientUtil.DownloadFile(server.Url + "hello.txt", Path.Combine(this.dir, "copy.txt"));
            }
            Assert.Equal("你好", File.ReadAllText(Path.Combine(this.dir, "copy.txt")));
        }

        /// <summary>
        /// The last number in the text gets delta added and keeps its width and decimals. For
        /// example, A009 + 1 gives A010, 0.01 + 0.01 gives 0.02, and A1 + 0.00001 gains five
        /// decimals to show the delta.
        /// </summary>
        [Theory]
        [InlineData("A009", 1, "A010")]
        [InlineData("L-1.50m", 0.25, "L-1.75m")]
        [InlineData("0.1", 0.01, "0.11")]
        [InlineData("0.01", 0.01, "0.02")]
        [InlineData("A1", 0.00001, "A1.00001")]
        public void BigValueUtilAddsToTheLastNumber(string text, double delta, string expected)
        {
            // A culture whose decimal separator is a comma reads and writes the same.
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            // Under de-DE a parse or format that follows the culture would turn "1.75" into
            // "1,75", so the expected texts pin the dot.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                Assert.Equal(expected, new BigValueUtil().Add(text, delta));
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        [Fact]
        public void ExcelUtilExportsAndImports()
        {
            var table = new DataTable();
            table.Columns.Add("X");
            table.Columns.Add("Y");
            table.Rows.Add("a1", "b1");
            // The comma in "b,2" must come back as part of one cell from every reader.
            table.Rows.Add("a2", "b,2");
            string xls = Path.Combine(this.dir, "t.xls");
            Assert.True(ExcelUtil.Export(table, xls, "Tubes"));

            Assert.Equal(new List<string> { "Tubes" }, ExcelUtil.GetSheets(xls));
            // Both import paths must give the same table: columns named A and B by sheet letter,
            // and data rows addressed from 1 with row 1 holding a1. Row 0 must read as an empty
            // string rather than throw.
            foreach (var read in new Func<DataTable>[]
            {
                () => ExcelUtil.Import(xls, 0, 10, 10, out _, out _),
                () => ExcelUtil.ImportByOffice(xls, 0, 10, 10, out _, out _),
            })
            {
                DataTable dt = read();
                Assert.Equal(new List<string> { "A", "B" }, ExcelUtil.GetColumns(dt));
                Assert.Equal(2, ExcelUtil.GetRowCount(dt, "A"));
                Assert.Equal("a1", ExcelUtil.GetData(dt, "A", 1));
                Assert.Equal("b,2", ExcelUtil.GetData(dt, "B", 2));
                Assert.Equal("", ExcelUtil.GetData(dt, "B", 0));
            }
        }

        [Fact]
        public void ExcelUtilImportByNPOIPlacesCellsByTheirSheetColumn()
        {
            var book = new HSSFWorkbook();
            // Only cells C1 and D1 are set, leaving A and B empty; the import must keep them under
            // C and D rather than shifting them left.
            IRow row = book.CreateSheet("Tubes").CreateRow(0);
            row.CreateCell(2).SetCellValue("c");
            row.CreateCell(3).SetCellValue("d");
            string xls = Path.Combine(this.dir, "c.xls");
            using (var file = File.Create(xls))
            {
                book.Write(file);
            }

            DataTable dt = ExcelUtil.ImportByNPOI(xls, 0, 10, 10, out _, out _);
            Assert.Equal(("c", "d"), (ExcelUtil.GetData(dt, "C", 1), ExcelUtil.GetData(dt, "D", 1)));
            // A .csv path that was never written makes ImportByNPOI return null instead of
            // throwing.
            Assert.Null(ExcelUtil.ImportByNPOI(Path.Combine(this.dir, "c.csv"), 0, 10, 10, out _, out _));
        }

        [Theory]
        [InlineData(PixelFormat.Format24bppRgb)]
        [InlineData(PixelFormat.Format32bppArgb)]
        public void FastBitmapIOSetsAndGetsPixels(PixelFormat format)
        {
            // At 24 bpp a 5-pixel row takes 15 bytes, padded to a stride of 16. Pixel (4,2), the
            // last one, therefore checks both the stride and the bytes per pixel at each format.
            using (var bitmap = new Bitmap(5, 3, format))
            {
                var io = new FastBitmapIO(bitmap);
                // Pixels are read and written between LockBits and UnlockBits. Bitmap.GetPixel
                // below checks that the change is in the bitmap after unlocking.
                io.LockBits();
                io.SetPixel(4, 2, Color.FromArgb(255, 10, 20, 30));
                io.SetPixel(0, 0, Color.White);
                Assert.Equal(Color.FromArgb(255, 10, 20, 30).ToArgb(), io.GetPixel(4, 2).ToArgb());
                Assert.Equal(Color.White.ToArgb(), io.GetPixel(0, 0).ToArgb());
                io.UnlockBits();
                Assert.Equal(Color.FromArgb(255, 10, 20, 30).ToArgb(), bitmap.GetPixel(4, 2).ToArgb());
            }
        }

        [Fact]
        public void FastBitmapIOSetsOneGreyByteAt8Bpp()
        {
            // At 8 bpp the test expects one byte per pixel, read back as R. The greys 100 and 200
            // must return unchanged, and the pixel never set must read 0.
            using (var bitmap = new Bitmap(3, 1, PixelFormat.Format8bppIndexed))
            {
                var io = new FastBitmapIO(bitmap);
                io.LockBits();
                io.SetPixel(0, 0, Color.FromArgb(100, 100, 100));
                io.SetPixel(1, 0, Color.FromArgb(200, 200, 200));

                Assert.Equal(100, io.GetPixel(0, 0).R);
                Assert.Equal(200, io.GetPixel(1, 0).R);
                Assert.Equal(0, io.GetPixel(2, 0).R);
                io.UnlockBits();
            }
        }

        /// <summary>
        /// Round carries a Description and Flat does not, so GetDescription must give an empty
        /// string for Flat; GetValueList must keep declaration order.
        /// </summary>
        public enum Shape
        {
            [Description("圆管")]
            Round,
            Flat,
        }

        [Fact]
        public void EnumHelperDescribesAndListsValues()
        {
            Assert.Equal("圆管", Shape.Round.GetDescription());
            Assert.Equal("", Shape.Flat.GetDescription());
            Assert.Equal(new List<Shape> { Shape.Round, Shape.Flat }, EnumHelper.GetValueList<Shape>());
        }

        /// <summary>
        /// Size raises nothing itself; Raise passes OnPropertyChanged an expression, from which the
        /// property name "Size" is expected.
        /// </summary>
        private class Model : ObservableObject
        {
            public int Size { get; set; }

            public void Raise()
            {
                OnPropertyChanged(() => Size);
            }
        }

        [Fact]
        public void ObservableObjectRaisesThePropertyName()
        {
            var model = new Model();
            string name = null;
            model.PropertyChanged += (s, e) => name = e.PropertyName;
            model.Raise();

            Assert.Equal("Size", name);
        }
    }
}
