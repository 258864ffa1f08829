using System;
using System.IO.Ports;
using System.Windows.Forms;
using System.Runtime.CompilerServices;

namespace BriteTix
{
    /// <summary>
    /// Owns one SerialPort and talks a byte protocol with the unit's MCU. MCUInit opens the port
    /// and leaves it open after a successful init, for Reset; Close closes it. A failed init
    /// closes it again.
    /// </summary>
    public class ELMCU
    {
        private SerialPort sp;
        private byte[] RData;

        public string FWVersion;//ELMCU Firmware version
        public string ISPFWVersion;//ISP Firmware version
        public string ChipName;//Chip name
        public bool isISPMode;//Is ISP?
        private enum ISPCmdType : byte
        {
            Reset = 6,              // Reset MCU
        };
        public bool isConnect;
        /// <summary>
        /// Fixed 4-byte ISP packet: lead byte 0x10, command, data length, checksum. Only commands
        /// with no payload fit.
        /// </summary>
        private byte[] ISPCmd = new byte[4];
        public int ISPAddress;			//ISP Start Address
        public int FWVAddress;			//Firmware Version Address
        public int MaxSize;				    //Flash Max Address
        public int EraseSize;			//Flash Erase Unit
        public int ProgramSize;			//Flash Program Unit

        //ELMCU.cs is a independent class, not BriteTix form class,
        //ELMCU.cs does not know what MessageBox is.
        //so we use message handler to let ELMCU.cs send message.
        public delegate void MessageHander(string msg);
        private MessageHander errorHandler;
        public event MessageHander ErrorMessage
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { errorHandler += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { errorHandler -= value; }
        }

