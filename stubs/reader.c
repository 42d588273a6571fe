/* Stand-in for the native library UHFReader188.dll and the UHF RFID reader it drives, neither of
   which can be had here: one reader simulated in memory, with two Gen2 and two 6B tags in its field.
   No sockets, serial ports, threads or files. What the reader does that no call reads back is
   printed as one line on standard error. */
#include <stdio.h>
#include <string.h>

typedef unsigned char u8;
enum { NOCONN = 1, BADADDR, RANGE, NOTAG, REFUSED };  /* return codes */
enum { WRONGPWD = 1, LOCKED, OVERRUN };               /* errorcode of a tag that refuses */
enum { MAXDBM = 30, NCONN = 16 };

/* Gen2 banks: reserved (kill, access password), EPC (CRC, PC, EPC), TID, user. lk: kill, access,
   EPC, TID, user: 0 open, 1 open for good, 2 secured (access password), 3 locked for good. */
typedef struct { u8 m[4][64], lk[5], rp, eas, qt, gone; unsigned ub; } Gen2;
typedef struct { u8 m[256], lk[256]; } Tag6B;
static const int words[4] = { 4, 32, 6, 32 };
static struct {
    u8 adr, maxf, minf, pwr, scan, baud, q, sess, ant[3], pwm, power, dbm[MAXDBM + 1],
       upwd[4], mac[6], cfg[8][32], inlay, wm[10], relaytime;  /* wm: WG parameters, work mode */
    int cfglen[8];
    Gen2 g[2];
    Tag6B b[2];
} R;
static int conn[NCONN];  /* by handle: 0 free, -1 network, else the serial port */

static void reset(void) {
    memset(&R, 0, sizeof R);
    R.maxf = 62; R.pwr = MAXDBM; R.scan = 10; R.baud = 5; R.q = 4; R.pwm = 50; R.power = MAXDBM;
    for (int i = 0; i < 2; i++) {
        for (int j = 0; j < 8; j++) R.g[i].m[0][j] = 0x10 * (i + 1) + j;  /* kill, access password */
        R.g[i].m[1][2] = 6 << 3;  /* PC: 6 words of EPC */
        for (int j = 0; j < 12; j++) R.g[i].m[1][4 + j] = 0xA0 + 0x10 * i + j, R.g[i].m[2][j] = 0xE2 + i + j;
        for (int j = 0; j < 8; j++) R.b[i].m[j] = 0x10 * (i + 1) + j, R.b[i].lk[j] = 1;
    }
    for (int i = 0; i <= MAXDBM; i++) R.dbm[i] = 100 + 5 * i;
}

static int chk(u8 *a, int h) {
    if (h < 1 || h >= NCONN || !conn[h]) return NOCONN;
    return *a == R.adr || *a == 0xFF ? 0 : BADADDR;
}
#define CK { int e_ = chk(a, h); if (e_) return e_; }
#define DO(bad, ...) { CK; if (bad) return RANGE; __VA_ARGS__; return 0; }

static int open_(int kind, u8 *a, int *h) {
    int i, any = 0;
    for (i = 1; i < NCONN; i++) any |= conn[i];
    if (!any) reset();
    for (i = 1; i < NCONN && conn[i]; i++) ;
    if (i == NCONN) return NOCONN;
    conn[i] = kind; *h = i; *a = R.adr;
    return 0;
}
static int close_(int port) {  /* port 0: every serial connection */
    int n = 0;
    for (int i = 1; i < NCONN; i++) if (conn[i] > 0 && (!port || conn[i] == port)) conn[i] = 0, n++;
    return n ? 0 : NOCONN;
}

int OpenNetPort(int port, const char *ip, u8 *a, int *h) {
    unsigned x[4]; char c;
    if (!ip || sscanf(ip, "%u.%u.%u.%u%c", x, x + 1, x + 2, x + 3, &c) != 4
        || (x[0] | x[1] | x[2] | x[3]) > 255 || port < 1 || port > 65535) return RANGE;
    return open_(-1, a, h);
}
int CloseNetPort(int h) {
    if (h < 1 || h >= NCONN || conn[h] != -1) return NOCONN;
    conn[h] = 0;
    return 0;
}
int OpenComPort(int port, u8 *a, u8 baud, int *h) { return port < 1 ? RANGE : open_(port, a, h); }
int AutoOpenComPort(int *port, u8 *a, u8 baud, int *h) {
    *port = 1;
    for (int i = 1; i < NCONN; i++) if (conn[i] == *port) ++*port, i = 0;
    return open_(*port, a, h);
}
int CloseSpecComPort(int port) { return port < 1 ? NOCONN : close_(port); }
int CloseComPort(void) { return close_(0); }

