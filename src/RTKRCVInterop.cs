using System;

namespace libRTK
{
    /// <summary>
    /// Member order fixes the integer sent to the native side; reordering changes meaning silently.
    /// </summary>
    public enum timesys
    {
        gpst,        /* time system: gps time */
        utc,         /* utc */
        jst         /* japanese standard time */
    };

    /// <summary>
    /// Same first three values as timesys, with tow added as 3, so a cast between the two types
    /// keeps gpst, utc and jst.
    /// </summary>
    public enum timetype
    {
        gpst,        /* time system: gps time */
        utc,         /* utc */
        jst,         /* japanese standard time */
        tow          /* time of week */
    };

    public enum degform
    {
        deg,         /* latitude/longitude format = ddd.ddd */
        dms          /* latitude/longitude format = ddd mm ss.s */
    };

    /// <summary>
    /// pyl has no comment and maps to 4.
    /// </summary>
    public enum consolesol
    {
        dms,         /* lat/lon in ddd mm ss.s */
        deg,         /* lat/lon in ddd.ddd */
        xyz,         /* x/y/z-ecef */
        enu,         /* e/n/u-baseline */
        pyl
    };

    public enum soltype
    {
        forward,     /* forward */
        backward,    /* backward */
        combined     /* combined */
    };
   
    /// <summary>
    /// Values start at 1, so a default-initialised field of this type (0) matches no named member.
    /// </summary>
    public enum frequency
    {
        l1 = 1,       /* L1 */
        l1_l2,      /* L1+L2 */
        l1_l2_l5     /* L1+L2+L5 */
    };

    public enum solstatic
    {
        all,         /* all epochs */
        single     /* single epoch at inital state */
    };

    public enum solformat
    {
        llh,         /* latitude/longitude/height (WGS84) */
        xyz,         /* x/y/z-ecef */
        enu,         /* e/n/u-baseline */
        nmea         /* NMEA GGA/RMC */

    };

    /// <summary>
    /// Implicit values from 0, so rtcm2 = 0 and sp3 = 8; the order must match the native format
    /// codes.
    /// </summary>
    public enum strfmt   
    {
        rtcm2,       /* RTCM 2 */
        rtcm3,       /* RTCM 3 */
        oem4,        /* NovAtel OEMV/4 */
        oem3,        /* NovAtel OEM3 */
        ubx,         /* u-blox UBX */
        ss2,         /* NovAtel Superstar II */
        hemis,       /* Hemisphere */
        skytraq,     /* SkyTraq */
        sp3         /* SP3 */
    };

    public enum stat
    {
        off,         /* off */
        state,       /* solution status */
        residual   /* residuals */
    };

    /// <summary>
    /// Flag values, one bit each; systems combine with bitwise OR, e.g. gps | glo = 5, and the
    /// Flags attribute is absent so ToString shows the number for combinations.
    /// </summary>
    public enum navsys   
    {
        gps = 1,      /* navigation system: GPS */
        sbas = 2,     /* navigation system: SBAS */
        glo = 4,      /* navigation system: GLONASS */
        gal = 8,      /* navigation system: Galileo */
        qzs = 16,     /* navigation system: QZSS */
        comp = 32     /* navigation system: BeiDou */
    };

    public enum height
    {
        ellipsoidal,  /* ellipsoidal height */
        geodetic      /* geodetic height */
    };

    public enum geoid
    {
        intern,      /* EGM96 15x15" */
        egm96,       /* EGM96 2.5x2.5" */
        egm08_2_5,   /* EGM2008 2.5x2.5" */
        egm08_1,     /* EGM2008 1x1" */
        gsi2000     /* GSI geoid 2000 1.0x1.5" */
    };

    public enum solflag
    {
        off,         /* off */
        std,         /* RTKLIB standard */
        age_ratio_ns       /* age/ratio/ns */
    };

    public enum tropopt
    {
        off,         /* off */
        saas,        /* Saastamoinen model */
        sbas,        /* SBAS troposphere model */
        est_ztd,     /* ZTD model */
        est_ztdgrad /* ZTD+Grad model */
    };

    public enum ionoopt
    {
        off,         /* off */
        brdc,        /* broadcast model */
        sbas,        /* SBAS ionosphere model */
        dual_freq,       /* IF LC model */
        est_stec    /* L1-L2 STEC model */
    };

    public enum gloarmode
    {
        off,         /* off */
        on,          /* on */
        autocal      /* auto calibration */
    };

    /// <summary>
    /// Numbering skips 5: ntripsvr is pinned to 6 and ntripcli to 7, so ftp follows as 8 and http
    /// as 9; inserting a member before tcpcli would shift the unpinned values.
    /// </summary>
    public enum strtype
    {
        off,         /* off */
        serial,      /* serial */
        file,        /* file */
        tcpsvr,      /* TCP server */
        tcpcli,      /* TCP client */
        ntripsvr = 6,   /* NTRIP server */
        ntripcli = 7,   /* NTRIP client */
        ftp,         /* file download with FTP */
        http        /* file download with HTTP */
    };

