using Xunit;
using static ReaderB.StaticClassReaderB;

// The stand-in is one reader per process, and it starts afresh when a first connection opens.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class ReaderTest : IDisposable
{
    /// <summary>
    /// a, b, c and d are scratch outputs that tests pass by ref and then assert on.
    /// </summary>
    protected byte adr = 0xFF, a, b, c, d;
    protected int handle, error;

    protected ReaderTest() => Ok(OpenNetPort(6000, "127.0.0.1", ref adr, ref handle));

    /// <summary>
    /// The result of closing is ignored, so a failed close never fails a test.
    /// </summary>
    public void Dispose() => CloseNetPort(handle);

    protected static void Ok(int returned) => Assert.Equal(0, returned);

    protected static void Fails(int returned) => Assert.NotEqual(0, returned);

    protected List<byte[]> Inventory(byte tidFlag = 0, byte adrTid = 0, byte lenTid = 0)
    {
        byte[] data = new byte[256];
        int total = 0, count = 0;
        Ok(Inventory_G2(ref adr, 4, 0, adrTid, lenTid, tidFlag, data, ref total, ref count, handle));
        var tags = new List<byte[]>();
        // Each entry is a length byte followed by its bytes, and the number of entries must equal
        // the count the reader reports.
        for (int i = 0; i < total; i += 1 + data[i]) tags.Add(data[(i + 1)..(i + 1 + data[i])]);
        Assert.Equal(count, tags.Count);
        return tags;
    }
}
