using Xunit;
using static ReaderB.StaticClassReaderB;

public class ConnectionTests : ReaderTest
{
    [Fact]
    public void NetworkConnectionOpensAndCloses()
    {
        byte address = 0xFF;
        int other = 0;
        Assert.Equal(0, OpenNetPort(6000, "127.0.0.1", ref address, ref other));
        Assert.Equal(0, address);
        Assert.NotEqual(handle, other);
        Assert.Equal(0, CloseNetPort(other));
        Assert.NotEqual(0, CloseNetPort(other));
        Assert.NotEqual(0, GetSerialNo(ref address, new byte[4], other));
        foreach (var (port, ip) in new[] { (6000, ""), (6000, "127.0.0"), (6000, "127.0.0.256"), (0, "127.0.0.1") })
            Assert.NotEqual(0, OpenNetPort(port, ip, ref address, ref other));
    }

    [Fact]
    public void SerialConnectionsOpenOnGivenAndFoundPorts()
    {
        int port = 0, given = 0, found = 0;
        Assert.Equal(0, OpenComPort(1, ref adr, 5, ref given));
        Assert.Equal(0, AutoOpenComPort(ref port, ref adr, 5, ref found));
        Assert.Equal(2, port);
        Assert.Equal(0, CloseSpecComPort(port));
        Assert.NotEqual(0, GetSerialNo(ref adr, new byte[4], found));
        Assert.Equal(0, GetSerialNo(ref adr, new byte[4], given));
        Assert.Equal(0, CloseComPort());
        Assert.NotEqual(0, CloseComPort());
        Assert.NotEqual(0, GetSerialNo(ref adr, new byte[4], given));
    }

    [Fact]
    public void ReaderInformationAndSerialNumberAreRead()
    {
        byte[] version = new byte[2], trType = new byte[2], serial = new byte[4];
        byte type = 0, maxFre = 0, minFre = 0, power = 0, scanTime = 0, wrong = 7;
        Assert.Equal(0, GetReaderInformation(ref adr, version, ref type, trType, ref maxFre, ref minFre, ref power, ref scanTime, handle));
        Assert.NotEqual(0, version[0]);
        Assert.True(minFre <= maxFre && scanTime > 0);
        Assert.Equal(0, GetSerialNo(ref adr, serial, handle));
        Assert.NotEqual(new byte[4], serial);
        Assert.NotEqual(0, GetSerialNo(ref wrong, serial, handle));
    }

    [Fact]
    public void SettingsAreReadBack()
    {
        byte max = 40, min = 10, scan = 20, baud = 3, newAdr = 5, broadcast = 0xFF;
        Assert.Equal(0, SetPowerDbm(ref adr, 17, handle));
        Assert.NotEqual(0, SetPowerDbm(ref adr, 31, handle));
        Assert.Equal(0, Writedfre(ref adr, ref max, ref min, handle));
        Assert.NotEqual(0, Writedfre(ref adr, ref min, ref max, handle));
        Assert.Equal(0, WriteScanTime(ref adr, ref scan, handle));
        Assert.Equal(0, Writebaud(ref adr, ref baud, handle));
        Assert.Equal(0, WriteComAdr(ref adr, ref newAdr, handle));
        Assert.NotEqual(0, SetPowerDbm(ref adr, 17, handle));

        byte[] version = new byte[2], trType = new byte[2];
        byte type = 0, maxFre = 0, minFre = 0, power = 0, scanTime = 0;
        Assert.Equal(0, GetReaderInformation(ref newAdr, version, ref type, trType, ref maxFre, ref minFre, ref power, ref scanTime, handle));
        Assert.Equal((40, 10, 17, 20), (maxFre, minFre, power, scanTime));
        Assert.Equal(0, SetPowerDbm(ref broadcast, 17, handle));
    }

    [Fact]
    public void InventoryFindsBothGen2Tags()
    {
        var tags = Inventory();
        Assert.Equal(2, tags.Count);
        Assert.All(tags, epc => Assert.Equal(12, epc.Length));
        Assert.NotEqual(tags[0], tags[1]);
        Assert.NotEqual(0, Inventory_G2(ref adr, 16, 0, 0, 0, 0, new byte[256], ref error, ref error, handle));
    }
}