    public enum eph
    {
        brdc ,       /* broadcast ephemeris */
        precise ,    /* precise ephemeris */
        brdc_sbas,     /* broadcast ephemeris + SBAS DGPS/DGNSS */
        brdc_ssrapc,    /* broadcast ephemeris + SSR_APC (GPS/GLO/BDS) */
        brdc_ssrcom    /* broadcast ephemeris + SSR_COM (GPS/GLO/BDS) */
    };


public enum armode
{
      off,         /* off */
      continuous,    /* continuous mode */
      instantaneous, /* instantaneous mode */
      fix_and_hold   /* fix and hold mode */
};


/// <summary>
/// fixd and stationary are used as they stand; the values run from single = 0 to ppp_stationary =
/// 7.
/// </summary>
public enum posmode
{
      single,    /* single */
      dgps,      /* DGPS/DGNSS */
      kinematic, /* kinematic */
      stationary, /* static */
      movingstation, /* moving-base */
      fixd,     /* fixed */
      ppp_kine, /* PPP-Kinematic */
      ppp_stationary /* PPP-Static */
};



/// <summary>
/// Unlike ostrfmt, members past xyz here name position sources, not output formats.
/// </summary>
public enum postype 
{
      llh,         /* lat/lon/height */
      xyz,         /* x/y/z-ecef */
      single,     /* average of single pos */
      posfile,    /* post file */
      rinexhead,  /* rinex header pos */
      rtcm  /* rtcm message pos */
};

/// <summary>
/// rover and station both equal 1, so they are the same value and ToString or Enum.GetName return
/// only one of the two names.
/// </summary>
public enum peer
{
      all = 0,     /* rover and station */
      rover = 1,   /* rover */
      station = 1, /* station */
      corr = 2     /* correction */
};

public enum timeform
{
      tow,         /* time-of-week {sow/week} */
      hms         /* hour:min:sec */
}; 


public enum ostrfmt
{
      llh,       /* lat/lon/height */
      xyz,       /* x/y/z-ecef */
      enu,       /* e/n/u-baseline */
      nmea /* NMEA-183 */
};
public enum nmeareq
{
      off,       /* off */
      latlon,    /* lat/lon */
      single      /* single-point position */
}; 

    /// <summary>
    /// The receiver's console: takes one handle from Native.getvt() and passes it by ref on every
    /// command, keeping the value that comes back. Each command sends the console's argument list,
    /// its word first, then the caller's arguments; the console's replies reach standard output.
    /// </summary>
    public class RTKRCVInterop
    {
        private delegate void Command(string[] args, int narg, ref IntPtr vt);

        private IntPtr vt = Native.getvt();

        private void Send(Command command, string word, string[] args)
        {
            string[] line = new string[args.Length + 1];
            line[0] = word;
            args.CopyTo(line, 1);
            command(line, line.Length, ref vt);
        }

        public void Start(params string[] args) => Send(Native.cmd_start, "start", args);
        public void Stop(params string[] args) => Send(Native.cmd_stop, "stop", args);
        public void Restart(params string[] args) => Send(Native.cmd_restart, "restart", args);
        public void Solution(params string[] args) => Send(Native.cmd_solution, "solution", args);
        public void Status(params string[] args) => Send(Native.cmd_status, "status", args);
        public void Satellite(params string[] args) => Send(Native.cmd_satellite, "satellite", args);
        public void Observ(params string[] args) => Send(Native.cmd_observ, "observ", args);
        public void Navidata(params string[] args) => Send(Native.cmd_navidata, "navidata", args);
        public void Stream(params string[] args) => Send(Native.cmd_stream, "stream", args);
        public void Error(params string[] args) => Send(Native.cmd_error, "error", args);
        public void Option(params string[] args) => Send(Native.cmd_option, "option", args);
        public void Set(params string[] args) => Send(Native.cmd_set, "set", args);
        public void Load(params string[] args) => Send(Native.cmd_load, "load", args);
        public void Save(params string[] args) => Send(Native.cmd_save, "save", args);
        public void Log(params string[] args) => Send(Native.cmd_log, "log", args);
        public void Help(params string[] args) => Send(Native.cmd_help, "help", args);

        /// <summary>
        /// Sets option opt to the integer of one of the public enums, e.g. posmode.kinematic sends 2.
        /// </summary>
        public void Set(string opt, Enum value) => Set(opt, Convert.ToInt32(value).ToString());

        public void Shutdown() => Native.cmd_shut();

        /// <summary>
        /// Runs the receiver as a program with C main's arguments (argv[0] its name); returns its
        /// exit status.
        /// </summary>
        public int Main(int argc, string[] argv) => Native.rcv_main(argc, argv);
    }
}
