/*
 * Runs Gen2 tag commands on tags found by inventory: memory read, write, block write and erase,
 * EPC rewrite, protection and kill passwords, read protection, the QT parameter and the EAS alarm.
 * Read and Write wrap ReadCard_G2 and WriteCard_G2 with the all-zero None bytes as password, and
 * they pass the EPC's own length. Access reads bank 0 and keeps bytes 4 to 7, which later calls
 * pass as the password. Because each test opens a new connection, every test starts from the
 * reader's initial tag state.
 */
using Xunit;
using static ReaderB.StaticClassReaderB;

public class Gen2TagTests : ReaderTest
{
    static readonly byte[] None = new byte[4];

    /// <summary>
    /// The word count is data.Length / 2, so an 8-byte buffer reads 4 words. Write instead passes
    /// the byte count.
    /// </summary>
    int Read(byte[] epc, byte mem, byte ptr, byte[] data) =>
        ReadCard_G2(ref adr, epc, mem, ptr, (byte)(data.Length / 2), None, 0, 0, 0, data, (byte)epc.Length, ref error, handle);

    int Write(byte[] epc, byte mem, byte ptr, byte[] data, byte[] pwd) =>
        WriteCard_G2(ref adr, epc, mem, ptr, (byte)data.Length, data, pwd, 0, 0, 0, 0, (byte)epc.Length, ref error, handle);

    byte[] Access(byte[] epc)
    {
        byte[] reserved = new byte[8];
        Ok(Read(epc, 0, 0, reserved));
        // Bytes 0 to 3 of the same read are what LocksAndKillNeedTheirPasswords uses as the kill
        // password.
        return reserved[4..];
    }

    [Fact]
    public void TagMemoryIsReadWrittenAndErased()
    {
        byte[] epc = Inventory()[0], data = new byte[6], tid = new byte[4];
        Ok(Write(epc, 3, 2, [1, 2, 3, 4], None));
        Ok(WriteBlock_G2(ref adr, epc, 3, 4, 2, [5, 6], None, 0, 0, 0, 0, 12, ref error, handle));
        Ok(EraseCard_G2(ref adr, epc, 3, 2, 1, None, 0, 0, 0, 12, ref error, handle));
        Ok(ReadData_G2(ref adr, epc, 6, 3, 2, 3, None, 0, null, 0, null, data, ref error, handle));
        // Trace in 2-byte words of bank 3: words 2 and 3 become [1,2] and [3,4], and word 4
        // becomes [5,6]. Erasing one word at word 2 zeroes it, so reading 3 words from word 2
        // gives [0,0,3,4,5,6].
        Assert.Equal([0, 0, 3, 4, 5, 6], data);
        Ok(WriteData_G2(ref adr, epc, 1, 6, 3, 2, [7, 8], None, 0, null, 0, null, ref error, handle));
        Ok(Read(epc, 3, 2, tid));
        // WriteData_G2 replaced only word 2 with [7,8].
        Assert.Equal([7, 8, 3, 4], tid);
        // A read in bank 2 starting at word 5 must fail, while one starting at word 1 succeeds.
        Fails(Read(epc, 2, 5, tid));
        Ok(Read(epc, 2, 1, tid));
        // With these arguments the inventory returns 2 words of bank 2 from word 1 instead of
        // EPCs, so they must equal the bytes just read.
        Assert.Equal(tid, Inventory(1, 1, 2)[0]);
        // WriteEPC_G2 takes no EPC to select a tag. The new 4-byte EPC must then show up in the
        // inventory.
        Ok(WriteEPC_G2(ref adr, None, [1, 2, 3, 4], 4, ref error, handle));
        Assert.Contains([1, 2, 3, 4], Inventory());
    }

