// Stand-in for the WFF GenericHID Communication Library (the USB HID library, not served by any registry),
// written from its caller usbDallasDevice: each written 64-byte report goes to the stand-in of the USB 1-Wire
// adapter (OneWireBus.cs), and the next read returns its answer. No USB device is opened.
using System;

namespace WFF_GenericHID_Communication_Library
{
    public class WFF_GenericHID_Communication_Library
    {
        OneWireBus bus = new OneWireBus();
        byte[] answer = new byte[64];

        public WFF_GenericHID_Communication_Library(int vid, int pid)
        {
        }

        public bool writeSingleReportToDevice(byte[] report)
        {
            answer = bus.Report(report);
            return true;
        }

        public bool readSingleReportFromDevice(ref byte[] report)
        {
            Array.Copy(answer, report, answer.Length);
            return true;
        }
    }
}
