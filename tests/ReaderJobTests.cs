/*
 * Writes reader settings and reads them back through the matching getters: antenna and Q, the
 * SetQS pair, user password, MAC address, a configuration block, calibration values, work mode and
 * relay time. Getters write into the shared byte fields a to d or into the 32-byte read buffer.
 * Tests slice that buffer to the written length before comparing.
 */
using Xunit;
using static ReaderB.StaticClassReaderB;

public class ReaderJobTests : ReaderTest
{
    byte[] read = new byte[32];
    /// <summary>
    /// code starts at -1, so any assertion that depends on it fails unless a call has written it.
    /// </summary>
    int code = -1;

    [Fact]
    public void AntennaQAndSessionAreReadBack()
    {
        Ok(SetAntenna(ref adr, 3, 2, 1, handle));
        Ok(SetQvalue(ref adr, 15, handle));
        // Q values up to 15 are accepted and 16 is refused.
        Fails(SetQvalue(ref adr, 16, handle));
        Ok(GetQandAntenna(ref adr, ref a, ref b, ref c, ref d, handle));
        // GetQandAntenna_ writes Q into a, then the three antenna arguments in the order
        // SetAntenna took them.
        Assert.Equal((15, 3, 2, 1), (a, b, c, d));
        Ok(GetAntenna(ref adr, ref a, handle));
        Assert.Equal(3, a);
        Ok(SetQS(ref adr, 6, 2, handle));
        Ok(GetQS(ref adr, ref a, ref b, handle));
        Assert.Equal((6, 2), (a, b));
    }

    [Fact]
    public void StoredParametersAreReadBack()
    {
        byte[] pwd = [1, 2, 3, 4], mac = [1, 2, 3, 4, 5, 6], cfg = [9, 8, 7];
        Ok(SetUserPwd(ref adr, pwd, handle));
        Ok(GetUserPwd(ref adr, read, handle));
        Assert.Equal(pwd, read[..4]);
        Ok(SetMacAddr(ref adr, mac, handle));
        Ok(GetMacAddr(ref adr, read, handle));
        Assert.Equal(mac, read[..6]);
        // The three bytes are stored under 2. GetCfgParameter returns them in read and their count
        // in code, which sets the slice length.
        Ok(SetCfgParameter(ref adr, 0, 2, cfg, 3, handle));
        Ok(GetCfgParameter(ref adr, 2, read, ref code, handle));
        Assert.Equal(cfg, read[..code]);
        // Only the return code is checked, and a keeps whatever an earlier call left there.
        Ok(SetTagCustomFunction(ref adr, ref a, handle));
    }

    [Fact]
    public void CalibrationIsStoredAndChecked()
    {
        byte power = 20;
        // The PWM and power calls run with self-test mode switched on.
        Ok(InSelfTestMode(ref adr, true, handle));
        Ok(RfOutput(ref adr, 1, handle));
        Ok(SetPWM(ref adr, 77, handle));
        Ok(ReadPWM(ref adr, ref a, handle));
        Ok(SetPowerParameter(ref adr, ref power, handle));
        Ok(Getpower(ref adr, ref b, handle));
        Assert.Equal((77, 20), (a, b));
        Ok(SolidifyPWMandPowerlist(ref adr, new byte[31], ref code, handle));
        Assert.Equal(0, code);
        // This 31-byte list holds 1 in byte 29. After it is stored, CheckPowerParameter must
        // report 1, while the zero list left code at 0.
        Ok(SolidifyPWMandPowerlist(ref adr, [.. new byte[29], 1, 0], ref code, handle));
        Ok(CheckPowerParameter(ref adr, ref code, handle));
        Assert.Equal(1, code);
        // a is passed three times, so the check sees only the last value written to it.
        Ok(GetStartInformation(ref adr, ref a, ref a, ref b, ref c, ref d, ref a, handle));
        Assert.Equal((0, 0, 0, 1), (a, b, c, d));
    }

    [Fact]
    public void ActiveModeGivesTagsInTheField()
    {
        Ok(SetWGParameter(ref adr, 1, 2, 3, 4, handle));
        Ok(SetWorkMode(ref adr, [0, 5, 6, 7, 8, 9], handle));
        // While the first work-mode byte is 0, ReadActiveModeData fails. With 1 it succeeds.
        Fails(ReadActiveModeData(read, ref code, handle));
        Ok(SetWorkMode(ref adr, [1, 5, 6, 7, 8, 9], handle));
        Ok(GetWorkModeParameter(ref adr, read, handle));
        // GetWorkModeParameter returns the four SetWGParameter values followed by the six
        // work-mode bytes.
        Assert.Equal([1, 2, 3, 4, 1, 5, 6, 7, 8, 9], read[..10]);
        Ok(ReadActiveModeData(read, ref code, handle));
        // Active-mode data uses the inventory's length-prefixed layout, so two 12-byte EPCs give
        // 26 bytes.
        Assert.Equal(Inventory().SelectMany(epc => epc.Prepend((byte)epc.Length)), read[..code]);
    }

    [Fact]
    public void BuzzerRelayAndRelayTimeAnswer()
    {
        // Only the relay time is read back. The buzzer and relay calls are checked by return code
        // alone.
        Ok(BuzzerAndLEDControl(ref adr, 2, 1, 3, handle));
        Ok(SetRelay(ref adr, 1, handle));
        Ok(SetRelayTime(ref adr, 9, handle));
        Ok(GetRelayTime(ref adr, ref a, handle));
        Assert.Equal(9, a);
    }
}
