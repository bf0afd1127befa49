/*
 * Times a query pass and formats its duration. Start records the start time and clears the per-run
 * results. Pause adds the time since the last Start to a saved span. Stop adds that saved span to
 * the current run, then derives a "Xm Ys" string, the whole seconds and the average seconds per
 * IP. Reset clears both the saved and the per-run values.
 */
using System;

namespace DNSBLTracker
{
    public class QueryStats
    {
        public bool     m_bCompleted;
        public DateTime m_dtStart;
        public DateTime m_dtEnd;
        public long     m_lDuration;
        public float    m_fAvgQryTime;
        public int      m_iTotalIPs;
        public string   m_sDuration;
        public TimeSpan m_TSpan;
        public int      m_iBlacklistCount;

        public TimeSpan m_SavedTSpan;
        public DateTime m_dtSavedStart;
        public bool     m_bSavedStart;

        public QueryStats()
        {
            InitializeSavedValues();
            Initialize();
        }

        public void Initialize()
        {
            m_bCompleted    = false;
            m_lDuration     = 0;
            m_fAvgQryTime   = (float) 0.0;
            m_iTotalIPs     = 1;
            m_sDuration     = "";
        }

        public void InitializeSavedValues()
        {
            DateTime dtT    = DateTime.Now;
            // Subtracting a time from itself yields a zero TimeSpan, so the saved span starts
            // empty.
            m_SavedTSpan    = dtT - dtT;
            m_dtSavedStart  = dtT;
            m_bSavedStart   = false;
            m_iBlacklistCount = 0;
        }

        public void Start()
        {
            Initialize();
            m_dtStart       = DateTime.Now;
            m_dtEnd         = DateTime.Now;
        }

        public void Stop(int iTotalIPs)
        {
            m_bCompleted    = true;
            m_dtEnd         = DateTime.Now;
            m_TSpan         = m_dtEnd - m_dtStart;
            m_iTotalIPs     = iTotalIPs;
            // Once Pause has run, the time saved before the pause counts toward this total.
            TimeSpan tsT    = m_bSavedStart 
                ? m_TSpan + m_SavedTSpan : m_TSpan;
            // Hours fold into minutes, so a span of 1h 2m 5s gives "62m 5s" and m_lDuration 3725,
            // and over 50 IPs an average of 74.5 seconds.
            string sMinStr  = string.Format("{0}m", 
                                ( tsT.Hours * 60 ) + tsT.Minutes );
            string sSecStr  = string.Format("{0}s", tsT.Seconds);
            m_sDuration     = string.Format("{0} {1}", sMinStr, sSecStr);
            m_lDuration     = ( tsT.Hours * 60 * 60 )
                              + ( tsT.Minutes * 60 ) + tsT.Seconds;
            m_fAvgQryTime   = ((float) m_lDuration) / ((float) m_iTotalIPs);
        }

        public void Pause()
        {
            // Only the first pause records the original start time, and later pauses keep it.
            if ( !m_bSavedStart )
            {
                m_dtSavedStart  = m_dtStart;
                m_bSavedStart   = true;
            }

            m_dtEnd         = DateTime.Now;
            m_SavedTSpan    += m_dtEnd - m_dtStart;
        }


        public void Reset()
        {
            InitializeSavedValues();
            Initialize();
        }
    }
}