static int badlist(void) {  /* the dBm list must not fall */
    for (int i = 1; i <= MAXDBM; i++) if (R.dbm[i] < R.dbm[i - 1]) return 1;
    return 0;
}

int GetReaderInformation(u8 *a, u8 *ver, u8 *type, u8 *tr, u8 *maxf, u8 *minf, u8 *pwr, u8 *scan, int h)
DO(0, ver[0] = 3, ver[1] = 2, *type = 9, tr[0] = 0, tr[1] = 3,  /* protocols: Gen2 and 6B */
   *maxf = R.maxf, *minf = R.minf, *pwr = R.pwr, *scan = R.scan)
int GetSerialNo(u8 *a, u8 *sn, int h) DO(0, memcpy(sn, "\x19\x06\x20\x01", 4))
int WriteComAdr(u8 *a, u8 *n, int h) DO(*n == 0xFF, R.adr = *n)
int SetPowerDbm(u8 *a, u8 p, int h) DO(p > MAXDBM, R.pwr = p)
int Writedfre(u8 *a, u8 *maxf, u8 *minf, int h) DO(*minf > *maxf, R.maxf = *maxf, R.minf = *minf)
int Writebaud(u8 *a, u8 *b, int h) DO(*b > 6, R.baud = *b)
int WriteScanTime(u8 *a, u8 *s, int h) DO(*s < 3, R.scan = *s)
int InSelfTestMode(u8 *a, int on, int h) DO(0, fprintf(stderr, "reader: self-test mode %s\n", on ? "on" : "off"))
int RfOutput(u8 *a, u8 on, int h) DO(0, fprintf(stderr, "reader: RF output %s\n", on ? "on" : "off"))
int SetPWM(u8 *a, u8 p, int h) DO(0, R.pwm = p)
int ReadPWM(u8 *a, u8 *p, int h) DO(0, *p = R.pwm)
int SetPowerParameter(u8 *a, u8 *p, int h) DO(*p > MAXDBM, R.power = *p)
int Getpower(u8 *a, u8 *p, int h) DO(0, *p = R.power)
int SolidifyPWMandPowerlist(u8 *a, u8 *list, int *code, int h) DO(0, memcpy(R.dbm, list, MAXDBM + 1), *code = badlist())
int CheckPowerParameter(u8 *a, int *code, int h) DO(0, *code = badlist())
int GetStartInformation(u8 *a, u8 *adf, u8 *fre, u8 *adr, u8 *scn, u8 *xpwr, u8 *pwm, int h)
DO(0, *adf = 0, *fre = R.minf > R.maxf, *adr = R.adr == 0xFF, *scn = R.scan < 3,
   *xpwr = R.pwr > MAXDBM || R.power > MAXDBM || badlist(), *pwm = 0)
