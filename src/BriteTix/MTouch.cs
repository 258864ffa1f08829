/*
 * Reads touch-panel reports either from a serial port or from a device opened through WinCE32API,
 * whichever constructor was used, and decodes each report into a screen point, a touch-down flag
 * and optional extra values. Each GetTouch call reads one header byte, uses its bits to choose a
 * coordinate mask and a data length of four or five bytes, reads that many bytes and scales the
 * raw position to an 800 by 480 point. Close releases whichever source is open, and for the device
 * handle it first sends the reconnect control code.
 */
using System;
using System.IO.Ports;


namespace BriteTix
{
    public class MTouch
    {
        /// <summary>
        /// Set only by the device-name constructor; with the serial constructor it stays
        /// IntPtr.Zero, so GetTouch and Close test for both zero and INVALID_HANDLE_VALUE before
        /// using it.
        /// </summary>
        private IntPtr MTFile;
		private SerialPort sp;
        /// <summary>
        /// The two control codes differ only in function number (0x100 and 0x101); the device-name
        /// constructor sends the first and Close sends the second.
        /// </summary>
        private uint IOCTL_PANEL_DISCONNECT = WinCE32API.CTLCODE(WinCE32API.FILE_PANEL_TYPE, 0x100, WinCE32API.METHOD_BUFFERED, WinCE32API.FILE_ANY_ACCESS);
        private uint IOCTL_PANEL_RECONNECT = WinCE32API.CTLCODE(WinCE32API.FILE_PANEL_TYPE, 0x101, WinCE32API.METHOD_BUFFERED, WinCE32API.FILE_ANY_ACCESS);
        /// <summary>
        /// Full-scale raw coordinate, used as the divisor when GetTouch scales positions to 800 by
        /// 480.
        /// </summary>
        private int XResolution = 2047;
        private int YResolution = 2047;
        private uint Return;
        private byte[] RData;
        private int TPX, TPY;
        private byte[] Header = new byte[1];
        public bool isConnect;
        public bool TouchDown;
        public System.Drawing.Point TP;
        public int PressureValue;
        public int PlayerID;

        public MTouch()
        {
            TouchDown = false;
            PressureValue = 128;
            PlayerID = 128;
            // Fixed settings: COM1 at 57600 baud, 8 data bits, no parity, one stop bit; the 5000
            // ms read timeout bounds how long ReadComData waits for each byte.
            sp = new SerialPort();
			sp.PortName = "COM1";
			sp.BaudRate = 57600;
			sp.DataBits = 8;
			sp.StopBits = StopBits.One;
			sp.Parity = Parity.None;
			sp.RtsEnable = false;
			sp.DtrEnable = false;
			sp.ReadTimeout = 5000;
			sp.WriteTimeout = 5000;
			sp.Open();
            if (sp.IsOpen)
            {
                isConnect = true;
            }
            else
            {
                isConnect = false;
            }
        }


        public MTouch(String szDeviceName)
        {
            TouchDown = false;
            PressureValue = 128;
            PlayerID = 128;

            MTFile = WinCE32API.CreateFile(
                   szDeviceName,
                   WinCE32API.GENERIC_READ | WinCE32API.GENERIC_WRITE,
                   0,
                   (IntPtr)0,
                   WinCE32API.OPEN_EXISTING,
                   0,
                   (IntPtr)0
            );
            // If CreateFile fails, isConnect keeps its default false and sp stays null, so
            // GetTouch reads nothing and returns false because its fresh header byte is zero.
            if (MTFile != WinCE32API.INVALID_HANDLE_VALUE)
            {
                if (WinCE32API.DeviceIoControl(MTFile, IOCTL_PANEL_DISCONNECT, (IntPtr)0, 0, (IntPtr)0, 0, ref Return, (IntPtr)0))
                {
                    isConnect = true;
                }
                else
                {
                    isConnect = false;
                }
            }
        }


        /// <summary>
        /// Reads one byte at a time so a timeout can be caught per byte; on any exception the whole
        /// buffer is overwritten with 0x55 and reading stops.
        /// </summary>
        private byte[] ReadComData(int len)
        {
			byte[] LData;
			LData = new byte[len];
			for (int i = 0; i < len; i++)
			{
				try
				{
					sp.Read(LData, i, 1);
				}
				catch
				{
					// A 0x55 header has bit 0x80 clear (0x55 & 0x80 = 0), so a timed-out header
					// read makes GetTouch return false.
					for (int j = 0; j < len; j++)
						LData[j] = 0x55;
					break;
				}
			}
			return LData;
        }

