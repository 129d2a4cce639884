/*
 * Base for printers reached over USB. The device is looked up by VPath through PrinterManager the
 * first time UsbDevice is read, and that instance is reused after that. Send writes a whole buffer
 * with a 20000 timeout and reports any failed write as Offlined.
 */
namespace Print.Printers.Categorys
{
    using Print;
    using USB;

    public abstract class USBPrinter : Printer
    {
        private IUsbDevice _usbDevice;

        public USBPrinter(string vPath)
            : base(vPath)
        {
        }

        public IUsbDevice UsbDevice
        {
            get
            {
                // Created on first access; later accesses return the same instance.
                if (_usbDevice == null)
                    _usbDevice = CreateUsbDevice();
                return _usbDevice;
            }
        }

        protected virtual IUsbDevice CreateUsbDevice()
        {
            return PrinterManager.GetUsbDevice(VPath);
        }

        public override bool IsOnline
        {
            get
            {
                return base.IsOnline;
            }
            set
            {
                base.IsOnline = value;
            }
        }

        /// <summary>
        /// Returns an empty string, as GetName and GetVersion below do.
        /// </summary>
        public string GetSerinalNumber()
        {
            return string.Empty;
        }

        public string GetName()
        {
            return string.Empty;
        }

        public string GetVersion()
        {
            return string.Empty;
        }

        /// <summary>
        /// 发送字节
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        protected override PrinterError Send(byte[] data)
        {
            var result = UsbDevice.Write(data, 20000);
            if (result)
                return PrinterError.NoError;
            else
                return PrinterError.Offlined;
        }
    }
}