int SetAntenna(u8 *a, u8 mode, u8 swt, u8 info, int h) DO(0, R.ant[0] = mode, R.ant[1] = swt, R.ant[2] = info)
int GetAntenna(u8 *a, u8 *n, int h) DO(0, *n = R.ant[0])
int GetQandAntenna(u8 *a, u8 *q, u8 *mode, u8 *swt, u8 *info, int h)
DO(0, *q = R.q, *mode = R.ant[0], *swt = R.ant[1], *info = R.ant[2])
int SetQvalue(u8 *a, u8 q, int h) DO(q > 15, R.q = q)
int SetQS(u8 *a, u8 q, u8 s, int h) DO(q > 15 || s > 3, R.q = q, R.sess = s)
int GetQS(u8 *a, u8 *q, u8 *s, int h) DO(0, *q = R.q, *s = R.sess)
int SetUserPwd(u8 *a, u8 *p, int h) DO(0, memcpy(R.upwd, p, 4))
int GetUserPwd(u8 *a, u8 *p, int h) DO(0, memcpy(p, R.upwd, 4))
int SetMacAddr(u8 *a, u8 *m, int h) DO(0, memcpy(R.mac, m, 6))
int GetMacAddr(u8 *a, u8 *m, int h) DO(0, memcpy(m, R.mac, 6))
int SetCfgParameter(u8 *a, u8 opt, u8 no, u8 *d, int len, int h)
DO(no > 7 || len < 0 || len > 32, memcpy(R.cfg[no], d, len), R.cfglen[no] = len)
int GetCfgParameter(u8 *a, u8 no, u8 *d, int *len, int h) DO(no > 7, memcpy(d, R.cfg[no], *len = R.cfglen[no]))
int SetTagCustomFunction(u8 *a, u8 *type, int h) DO(0, R.inlay = *type)
int SetWGParameter(u8 *a, u8 mode, u8 data, u8 width, u8 pulse, int h)
DO(0, R.wm[0] = mode, R.wm[1] = data, R.wm[2] = width, R.wm[3] = pulse)
int SetWorkMode(u8 *a, u8 *p, int h) DO(0, memcpy(R.wm + 4, p, 6))  /* p[0]: 0 answer mode, else active */
int GetWorkModeParameter(u8 *a, u8 *p, int h) DO(0, memcpy(p, R.wm, 10))
int BuzzerAndLEDControl(u8 *a, u8 on, u8 off, u8 times, int h)
DO(0, fprintf(stderr, "reader: buzzer and LED %u times, on %u, off %u\n", times, on, off))
int SetRelay(u8 *a, u8 st, int h) DO(0, fprintf(stderr, "reader: relay %s\n", st ? "closed" : "open"))
int SetRelayTime(u8 *a, u8 t, int h) DO(0, R.relaytime = t)
int GetRelayTime(u8 *a, u8 *t, int h) DO(0, *t = R.relaytime)

/* Gen2 tags */
#define IN(t) (!(t)->gone && !(t)->rp)
static int epclen(Gen2 *t) { return t->m[1][2] >> 3 << 1; }
static int pwok(Gen2 *t, const u8 *p) { return !memcmp(p, t->m[0] + 4, 4); }
static int refuse(int *ec, int why) { *ec = why; return REFUSED; }
static Gen2 *find(const u8 *epc, int n) {  /* n < 0: the first tag in the field */
    for (int i = 0; i < 2; i++) {
        Gen2 *t = &R.g[i];
        if (IN(t) && (n < 0 || (n == epclen(t) && !memcmp(epc, t->m[1] + 4, n)))) return t;
    }
    return 0;
}
#define TAG(epc, n) CK; Gen2 *t = find(epc, n); if (!t) return NOTAG;
#define TAGPW(epc, n, pwd) TAG(epc, n); if (!pwok(t, pwd)) return refuse(ec, WRONGPWD);

static int inv(u8 *out, int tid, int adr, int len, int *num) {  /* Inventory_G2's layout; its length */
    int n = 0;
    *num = 0;
    for (int i = 0; i < 2; i++) {
        Gen2 *t = &R.g[i];
        if (!IN(t)) continue;
        out[n] = tid ? 2 * len : epclen(t);
        memcpy(out + n + 1, tid ? t->m[2] + 2 * adr : t->m[1] + 4, out[n]);
        n += 1 + out[n], ++*num;
    }
    return n;
}
int Inventory_G2(u8 *a, u8 q, u8 s, u8 adr, u8 len, u8 tf, u8 *out, int *tot, int *num, int h)
DO(q > 15 || s > 3 || (tf && adr + len > words[2]), *tot = inv(out, tf, adr, len, num))
int ReadActiveModeData(u8 *out, int *len, int h) {
    int num;
    u8 *a = &R.adr;
    DO(!R.wm[4], *len = inv(out, 0, 0, 0, &num))
}

