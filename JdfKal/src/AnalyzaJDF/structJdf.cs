/*
 * Enumerations and small records for JDF time codes and marking texts.
 */
namespace JdfKal.AnalyzaJDF
{
    /// <summary>
    /// Each value is a separate bit, so codes combine into one mask; for example HC1 with HC3 gives
    /// 5.
    /// </summary>
    public enum TCHC
    {
        TCHC_HC1 = 1,
        TCHC_HC2 = 2,
        TCHC_HC3 = 4,
        TCHC_HC4 = 8,
        TCHC_HC5 = 16,
        TCHC_HC6 = 32,
        TCHC_HC7 = 64,
        TCHC_HCX = 128,
        TCHC_HCH = 256
    }

    public enum TCTC
    {
        TCTC_RUNS = 1,
        TCTC_RUNS_ALSO = 2,
        TCTC_RUNS_ONLY = 3,
        TCTC_RUNSNOT = 4,
        TCTC_RUNS_ODDWEEKS = 5,
        TCTC_RUNS_EVENWEEKS = 6,
        TCTC_RUNS_ODDWEEKS_FROMTO = 7,
        TCTC_RUNS_EVENWEEKS_FROMTO = 8
    }

    public struct PKOD
    {
        public int index;
        public char oznacenie;
        public string text;
    }

    /// <summary>
    /// Pairs a time-code kind with the date range it applies to.
    /// </summary>
    public struct TC_REC
    {
        public TCTC type;
        public System.DateTime DateFrom;
        public System.DateTime DateTo;

        public TC_REC(TCTC _type, System.DateTime _DateFrom, System.DateTime _DateTo)
        {
            type = _type;
            DateFrom = _DateFrom;
            DateTo = _DateTo;
        }
    }

    public struct TEXT_CKOD
    {
        public string oznacenie;
        public string text;
    }

    public enum PreferenciaTyp
    {
        CasKody,
        SpojDat
    }
}
