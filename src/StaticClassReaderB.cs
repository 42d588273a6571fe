/*
 * Declares managed entry points into one native reader library and a delegate type for its
 * callbacks, with no logic of its own. A port is opened first with OpenNetPort, OpenComPort or
 * AutoOpenComPort, which take PortHandle by ref so the library can write it back. Most later calls
 * take that handle by value plus a ref byte ConAddr that the library may also rewrite. Results
 * come back through ref parameters and caller-allocated byte arrays, and each Int32 return value
 * is handed to the caller unchecked.
 */
using System;
using System.Runtime.InteropServices;

namespace ReaderB
{
    /// <summary>
    /// What InitRFIDCallBack hands to the library: called back with a block of length bytes that
    /// the library owns (the UIDs when uidBack is set).
    /// </summary>
    public delegate void RFIDCallBack(IntPtr data, Int32 length);

    /// <summary>
    /// Each method maps to the native export of the same name, because no EntryPoint is given.
    /// Renaming a C# method therefore breaks the lookup, which fails only when that method is first
    /// called. The default Winapi calling convention and Ansi character set apply to every
    /// declaration.
    /// </summary>
    public static class StaticClassReaderB
    {
        /// <summary>
        /// Every import in the class resolves against this single file name, which is found through
        /// the normal native library search when any import is first called.
        /// </summary>
        private const string DLLNAME = "UHFReader188.dll";

        /// <summary>
        /// The delegate passed here must be kept referenced by the caller for as long as the
        /// library may call it. Marshaling does not root it, so a collected delegate leaves the
        /// library holding a dead function pointer. The bool uidBack is marshaled as a 4-byte Win32
        /// BOOL by default.
        /// </summary>
        [DllImport(DLLNAME)]
         internal static extern void InitRFIDCallBack(RFIDCallBack t, bool uidBack, Int32 PortHandle);

         /// <summary>
         /// IPaddr is marshaled as a null-terminated ANSI string. ComAddr and PortHandle are passed
         /// by ref, so both may be overwritten on return.
         /// </summary>
         [DllImport(DLLNAME)]
         public static extern Int32 OpenNetPort(Int32 Port, string IPaddr, ref byte ComAddr, ref Int32 PortHandle);

         [DllImport(DLLNAME)]
         public static extern Int32 CloseNetPort(Int32 PortHandle);

         /// <summary>
         /// Baud is passed by value as a single byte. No range check is made on the managed side,
         /// so any 0 to 255 value reaches the library.
         /// </summary>
         [DllImport(DLLNAME)]
         public static extern Int32 OpenComPort(Int32 Port, ref byte ComAddr, byte Baud, ref Int32 PortHandle);

         /// <summary>
         /// Unlike CloseNetPort, this close takes no handle or port number. CloseSpecComPort names
         /// the port explicitly instead.
         /// </summary>
         [DllImport(DLLNAME)]
         public static extern Int32 CloseComPort();

         /// <summary>
         /// Port is passed by ref here, unlike OpenComPort, so the library can report which port it
         /// opened along with ComAddr and PortHandle.
         /// </summary>
         [DllImport(DLLNAME)]
         public static extern Int32 AutoOpenComPort(ref Int32 Port, ref byte ComAddr, byte Baud, ref Int32 PortHandle);

         [DllImport(DLLNAME)]
         public static extern Int32 CloseSpecComPort(Int32 Port);

         /// <summary>
         /// VersionInfo and TrType are byte arrays that are pinned and written in place. No length
         /// is passed for them, so the caller must allocate them at least as large as the library
         /// writes.
         /// </summary>
         [DllImport(DLLNAME)]
         public static extern Int32 GetReaderInformation( ref byte ConAddr, byte[] VersionInfo,ref byte ReaderType, byte[] TrType, ref byte dmaxfre, ref byte dminfre, ref byte powerdBm,ref byte ScanTime, Int32 PortHandle);

         [DllImport(DLLNAME)]
         public static extern Int32 WriteComAdr(ref byte  ConAddr,ref  byte  ComAdrData, Int32 PortHandle);