static int rd(Gen2 *t, int bank, int w, int n, u8 *d, int *ec) {
    if (bank > 3 || w + n > words[bank]) return refuse(ec, OVERRUN);
    memcpy(d, t->m[bank] + 2 * w, 2 * n);
    return 0;
}
static int wr(Gen2 *t, int bank, int w, int n, const u8 *d, const u8 *pwd, int *ec) {  /* d 0: erase */
    if (bank > 3 || w + n > words[bank]) return refuse(ec, OVERRUN);
    for (int i = w; i < w + n; i++) {
        int l = t->lk[bank ? bank + 1 : i >> 1];
        if (l == 3 || (bank == 3 && t->ub >> i & 1)) return refuse(ec, LOCKED);
        if (l == 2 && !pwok(t, pwd)) return refuse(ec, WRONGPWD);
    }
    if (d) memcpy(t->m[bank] + 2 * w, d, 2 * n); else memset(t->m[bank] + 2 * w, 0, 2 * n);
    return 0;
}
int ReadCard_G2(u8 *a, u8 *epc, u8 mem, u8 w, u8 n, u8 *pwd, u8 madr, u8 mlen, u8 mflag, u8 *d,
                u8 elen, int *ec, int h) { TAG(epc, elen); return rd(t, mem, w, n, d, ec); }
int WriteCard_G2(u8 *a, u8 *epc, u8 mem, u8 w, u8 dlen, u8 *d, u8 *pwd, u8 madr, u8 mlen, u8 mflag,
                 int wnum, u8 elen, int *ec, int h) { TAG(epc, elen); return wr(t, mem, w, dlen / 2, d, pwd, ec); }
int WriteBlock_G2(u8 *a, u8 *epc, u8 mem, u8 w, u8 dlen, u8 *d, u8 *pwd, u8 madr, u8 mlen, u8 mflag,
                  int wnum, u8 elen, int *ec, int h) {
    return WriteCard_G2(a, epc, mem, w, dlen, d, pwd, madr, mlen, mflag, wnum, elen, ec, h);
}
int EraseCard_G2(u8 *a, u8 *epc, u8 mem, u8 w, u8 n, u8 *pwd, u8 madr, u8 mlen, u8 mflag, u8 elen,
                 int *ec, int h) { TAG(epc, elen); return wr(t, mem, w, n, 0, pwd, ec); }
int ReadData_G2(u8 *a, u8 *epc, u8 en, u8 mem, u8 w, u8 n, u8 *pwd, u8 mm, u8 *madr, u8 mlen, u8 *mdata,
                u8 *d, int *ec, int h) { TAG(epc, 2 * en); return rd(t, mem, w, n, d, ec); }
int WriteData_G2(u8 *a, u8 *epc, u8 n, u8 en, u8 mem, u8 w, u8 *d, u8 *pwd, u8 mm, u8 *madr, u8 mlen,
                 u8 *mdata, int *ec, int h) { TAG(epc, 2 * en); return wr(t, mem, w, n, d, pwd, ec); }
int WriteEPC_G2(u8 *a, u8 *pwd, u8 *epc, u8 len, int *ec, int h) {
    u8 pc[32];
    TAG(0, -1);
    if (len & 1 || len > 30) return RANGE;
    pc[0] = len << 2 | (t->m[1][2] & 7); pc[1] = t->m[1][3];
    memcpy(pc + 2, epc, len);
    return wr(t, 1, 1, 1 + len / 2, pc, pwd, ec);
}
int SetCardProtect_G2(u8 *a, u8 *epc, u8 sel, u8 prot, u8 *pwd, u8 madr, u8 mlen, u8 mflag, u8 elen,
                      int *ec, int h) {
    TAGPW(epc, elen, pwd);
    if (sel > 4 || prot > 3) return RANGE;
    if (t->lk[sel] & 1) return refuse(ec, LOCKED);
    t->lk[sel] = prot;
    return 0;
}
int LockUserBlock_G2(u8 *a, u8 *epc, u8 *pwd, u8 madr, u8 mlen, u8 mflag, u8 blk, u8 elen, int *ec, int h) {
    TAGPW(epc, elen, pwd);
    if (blk >= words[3]) return RANGE;
    t->ub |= 1u << blk;  /* a block is one word */
    return 0;
}
int DestroyCard_G2(u8 *a, u8 *epc, u8 *pwd, u8 madr, u8 mlen, u8 mflag, u8 elen, int *ec, int h) {
    TAG(epc, elen);
    if (!memcmp(t->m[0], "\0\0\0\0", 4) || memcmp(t->m[0], pwd, 4)) return refuse(ec, WRONGPWD);
    t->gone = 1;
    return 0;
}
int SetReadProtect_G2(u8 *a, u8 *epc, u8 *pwd, u8 madr, u8 mlen, u8 mflag, u8 elen, int *ec, int h) {
    TAGPW(epc, elen, pwd);
    t->rp = 1;
    return 0;
}
static int protect(u8 *a, u8 *pwd, int on, int *ec, int h) {  /* every tag in the field with pwd */
    int n = 0;
    CK;
    for (int i = 0; i < 2; i++) {
        Gen2 *t = &R.g[i];
        if (!t->gone && t->rp != on && pwok(t, pwd)) t->rp = on, n++;
    }
    return n ? 0 : refuse(ec, WRONGPWD);
}
int SetMultiReadProtect_G2(u8 *a, u8 *pwd, int *ec, int h) { return protect(a, pwd, 1, ec, h); }
int RemoveReadProtect_G2(u8 *a, u8 *pwd, int *ec, int h) { return protect(a, pwd, 0, ec, h); }
int CheckReadProtected_G2(u8 *a, u8 *rp, int *ec, int h)
DO(0, *rp = (!R.g[0].gone && R.g[0].rp) || (!R.g[1].gone && R.g[1].rp))
int SetEASAlarm_G2(u8 *a, u8 *epc, u8 *pwd, u8 madr, u8 mlen, u8 mflag, u8 eas, u8 elen, int *ec, int h) {
    TAGPW(epc, elen, pwd);
    t->eas = eas != 0;
    return 0;
}
int CheckEASAlarm_G2(u8 *a, int *ec, int h) {
    CK;
    return (IN(&R.g[0]) && R.g[0].eas) || (IN(&R.g[1]) && R.g[1].eas) ? 0 : NOTAG;
}
int GetMonza4QTWorkParamter_G2(u8 *a, u8 *epc, u8 en, u8 *pwd, u8 mm, u8 *madr, u8 mlen, u8 *mdata,
                               u8 *qt, int *ec, int h) { TAGPW(epc, 2 * en, pwd); *qt = t->qt; return 0; }
