/*
 * Tests 6B tag commands: an inventory that selects tags by comparing their memory with given
 * bytes, and byte writes that stop at locked bytes. Inventory_6B first supplies one tag's 8-byte
 * ID, which later calls use both to address the tag and as comparison data.
 */
using Xunit;
using static ReaderB.StaticClassReaderB;

public class Tag6BTests : ReaderTest
{
    byte[] id = new byte[8];
    int count;

    [Fact]
    public void InventoryComparesMemoryWithCondition()
    {
        byte[] ids = new byte[16];
        Ok(Inventory_6B(ref adr, id, handle));
        // Each tuple holds a condition, a mask and the expected tag count. Mask 0 with condition 0
        // finds both tags, and only condition 0 puts the first tag's ID first.
        foreach (var (condition, mask, found) in new[] { (0, 0x80, 1), (1, 0x80, 1), (2, 0x01, 1), (3, 0x80, 0), (0, 0, 2) })
        {
            Ok(inventory2_6B(ref adr, (byte)condition, 0, (byte)mask, id, ids, ref count, handle));
            Assert.Equal(found, count);
            Assert.Equal(condition == 0, ids[..8].SequenceEqual(id));
        }
    }

    [Fact]
    public void LockedBytesAreNotWritten()
    {
        byte[] data = new byte[4];
        byte state = 0;
        Ok(Inventory_6B(ref adr, id, handle));
        Ok(WriteCard_6B(ref adr, id, 10, [1, 2, 3, 4], 4, ref count, ref error, handle));
        Ok(ReadCard_6B(ref adr, id, 10, 4, data, ref error, handle));
        Assert.Equal([1, 2, 3, 4], data);
        // Byte 12 lies inside the range 10 to 13 that was written above.
        Ok(LockByte_6B(ref adr, id, 12, ref error, handle));
        Ok(CheckLock_6B(ref adr, id, 12, ref state, ref error, handle));
        Assert.Equal(1, state);
        Fails(WriteCard_6B(ref adr, id, 10, [5, 6, 7, 8], 4, ref count, ref error, handle));
        // The write stops at locked byte 12, so bytes 10 and 11 were written and count is 2.
        Assert.Equal(2, count);
        Fails(WriteCard_6B(ref adr, id, 7, [5], 1, ref count, ref error, handle));
        // A one-byte write at byte 7 also fails and reports 0 bytes written.
        Assert.Equal(0, count);
    }
}