         [DllImport(DLLNAME)]
         public static extern Int32 SetPowerDbm(ref byte  ConAddr, byte powerDbm, Int32 PortHandle);

         [DllImport(DLLNAME)]
         public static extern Int32 Writedfre(ref byte ConAddr, ref byte dmaxfre, ref byte dminfre, Int32 PortHandle);

         [DllImport(DLLNAME)]
         public static extern Int32 Writebaud(ref byte ConAddr, ref byte baud,Int32 PortHandle);

         [DllImport(DLLNAME)]
         public static extern Int32 WriteScanTime(ref byte ConAddr, ref byte ScanTime,Int32 PortHandle);

         /// <summary>
         /// IsSelfTestMode is marshaled as a 4-byte BOOL, matching uidBack in InitRFIDCallBack.
         /// </summary>
         [DllImport(DLLNAME)]
         public static extern Int32 InSelfTestMode(ref byte ConAddr, bool IsSelfTestMode, Int32 PortHandle);

         [DllImport(DLLNAME)]
         public static extern Int32 RfOutput(ref byte ConAddr,byte onoff, Int32 PortHandle);

         [DllImport(DLLNAME)]
         public static extern Int32 SetPWM(ref byte ConAddr,byte PWM,Int32 PortHandle);

         [DllImport(DLLNAME)]
         public static extern Int32 ReadPWM(ref byte ConAddr, ref byte PWM, Int32 PortHandle);

         [DllImport(DLLNAME)]
         public static extern Int32 SetPowerParameter(ref byte ConAddr,ref byte power,Int32 PortHandle);

         [DllImport(DLLNAME)]
         public static extern Int32 Getpower(ref byte ConAddr, ref byte power, Int32 PortHandle);

         [DllImport(DLLNAME)]
         public static extern Int32 CheckPowerParameter(ref byte ConAddr,ref Int32  code, Int32 PortHandle);

         [DllImport(DLLNAME)]
         public static extern Int32 GetStartInformation(ref byte ConAddr, ref byte ADF7020E, ref byte FreE, ref byte addrE, ref byte scnE, ref byte xpwrE, ref byte pwmE, Int32 PortHandle);

         /// <summary>
         /// dBm_list is read by the library with no accompanying length, so its size must match
         /// what the library expects. The code result returns through the ref Int32.
         /// </summary>
         [DllImport(DLLNAME)]
         public static extern Int32 SolidifyPWMandPowerlist(ref byte ConAddr, byte[] dBm_list, ref Int32 code, Int32 PortHandle);

         /// <summary>
         /// Totallen and CardNum are passed by ref so the library can write counts back alongside
         /// the EPClenandEPC buffer. The buffer's capacity is not passed, so it must be sized for
         /// the largest result the library may produce.
         /// </summary>
         [DllImport(DLLNAME)]
         public static extern Int32 Inventory_G2(ref byte ConAddr, byte Qvalue, byte Session, byte AdrTID, byte LenTID, byte TIDFlag, byte[] EPClenandEPC, ref Int32 Totallen, ref Int32 CardNum, Int32 PortHandle);

         /// <summary>
         /// EPC, Password and Data are pinned arrays with no lengths passed, apart from the byte
         /// EPClength for EPC. The mask here is three scalar bytes, unlike ReadData_G2, which takes
         /// MaskAdr and MaskData as arrays. errorcode is written through its ref.
         /// </summary>
         [DllImport(DLLNAME)]
         public static extern Int32 ReadCard_G2(ref byte ConAddr, byte[] EPC, byte Mem, byte WordPtr,byte Num,byte[] Password, byte maskadr,byte maskLen,byte maskFlag ,byte[] Data, byte EPClength, ref Int32 errorcode, Int32 PortHandle);

         [DllImport(DLLNAME)]
         public static extern Int32 WriteCard_G2(ref byte ConAddr, byte[] EPC,byte Mem, byte WordPtr, byte Writedatalen, byte[] Writedata, byte[] Password,byte maskadr,byte maskLen,byte maskFlag, Int32 WrittenDataNum, byte EPClength, ref Int32 errorcode, Int32 PortHandle);