int SetMonza4QTWorkParamter_G2(u8 *a, u8 *epc, u8 en, u8 qt, u8 *pwd, u8 mm, u8 *madr, u8 mlen, u8 *mdata,
                               int *ec, int h) { TAGPW(epc, 2 * en, pwd); t->qt = qt; return 0; }

/* 6B tags: the ID is bytes 0 to 7 of the memory */
static Tag6B *find6(const u8 *id) {
    for (int i = 0; i < 2; i++) if (!memcmp(R.b[i].m, id, 8)) return &R.b[i];
    return 0;
}
#define TAG6 CK; Tag6B *t = find6(id); if (!t) return NOTAG;

int Inventory_6B(u8 *a, u8 *id, int h) DO(0, memcpy(id, R.b[0].m, 8))
int inventory2_6B(u8 *a, u8 cond, u8 start, u8 mask, u8 *content, u8 *ids, int *num, int h) {
    CK;
    if (cond > 3 || start > 248) return RANGE;  /* 0 equal, 1 unequal, 2 greater, 3 less */
    *num = 0;
    for (int i = 0; i < 2; i++) {
        int c = 0;
        for (int j = 0; j < 8 && !c; j++) if (mask >> (7 - j) & 1) c = R.b[i].m[start + j] - content[j];
        if (cond == 0 ? !c : cond == 1 ? c != 0 : cond == 2 ? c > 0 : c < 0) memcpy(ids + 8 * (*num)++, R.b[i].m, 8);
    }
    return 0;
}
int ReadCard_6B(u8 *a, u8 *id, u8 start, u8 n, u8 *d, int *ec, int h) {
    TAG6;
    if (start + n > 256) return refuse(ec, OVERRUN);
    memcpy(d, t->m + start, n);
    return 0;
}
int WriteCard_6B(u8 *a, u8 *id, u8 start, u8 *d, u8 n, int *written, int *ec, int h) {
    int i;
    TAG6;
    if (start + n > 256) return refuse(ec, OVERRUN);
    for (i = 0; i < n && !t->lk[start + i]; i++) t->m[start + i] = d[i];
    *written = i;
    return i < n ? refuse(ec, LOCKED) : 0;
}
int LockByte_6B(u8 *a, u8 *id, u8 adr, int *ec, int h) { TAG6; t->lk[adr] = 1; return 0; }
int CheckLock_6B(u8 *a, u8 *id, u8 adr, u8 *st, int *ec, int h) { TAG6; *st = t->lk[adr]; return 0; }