		public void Close()
		{
			if (sp != null && sp.IsOpen)
				sp.Close();
			if (MTFile != WinCE32API.INVALID_HANDLE_VALUE & MTFile != (IntPtr)0)
			{
				WinCE32API.DeviceIoControl(MTFile, IOCTL_PANEL_RECONNECT, (IntPtr)0, 0, (IntPtr)0, 0, ref Return, (IntPtr)0);
				WinCE32API.CloseHandle(MTFile);
				// Reset to zero so later Close or GetTouch calls skip the handle.
				MTFile = (IntPtr)0;
			}
            isConnect = false;
		}

        public bool GetTouch()
        {
            int DSize = 4;
            byte Tool = 0x7E;
            bool hasP = false, hasID = false, hasT1 = false, hasT2 = false;
            // A new zero byte each call means that, with no open source, bit 0x80 is clear and the
            // method returns false.
            Header = new byte[1];
            if (sp != null && sp.IsOpen)
            {
                Header = ReadComData(1);
            }
            if (MTFile != WinCE32API.INVALID_HANDLE_VALUE & MTFile != (IntPtr)0) { if (!WinCE32API.ReadFile(MTFile, ref Header, 1, ref Return, (IntPtr)0)) { return false; } }
            
            
            // Bit 0x80 marks a valid header; 0x40 sets hasP and 0x20 sets hasID, 0x04 and 0x02
            // pick the mask, 0x01 is the touch-down flag.
            if ((Header[0] & 0x80) == 0x80)
            {
                if ((Header[0] & 0x40) == 0x40) hasP = true;
                if ((Header[0] & 0x20) == 0x20) hasID = true;
                if ((Header[0] & 0x04) == 0x04) hasT1 = true;
                if ((Header[0] & 0x02) == 0x02) hasT2 = true;
                // The mask selects how many high bits of the first and third data bytes count:
                // 0x0E keeps three, 0x1E four, 0x3E five, 0x7E six.
                if (hasT2)
                {
                    if (hasT1)
                        Tool = 0x7E;
                    else
                        Tool = 0x1E;
                }
                else
                {
                    if (hasT1)
                        Tool = 0x3E;
                    else
                        Tool = 0x0E;
                }
                if ((Header[0] & 0x01) == 0x01)
                    TouchDown = true;
                else
                    TouchDown = false;
                // Either optional flag adds a fifth byte; with both set there is still only one
                // extra byte.
                if ((hasP) | (hasID)) DSize = 5;
                else DSize = 4;
                RData = new byte[DSize];
                
				if (sp != null && sp.IsOpen)
				{
					RData = ReadComData(DSize);
				}

                if (MTFile != WinCE32API.INVALID_HANDLE_VALUE & MTFile != (IntPtr)0)
                {
                    if (!WinCE32API.ReadFile(MTFile, ref RData, DSize, ref Return, (IntPtr)0))
                    {
                        return false;
                    }
                }
                // Example with Tool 0x0E, RData[0] = 0x05, RData[1] = 0x10: (0x04 >> 1) * 256 =
                // 512, plus 128, plus 16 gives 656, and TP.X = 656 * 800 / 2047 = 256.
                TPX = ((RData[0] & Tool) >> 1) * 256 + (RData[0] & 1) * 128 + RData[1];
                TPY = ((RData[2] & Tool) >> 1) * 256 + (RData[2] & 1) * 128 + RData[3];
                TP.X = TPX * 800 / XResolution;
                // Y is inverted: a raw 0 maps to 480 and a raw 2047 maps to 0.
                TP.Y = (YResolution - TPY) * 480 / YResolution;

                // hasP and hasID both read RData[4], so with both set the two fields get the same
                // byte; an absent value falls back to 128.
                if (hasP)
                    PressureValue = RData[4];
                else
                    PressureValue = 128;
                
                if (hasID)
                    PlayerID = RData[4];
                else
                    PlayerID = 128;
                return true;
            }
            else
                return false;
        }
    }
}