         /// <summary>
         /// Same parameter list as WriteCard_G2; only the bound native export differs.
         /// </summary>
         [DllImport(DLLNAME)]
         public static extern Int32 WriteBlock_G2(ref byte ConAddr, byte[] EPC,byte Mem, byte WordPtr, byte Writedatalen, byte[] Writedata, byte[] Password,byte maskadr,byte maskLen,byte maskFlag, Int32 WrittenDataNum, byte EPClength, ref Int32 errorcode, Int32 PortHandle);

         [DllImport(DLLNAME)]
         public static extern Int32 EraseCard_G2(ref byte ConAddr, byte[] EPC,byte Mem, byte WordPtr,byte Num, byte[] Password,byte maskadr,byte maskLen,byte maskFlag,byte EPClength, ref Int32 errorcode, Int32 PortHandle);

         [DllImport(DLLNAME)]
         public static extern Int32 SetCardProtect_G2(ref byte ConAddr, byte[] EPC,byte select, byte setprotect, byte[] Password,byte maskadr,byte maskLen,byte maskFlag,byte EPClength, ref Int32 errorcode, Int32 PortHandle);

         [DllImport(DLLNAME)]
         public static extern Int32 DestroyCard_G2(ref byte ConAddr, byte[] EPC, byte[] Password,byte maskadr,byte maskLen,byte maskFlag,byte EPClength, ref Int32 errorcode, Int32 PortHandle);

         /// <summary>
         /// Takes only ConAddr, Password, the new EPC bytes and their length, with no EPC or mask
         /// to select a target, unlike the other G2 write calls.
         /// </summary>
         [DllImport(DLLNAME)]
         public static extern Int32 WriteEPC_G2(ref byte ConAddr, byte[] Password, byte[] WriteEPC,byte WriteEPClen,ref Int32 errorcode, Int32 PortHandle);

         [DllImport(DLLNAME)]
         public static extern Int32 SetReadProtect_G2(ref byte ConAddr, byte[] EPC, byte[] Password,byte maskadr,byte maskLen,byte maskFlag, byte EPClength, ref Int32 errorcode, Int32 PortHandle);

         [DllImport(DLLNAME)]
         public static extern Int32 SetMultiReadProtect_G2(ref byte ConAddr, byte[] Password,ref Int32 errorcode, Int32 PortHandle);

         [DllImport(DLLNAME)]
         public static extern Int32 RemoveReadProtect_G2(ref byte ConAddr, byte[] Password, ref Int32 errorcode, Int32 PortHandle);

         [DllImport(DLLNAME)]
         public static extern Int32 CheckReadProtected_G2(ref byte ConAddr,ref byte readpro, ref Int32 errorcode, Int32 PortHandle);

         [DllImport(DLLNAME)]
         public static extern Int32 SetEASAlarm_G2(ref byte ConAddr, byte[] EPC, byte[] Password,byte maskadr,byte maskLen,byte maskFlag, byte EAS, byte EPClength,ref Int32 errorcode, Int32 PortHandle);

         [DllImport(DLLNAME)]
         public static extern Int32 CheckEASAlarm_G2(ref byte ConAddr,  ref Int32 errorcode, Int32 PortHandle);

         [DllImport(DLLNAME)]
         public static extern Int32 LockUserBlock_G2(ref byte ConAddr, byte[] EPC, byte[] Password,byte maskadr,byte maskLen,byte maskFlag,byte BlockNum, byte EPClength, ref Int32 errorcode, Int32 PortHandle);

         /// <summary>
         /// ID_6B is filled in place and no card count is returned. inventory2_6B adds a condition
         /// and returns Cardnum by ref.
         /// </summary>
         [DllImport(DLLNAME)]
         public static extern Int32 Inventory_6B(ref byte ConAddr, byte[] ID_6B, Int32 PortHandle);