    [Fact]
    public void LocksAndKillNeedTheirPasswords()
    {
        byte[] epc = Inventory()[0], kill = new byte[4], access = Access(epc);
        Ok(Read(epc, 0, 0, kill));
        int Protect(byte select, byte how, byte[] pwd) => SetCardProtect_G2(ref adr, epc, select, how, pwd, 0, 0, 0, 12, ref error, handle);
        // Each protection change must fail with None and succeed only with the tag's Access bytes.
        Fails(Protect(4, 2, None));
        Ok(Protect(4, 2, access));
        // Once Protect(4, 2) is set, writing bank 3 needs the Access password.
        Fails(Write(epc, 3, 0, [1, 1], None));
        Ok(Write(epc, 3, 0, [1, 1], access));
        Ok(Protect(3, 3, access));
        // After Protect(3, 3), bank 2 can't be written even with the password, and Protect(3, 0)
        // can't undo it.
        Fails(Write(epc, 2, 0, [1, 1], access));
        Fails(Protect(3, 0, access));
        Ok(LockUserBlock_G2(ref adr, epc, access, 0, 0, 0, 5, 12, ref error, handle));
        // LockUserBlock_G2 with 5 blocks writes to word 5 of bank 3, even with the password.
        Fails(Write(epc, 3, 5, [1, 1], access));
        // error is reset so the next assertion shows that DestroyCard_G2 itself set a nonzero
        // code.
        error = 0;
        Fails(DestroyCard_G2(ref adr, epc, access, 0, 0, 0, 12, ref error, handle));
        Assert.NotEqual(0, error);
        Ok(DestroyCard_G2(ref adr, epc, kill, 0, 0, 0, 12, ref error, handle));
        // Only the bytes from bank 0 kill the tag, and a killed tag drops out of the inventory.
        Assert.DoesNotContain(epc, Inventory());
    }

    [Fact]
    public void ReadProtectedTagHidesUntilRemoved()
    {
        var epcs = Inventory();
        byte[] access = Access(epcs[0]);
        Ok(SetReadProtect_G2(ref adr, epcs[0], access, 0, 0, 0, 12, ref error, handle));
        // A read-protected tag is missing from the inventory and can't be read, and
        // CheckReadProtected_G2 then reports 1.
        Assert.Equal([epcs[1]], Inventory());
        Fails(Read(epcs[0], 1, 2, new byte[2]));
        Ok(CheckReadProtected_G2(ref adr, ref a, ref error, handle));
        Assert.Equal(1, a);
        // RemoveReadProtect_G2 takes no EPC, only a password, and succeeds only with the hidden
        // tag's Access bytes.
        Fails(RemoveReadProtect_G2(ref adr, None, ref error, handle));
        Ok(RemoveReadProtect_G2(ref adr, access, ref error, handle));
        Ok(SetMultiReadProtect_G2(ref adr, Access(epcs[1]), ref error, handle));
        // After the first tag is restored and the second is protected, only the first remains
        // visible.
        Assert.Equal([epcs[0]], Inventory());
    }

    [Fact]
    public void QTControlIsStored()
    {
        byte[] epc = Inventory()[0], access = Access(epc);
        // Setting the QT value needs the password, and reading it back returns the 3 that was
        // stored.
        Fails(SetMonza4QTWorkParamter_G2(ref adr, epc, 6, 3, None, 0, null, 0, null, ref error, handle));
        Ok(SetMonza4QTWorkParamter_G2(ref adr, epc, 6, 3, access, 0, null, 0, null, ref error, handle));
        Ok(GetMonza4QTWorkParamter_G2(ref adr, epc, 6, access, 0, null, 0, null, ref a, ref error, handle));
        Assert.Equal(3, a);
    }

    [Fact]
    public void EASAlarmFollowsTheTag()
    {
        byte[] epc = Inventory()[0], access = Access(epc);
        // The alarm check fails until a tag has EAS set with 1, and fails again once it is cleared
        // with 0.
        Fails(CheckEASAlarm_G2(ref adr, ref error, handle));
        Ok(SetEASAlarm_G2(ref adr, epc, access, 0, 0, 0, 1, 12, ref error, handle));
        Ok(CheckEASAlarm_G2(ref adr, ref error, handle));
        Ok(SetEASAlarm_G2(ref adr, epc, access, 0, 0, 0, 0, 12, ref error, handle));
        Fails(CheckEASAlarm_G2(ref adr, ref error, handle));
    }
}