        //ELMCU constructor
        public ELMCU()
        {
            FWVersion = "Null";
            ISPFWVersion = string.Empty;
            ChipName = string.Empty;
            isISPMode = false;
            isConnect = false;
            ISPAddress = 0xFA00;
            FWVAddress = 0x0203;
            MaxSize = 0x10000;
            EraseSize = 0x0200;
            ProgramSize = 0x0080;

            // Lead byte is set once here; SetISPCmd fills bytes 1 to 3 and folds this byte into
            // the checksum.
            ISPCmd[0] = 0x10;
            InitialComport();
        }
        //Initial Compot parameter
        private void InitialComport()
        {
            // Closes any earlier port before replacing it, so a re-init does not leave the old
            // handle open.
            if (sp != null)
            {
                if (sp.IsOpen)
                {
                    sp.Close();
                }
            }
            sp = new SerialPort();
            sp.PortName = "COM2";
            sp.BaudRate = 19200;
            sp.DataBits = 8;
            sp.StopBits = StopBits.One;
            sp.Parity = Parity.None;
            sp.RtsEnable = false;
            sp.DtrEnable = false;
            // Every single-byte Read waits up to 5 s, so one silent reply in MCUInit costs 5 s per
            // byte before the 0xAA fill kicks in.
            sp.ReadTimeout = 5000;
            sp.WriteTimeout = 5000;
        }
        //Open function
        public bool Open()
        {
            bool RtValue=false;
            if (sp!=null)
                RtValue=MCUInit();
            return RtValue;
        }
        //Close function
        public bool Close()
        {
            try
            {
                if (sp != null)
                {
                    if (sp.IsOpen)
                    {
                        sp.Close();
                        isConnect = false;
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                //Call message handler to send message to organ function
                if (errorHandler != null)
                    errorHandler(ex.Message);
                return false;
            }
        }
        //Initial MCU, get FW version
        public bool MCUInit()
        {
            //When fist sync bytes found, wait bootup stream post.
            //When firmware stream found, send request and check reply bytes.
            try
            {
                sp.Open();
                isConnect = sp.IsOpen;

                // Loops until a recognised boot stream arrives. A timeout returns 0xAA bytes, which
                // match neither header: a silent unit ends the init as a failure.
                while (true)
                {
                    RData = ReadComData(2);//Singal received first
                    if ((RData[0] == 0xAA) && (RData[1] == 0xAA))
                        throw new TimeoutException();

                    //Receive firmware boot-up stream
                    if ((RData[0] == 0x10) && (RData[1] == 0xa2))//Match 0x10,0xa2
                    {
                        RData = ReadComData(5);//Use signal received second
                        // Firmware stream is accepted only when the 5 bytes after 0x10,0xA2 start
                        // with 0x01,0x10. Otherwise it waits for the next header.
                        if (RData[0] != 0x1) continue;
                        if (RData[1] != 0x10) continue;
                        break;
                    }
                    //Receive ISP boot-up stream
                    else if (RData[0] == 0x10 && RData[1] == 0xAC)
                    {
                        // ISP boot stream carries 9 bytes after its header. It counts as a boot
                        // only when the first is 0x05.
                        RData = ReadComData(9);
                        if (RData[0] == 0x5)
                            break;
                    }
                }

                //Get firmware version
                byte[] instr = { 0x10, 0x84, 12, 1, 1, 1, 1, 1, 1, 1, 1, 0, 1, 2, 0, 0x65, 0x10, 3 };
                sp.Write(instr, 0, instr.Length);

                // Skips bytes until the 0x10,0xAA reply header. A timeout (0xAA) before the header
                // ends the init as a failure, as above.
                while (true)
                {
                    RData = ReadComData(1);
                    if (RData[0] == 0xAA)
                        throw new TimeoutException();
                    if (RData[0] == 0x10)
                    {
                        RData = ReadComData(1);
                        if (RData[0] == 0xAA)		//Match 0x10,0xAA
                            break;
                    }
                }
                RData = ReadComData(7);

                // Reply byte 0 must be 0x03. Bytes 1 to 3 each become two decimal digits, e.g.
                // 1,5,12 gives "010512".
                if (RData[0] == 0x3)
                {
                    //When get data, assemble into string type
                    FWVersion = RData[1].ToString("D2") + RData[2].ToString("D2") + RData[3].ToString("D2");
                    return true;
                }
                else
                {
                    FWVersion = "Null";
                    sp.Close();
                    return false;
                }
            }
            catch (Exception ex)
            {
                sp.Close();
                //Call message handler to send message to organ function
                if (errorHandler != null)
                    errorHandler(ex.Message);
                return false;
            }
        }

        //Reset MCU
        public bool Reset()
        {
            // Sends on the port that a successful MCUInit left open.
            SetISPCmd(ISPCmdType.Reset, 0);
            sp.Write(ISPCmd, 0, ISPCmd.Length);
            RData = ReadComData(4);
            // Only the first two of the four reply bytes are checked. A timeout fills 0xAA, so it
            // reports false.
            if (RData[0] == 0x10 && RData[1] == 0x86)
                return true;
            else
                return false;
        }

        //Read n bytes COM data function.
        //while timeout, fill data all AA.
        private byte[] ReadComData(int len)
        {
            // Reads one byte per call so each byte gets its own ReadTimeout. On any failure the
            // whole buffer, including bytes already read, becomes 0xAA.
            byte[] ReceiveData = new byte[len];
            //SerialPort.ReadExisting() always caused Cross-thread Exception, when other thread re-initial sp.
            //Switch using SerialPort.Read(), BaseStream.ReadByte() and SerialPort.ReadByte().

            for (int i = 0; i < len; i++)
            {
                //SerialPort.Read can be used by a timeout value, when timeout it can thrown a timeout exception.
                try
                {
                    sp.Read(ReceiveData, i, 1);
                }
                catch
                {
                    for (int j = 0; j < len; j++)
                        ReceiveData[j] = 0xAA;
                    break;
                }
            }
            return ReceiveData;
        }
        //ISP command send type
        //The checksum will be sign compement of the byte sum of the whole packet.
        private void SetISPCmd(ISPCmdType Cmd, byte DataLen)
        {
            ISPCmd[1] = Convert.ToByte(Cmd);
            ISPCmd[2] = DataLen;
            // Two's complement of the byte sum, so all four bytes add to 0 mod 256. E.g.
            // 0x10+0x06+0x00=0x16 gives checksum 0xEA.
            ISPCmd[3] = (byte)(-(ISPCmd[0] + ISPCmd[1] + ISPCmd[2]));
        }
   }

}