         [DllImport(DLLNAME)]
         public static extern Int32 inventory2_6B(ref byte ConAddr, byte Condition, byte StartAddress, byte mask, byte[] ConditionContent, byte[] ID_6B, ref Int32 Cardnum, Int32 PortHandle);

         [DllImport(DLLNAME)]
         public static extern Int32 ReadCard_6B(ref byte ConAddr, byte[] ID_6B, byte StartAddress, byte Num, byte[] Data,ref Int32 errorcode, Int32 PortHandle);

         [DllImport(DLLNAME)]
         public static extern Int32 WriteCard_6B(ref byte ConAddr, byte[] ID_6B, byte StartAddress, byte[] Writedata, byte Writedatalen, ref Int32 writtenbyte, ref Int32 errorcode, Int32 PortHandle);

         [DllImport(DLLNAME)]
         public static extern Int32 LockByte_6B(ref byte ConAddr, byte[] ID_6B, byte Address, ref Int32 errorcode, Int32 PortHandle);

         [DllImport(DLLNAME)]
         public static extern Int32 CheckLock_6B(ref byte ConAddr, byte[] ID_6B, byte Address, ref byte ReLockState, ref Int32 errorcode, Int32 PortHandle);


         /// <summary>
         /// All four Wiegand settings are passed by value as single bytes, unchecked on the managed
         /// side.
         /// </summary>
         [DllImport(DLLNAME)]
         public static extern Int32 SetWGParameter(ref byte ConAddr, byte Wg_mode, byte Wg_Data_Interval, byte Wg_Pulse_Width, byte Wg_Pulse_Interval, Int32 PortHandle);

         /// <summary>
         /// Parameter is passed with no length, so its size must match what the library reads.
         /// GetWorkModeParameter fills an array of the same role in place.
         /// </summary>
         [DllImport(DLLNAME)]
         public static extern Int32 SetWorkMode(ref byte ConAddr, byte[] Parameter, Int32 PortHandle);

         [DllImport(DLLNAME)]
         public static extern Int32 GetWorkModeParameter(ref byte ConAddr, byte[] Parameter, Int32 PortHandle);

         /// <summary>
         /// Besides the open, close and callback calls, this is the only import without a ConAddr
         /// argument. ModeData is filled in place and Datalength returns through its ref.
         /// </summary>
         [DllImport(DLLNAME)]
         public static extern Int32 ReadActiveModeData(byte[] ModeData, ref Int32 Datalength, Int32 PortHandle);

         [DllImport(DLLNAME)]
         public static extern Int32 BuzzerAndLEDControl(ref byte  ConAddr, byte ActiveTime, byte SilentTime, byte Times, Int32 PortHandle);

         [DllImport(DLLNAME)]
         public static extern Int32 SetRelay(ref byte  ConAddr, byte RelayStatus, Int32 PortHandle);

         [DllImport(DLLNAME)]
         public static extern Int32 SetAntenna(ref byte ConAddr, byte Ant_Mode, byte Ant_SWTcnt, byte AntInfoEn, Int32 PortHandle);

         [DllImport(DLLNAME)]
         public static extern Int32 SetQvalue(ref byte ConAddr, byte Qvalue, Int32 PortHandle);

         [DllImport(DLLNAME)]
         public static extern Int32 GetAntenna(ref byte ConAddr,ref byte Ant_No, Int32 PortHandle);

         [DllImport(DLLNAME)]
         public static extern Int32 GetQandAntenna(ref byte ConAddr, ref byte Qvalue, ref byte Ant_Mode, ref byte Ant_SWTcnt, ref byte AntInfoEn, Int32 PortHandle);

         [DllImport(DLLNAME)]
         public static extern Int32 SetQS(ref byte ConAddr,byte Qvalue, byte Session, Int32 PortHandle);

         [DllImport(DLLNAME)]
         public static extern Int32 GetQS(ref byte ConAddr, ref byte Qvalue,ref byte Session, Int32 PortHandle);

         [DllImport(DLLNAME)]
         public static extern Int32 GetSerialNo(ref byte ConAddr, byte[] SerialNo, Int32 PortHandle);

