// Stand-in for the card's device-id tool (tools\deviceid.exe), which belongs to the unit's
// maker and can't be had here: it writes this machine's identity, its host name, as the
// first line of deviceid.txt in its working folder, where Flash reads the device id.
using System;
using System.IO;

class DeviceId
{
    static void Main()
    {
        File.WriteAllText("deviceid.txt", Environment.MachineName + "\r\n");
    }
}
