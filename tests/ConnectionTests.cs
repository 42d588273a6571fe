/*
 * Checks opening and closing network and serial connections, reading reader information and the
 * serial number, changing stored settings, and a Gen2 inventory. ReaderTest opens a connection
 * before each test. Every assertion compares return codes with zero, or compares the values that
 * calls write back through ref fields and buffers. Several calls pass a handle or address that
 * must be refused, so these tests also fix which inputs the reader rejects.
 */
using Xunit;
using static ReaderB.StaticClassReaderB;

public class ConnectionTests : ReaderTest
{
    byte[] version = new byte[2], trType = new byte[2], serial = new byte[4];

    /// <summary>
    /// address is a copy, so whatever the call writes back through it leaves adr unchanged. Field a
    /// is passed for both type and scan time, and SettingsAreReadBack expects it to hold the scan
    /// time afterwards.
    /// </summary>
    int Information(byte address) => GetReaderInformation(ref address, version, ref a, trType, ref b, ref c, ref d, ref a, handle);

    [Fact]
    public void NetworkConnectionOpensAndCloses()
    {
        int other = 0;
        Ok(OpenNetPort(6000, "127.0.0.1", ref a, ref other));
        Ok(CloseNetPort(other));
        // A handle can be closed only once, and commands sent through a closed handle fail.
        Fails(CloseNetPort(other));
        Fails(GetSerialNo(ref adr, serial, other));
        // An empty address, one with three parts, one with an octet above 255, and port 0 must all
        // be refused.
        foreach (var (port, ip) in new[] { (6000, ""), (6000, "127.0.0"), (6000, "127.0.0.256"), (0, "127.0.0.1") })
            Fails(OpenNetPort(port, ip, ref a, ref other));
    }

    [Fact]
    public void SerialConnectionsOpenOnGivenAndFoundPorts()
    {
        int port = 0, given = 0, found = 0;
        // With port 1 already opened by OpenComPort, the automatic search must report port 2.
        Ok(OpenComPort(1, ref adr, 5, ref given));
        Ok(AutoOpenComPort(ref port, ref adr, 5, ref found));
        Assert.Equal(2, port);
        // CloseSpecComPort closes only the found port, and CloseComPort then also invalidates the
        // given one.
        Ok(CloseSpecComPort(port));
        Fails(GetSerialNo(ref adr, serial, found));
        Ok(CloseComPort());
        Fails(GetSerialNo(ref adr, serial, given));
    }

    [Fact]
    public void ReaderInformationAndSerialNumberAreRead()
    {
        Ok(Information(adr));
        Assert.NotEqual(0, version[0]);
        Ok(GetSerialNo(ref adr, serial, handle));
        Assert.NotEqual(new byte[4], serial);
        // No reader answers at address 7, so a call sent there fails.
        Fails(Information(7));
    }

    [Fact]
    public void SettingsAreReadBack()
    {
        byte max = 40, min = 10, scan = 20, baud = 3, newAdr = 5;
        Ok(SetPowerDbm(ref adr, 17, handle));
        // Power 31 is refused while 17 is accepted, and frequencies passed in swapped order are
        // refused.
        Fails(SetPowerDbm(ref adr, 31, handle));
        Ok(Writedfre(ref adr, ref max, ref min, handle));
        Fails(Writedfre(ref adr, ref min, ref max, handle));
        Ok(WriteScanTime(ref adr, ref scan, handle));
        Ok(Writebaud(ref adr, ref baud, handle));
        // After the address changes to 5, the old address gets no answer, but 0xFF still does.
        Ok(WriteComAdr(ref adr, ref newAdr, handle));
        Fails(Information(adr));
        Ok(Information(newAdr));
        // The tuple order follows Information's outputs: b is the maximum frequency, c the
        // minimum, d the power and a the scan time.
        Assert.Equal((40, 10, 17, 20), (b, c, d, a));
        Ok(Information(0xFF));
    }

    [Fact]
    public void InventoryFindsBothGen2Tags()
    {
        var tags = Inventory();
        Assert.Equal(2, tags.Count);
        Assert.NotEqual(tags[0], tags[1]);
        // The value 16 in place of 4 must make the inventory fail, and error only absorbs the
        // total and count outputs.
        Fails(Inventory_G2(ref adr, 16, 0, 0, 0, 0, new byte[256], ref error, ref error, handle));
    }
}