         /// <summary>
         /// InlayType is passed by ref, so the library can both read the value given and write one
         /// back.
         /// </summary>
         [DllImport(DLLNAME)]
         public static extern Int32 SetTagCustomFunction(ref byte ConAddr, ref byte InlayType, Int32 PortHandle);



         /// <summary>
         /// Uses the array-style mask arguments (MaskMem, MaskAdr, MaskLen, MaskData) and ENum with
         /// EPC. ComAdr here has the same ref byte position that other calls name ConAddr.
         /// </summary>
         [DllImport(DLLNAME)]
         public static extern Int32 GetMonza4QTWorkParamter_G2(ref byte ComAdr, byte[] EPC, byte ENum, byte[] Password, byte MaskMem, byte[] MaskAdr, byte MaskLen, byte[] MaskData, ref byte QTcontrol, ref Int32 errorcode, Int32 PortHandle);

         [DllImport(DLLNAME)]
         public static extern Int32 SetMonza4QTWorkParamter_G2(ref byte ComAdr, byte[] EPC, byte ENum, byte QTcontrol, byte[] Password, byte MaskMem, byte[] MaskAdr, byte MaskLen, byte[] MaskData, ref Int32 errorcode, Int32 PortHandle);

         [DllImport(DLLNAME)]
         public static extern Int32 SetUserPwd(ref byte ConAddr,byte[] UserPwd,Int32 PortHandle);

         [DllImport(DLLNAME)]
         public static extern Int32 GetUserPwd(ref byte ConAddr, byte[] UserPwd,Int32 PortHandle);

         [DllImport(DLLNAME)]
         public static extern Int32 SetMacAddr(ref byte ConAddr,byte[] MacAddr, Int32 PortHandle);

         [DllImport(DLLNAME)]
         public static extern Int32 GetMacAddr(ref byte ConAddr, byte[] MacAddr, Int32 PortHandle);

         /// <summary>
         /// Array-mask variant of the G2 read. Data receives the result in place, and every array's
         /// capacity is the caller's responsibility because only the byte counts ENum, Num and
         /// MaskLen are passed.
         /// </summary>
         [DllImport(DLLNAME)]
         public static extern Int32 ReadData_G2(ref byte ComAdr, byte[] EPC, byte ENum, byte Mem, byte WordPtr, byte Num, byte[] Password, byte MaskMem, byte[] MaskAdr, byte MaskLen, byte[] MaskData, byte[] Data, ref Int32 errorcode, Int32 PortHandle);

         /// <summary>
         /// Wdt carries the data to write, with WNum and ENum as byte counts passed by value.
         /// errorcode is written through its ref.
         /// </summary>
         [DllImport(DLLNAME)]
         public static extern Int32 WriteData_G2(ref byte ComAdr, byte[] EPC, byte WNum, byte ENum, byte Mem, byte WordPtr, byte[] Wdt, byte[] Password, byte MaskMem, byte[] MaskAdr, byte MaskLen, byte[] MaskData, ref Int32 errorcode, Int32 PortHandle);


         [DllImport(DLLNAME)]
         public static extern Int32 SetRelayTime(ref byte ConAddr, byte RelayTime, Int32 PortHandle);

         [DllImport(DLLNAME)]
         public static extern Int32 GetRelayTime(ref byte  ConAddr, ref byte RelayTime, Int32 PortHandle);

         /// <summary>
         /// len is passed by value because cfgData is input here. In GetCfgParameter the same
         /// length is by ref, so the library can report how much it wrote.
         /// </summary>
         [DllImport(DLLNAME)]
         public static extern Int32 SetCfgParameter(ref byte ComAdr,byte opt,byte cfgNo,byte[] cfgData, Int32 len, Int32 PortHandle);

         /// <summary>
         /// cfgData must be allocated by the caller, and len returns through its ref after the
         /// call.
         /// </summary>
         [DllImport(DLLNAME)]
         public static extern Int32 GetCfgParameter(ref byte ComAdr, byte cfgNo, byte[] cfgData, ref Int32 len, Int32 PortHandle);
    }
}
