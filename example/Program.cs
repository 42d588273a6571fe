// Opens the reader at the given IP address and port, prints its information and serial number,
// runs one Gen2 inventory, prints each EPC and closes the port.
using ReaderB;

if (args.Length != 2)
{
    Console.Error.WriteLine("usage: Example <IP address> <port>");
    return 2;
}
// adr starts at 0xFF and is passed by ref, so OpenNetPort may replace it. Every later call sends
// and updates whatever value it then holds, and handle names the open connection for them.
byte adr = 0xFF;
int handle = 0;
int r = StaticClassReaderB.OpenNetPort(int.Parse(args[1]), args[0], ref adr, ref handle);
// Each library call returns 0 on success. Any other code is printed and ends the program with exit
// code 1, while a usage error exits with 2.
if (r != 0) return Failed("OpenNetPort", r);

byte[] version = new byte[2], trType = new byte[2], serial = new byte[4], epcs = new byte[4096];
byte type = 0, maxFre = 0, minFre = 0, power = 0, scanTime = 0;
int total = 0, count = 0;
r = StaticClassReaderB.GetReaderInformation(ref adr, version, ref type, trType, ref maxFre, ref minFre, ref power, ref scanTime, handle);
if (r != 0) return Failed("GetReaderInformation", r);
Console.WriteLine($"version {version[0]}.{version[1]}, type {type}, frequency {minFre} to {maxFre}, power {power} dBm, scan time {scanTime}");
r = StaticClassReaderB.GetSerialNo(ref adr, serial, handle);
if (r != 0) return Failed("GetSerialNo", r);
Console.WriteLine($"serial number {Convert.ToHexString(serial)}");
r = StaticClassReaderB.Inventory_G2(ref adr, 4, 0, 0, 0, 0, epcs, ref total, ref count, handle);
if (r != 0) return Failed("Inventory_G2", r);
// Inventory_G2 stores each EPC as a length byte followed by that many bytes, and total counts the
// bytes used. With EPCs of 12 and 8 bytes, i goes 0, then 13, and stops at total 22.
for (int i = 0; i < total; i += 1 + epcs[i])
    Console.WriteLine($"EPC {Convert.ToHexString(epcs, i + 1, epcs[i])}");
r = StaticClassReaderB.CloseNetPort(handle);
return r == 0 ? 0 : Failed("CloseNetPort", r);

static int Failed(string call, int code)
{
    Console.Error.WriteLine($"{call} failed: return code {code}");
    return 1;
}
