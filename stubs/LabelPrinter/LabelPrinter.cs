// Stand-in for the USB label printer, a device this machine lacks: an IUsbDevice that reads the
// Custom command stream the drivers write and acts as a ready printer.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using USB;

namespace LabelPrinterStub
{
    public class LabelPrinter : IUsbDevice
    {
        private static readonly byte[] Ok = { 0x4f, 0x4b };
        private readonly Queue<byte[]> replies = new Queue<byte[]>();

        /// <summary>
        /// The GetState reply: bit 4 = error, bit 5 = busy.
        /// </summary>
        public byte State { get; set; }

        /// <summary>
        /// The GetError reply's status bits (bits 2..7 are PrinterError 2..7).
        /// </summary>
        public byte ErrorBits { get; set; }

        /// <summary>
        /// Sent as GetError's second byte when not 0.
        /// </summary>
        public byte ExtendedError { get; set; }

        public bool HasRibbon { get; set; } = true;

        public int BufferSize { get; set; } = 5612;

        /// <summary>
        /// The setting commands' last byte, by their second byte (0x10 paper type, 0x11 density,
        /// 0x12 speed, 0x13 half-cut mode, 0x14 depth, 0x15 material).
        /// </summary>
        public Dictionary<byte, byte> Settings { get; } = new Dictionary<byte, byte>();

        /// <summary>
        /// Every command read, by name, in order; a printed row is "Row".
        /// </summary>
        public List<string> Commands { get; } = new List<string>();

        /// <summary>
        /// The printed rows, one bit a pixel, the leftmost pixel in the top bit.
        /// </summary>
        public List<byte[]> Rows { get; } = new List<byte[]>();

        /// <summary>
        /// The label parameters sent with each SetLabelParameters.
        /// </summary>
        public List<byte[]> LabelParameters { get; } = new List<byte[]>();

        public int FedRows { get; private set; }

        public bool Open()
        {
            return true;
        }

        public void Close()
        {
        }

        public string GetLastError()
        {
            return "";
        }

        public bool Write(byte[] data, int writeTimeOut = 10000)
        {
            lock (this.replies)
            {
                int i = 0;
                while (i < data.Length)
                {
                    i = this.Execute(data, i);
                }
                return true;
            }
        }

        public byte[] Read(int readTimeOut = 20000)
        {
            lock (this.replies)
            {
                return this.replies.Count > 0 ? this.replies.Dequeue() : null;
            }
        }

        /// <summary>
        /// The reply to this command only: what was left unread before is dropped.
        /// </summary>
        public byte[] WriteAndRead(byte[] command, int readTimeOut = 20000)
        {
            lock (this.replies)
            {
                this.ClearReadChannel();
                this.Write(command, readTimeOut);
                return this.Read(readTimeOut);
            }
        }

        public void ClearReadChannel()
        {
            lock (this.replies)
            {
                this.replies.Clear();
            }
        }

        public void StartRev()
        {
        }

        public void StopRev()
        {
        }

        /// <summary>
        /// The printed rows as a picture: a set bit is a black pixel.
        /// </summary>
        public Bitmap ToBitmap()
        {
            int width = Math.Max(1, this.Rows.Select(r => r.Length * 8).DefaultIfEmpty(0).Max());
            var bitmap = new Bitmap(width, Math.Max(1, this.Rows.Count));
            using (Graphics g = Graphics.FromImage(bitmap))
            {
                g.Clear(Color.White);
            }
            for (int y = 0; y < this.Rows.Count; y++)
            {
                for (int x = 0; x < this.Rows[y].Length * 8; x++)
                {
                    if ((this.Rows[y][x / 8] & (0x80 >> (x % 8))) != 0)
                    {
                        bitmap.SetPixel(x, y, Color.Black);
                    }
                }
            }
            return bitmap;
        }

        /// <summary>
        /// Reads the command at data[i] and returns the index after it.
        /// </summary>
        private int Execute(byte[] data, int i)
        {
            if (data[i] == 0x16)
            {
                this.Commands.Add("Row");
                this.Rows.Add(data.Skip(i + 2).Take(data[i + 1]).ToArray());
                return i + 2 + data[i + 1];
            }
            if (data[i] != 0x1f || i + 1 >= data.Length)
            {
                throw new InvalidOperationException("Unknown command byte 0x" + data[i].ToString("x2") + " at " + i);
            }
            byte op = data[i + 1];
            switch (op)
            {
                case 0x01:
                    this.Reply("GetBufferSize", (byte)(this.BufferSize % 256), (byte)(this.BufferSize / 256));
                    return i + 2;
                case 0x02:
                    this.Reply("GetState", this.State);
                    return i + 2;
                case 0x03:
                    this.Reply("GetError", this.ExtendedError == 0 ? new[] { this.ErrorBits } : new[] { this.ErrorBits, this.ExtendedError });
                    return i + 2;
                case 0x04:
                    this.Reply("GetRibbonInfo", 0, (byte)(this.HasRibbon ? 1 : 0), 0);
                    return i + 2;
                case 0x10:
                case 0x11:
                case 0x12:
                case 0x13:
                case 0x14:
                case 0x15:
                    this.Settings[op] = data[i + 2];
                    this.Reply("Set" + op.ToString("x2"), Ok);
                    return i + 3;
                case 0x20:
                    this.Commands.Add("SetLabelParameters");
                    this.LabelParameters.Add(data.Skip(i + 2).Take(8).ToArray());
                    // The rows that follow the 4 length bytes are PrintLine commands.
                    return i + 2 + 8 + 4;
                case 0x21:
                    this.Commands.Add("Forward");
                    this.FedRows += data[i + 2];
                    return i + 3;
                case 0x22:
                    this.Reply("HalfCut", Ok);
                    return i + 2;
                case 0x23:
                    this.Commands.Add("GoToNextGap");
                    return i + 2;
                case 0x24:
                    this.Reply("GoToFullCutPosition", Ok);
                    return i + 2;
                case 0x25:
                    this.Commands.Add("Initialize");
                    return i + 2;
                default:
                    throw new InvalidOperationException("Unknown command 0x1f 0x" + op.ToString("x2"));
            }
        }

        private void Reply(string command, params byte[] reply)
        {
            this.Commands.Add(command);
            this.replies.Enqueue(reply);
        }
    }
}
