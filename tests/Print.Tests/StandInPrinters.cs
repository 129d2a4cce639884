/*
 * Subclasses the four printer drivers so each one gets a LabelPrinter from CreateUsbDevice instead
 * of opening a USB device. Each constructor passes a fixed identifier to its base driver. Device
 * exposes the same LabelPrinter the driver was handed, so a test can drive the printer class and
 * then inspect that object.
 */
using LabelPrinterStub;
using Print.Printers;
using Print.Printers.Categorys;
using USB;

namespace Print.Tests
{
    // The drivers under test, each handed the stand-in printer through CreateUsbDevice.
    public class StandInP800 : P800
    {
        public StandInP800() : base("usb-p800") { }
        /// <summary>
        /// Property initializers run before the base constructor, so Device is already set even if
        /// the base constructor calls CreateUsbDevice.
        /// </summary>
        public LabelPrinter Device { get; } = new LabelPrinter();
        protected override IUsbDevice CreateUsbDevice() => Device;
    }

    public class StandInNewNewP800 : NewNewP800
    {
        public StandInNewNewP800() : base("usb-newnewp800") { }
        public LabelPrinter Device { get; } = new LabelPrinter();
        protected override IUsbDevice CreateUsbDevice() => Device;
    }

    public class StandInP900 : P900
    {
        public StandInP900() : base("usb-p900") { }
        public LabelPrinter Device { get; } = new LabelPrinter();
        protected override IUsbDevice CreateUsbDevice() => Device;
    }

    public class StandInPTCustomPrinter : PTCustomPrinter
    {
        public StandInPTCustomPrinter() : base("usb-custom") { }
        public LabelPrinter Device { get; } = new LabelPrinter();
        protected override IUsbDevice CreateUsbDevice() => Device;
    }
}
