/*
 * Runs DNSBL lookups on a background operation from CMS.AsyncUtils, checking every IP in m_IPArr
 * against each name in m_DNSBLArr, one DNSBL at a time. Progress, results, errors and completion
 * leave the worker only through its events. Each event is raised by a small On... helper that
 * passes its arguments to FireAsync under a lock on the worker. m_iDNSIndex and m_iIPIndex set
 * where the walk begins, so a caller can resume a run. The walk stops at the first failed query or
 * at a cancel request.
 */
using System;
using System.ComponentModel;
using CMS.AsyncUtils;


/// <summary>
/// Summary description for MMSWorker.
/// </summary>
public sealed class MMSWorker : CMS.AsyncUtils.AsyncOperation
{
    public delegate void QryDoneDelegate( string sSummary );
    public event QryDoneDelegate QryDoneCallBack;

    public delegate void UpdStatusDelegate(string sStatus);
    public event UpdStatusDelegate UpdStatusCallBack;

    public delegate void UpdIPStartDelegate(int iDNSIndex, int iIPIndex);
    public event UpdIPStartDelegate UpdIPStartCallBack;

    public delegate void UpdQueryDelegate(
        int iDNSIndex, int iIPIndex,
        string sInfo, string sTiming);
    public event UpdQueryDelegate UpdQueryCallBack;

    public delegate void PrRBLExceptionDelegate(string sText);
    public event PrRBLExceptionDelegate PrRBLExceptionCallBack;

    public string[] m_DNSBLArr;
    public string[] m_IPArr;
    /// <summary>
    /// Holds only the DNSBL being queried; CreateSingleServerObjectArray builds it for each DNSBL
    /// and DoQueries clears it when the walk ends.
    /// </summary>
    public System.Array m_ServerObjArr;
    public int m_iDNSIndex;
    public int m_iIPIndex;
    

    public MMSWorker(ISynchronizeInvoke iSI, 
        string[] DNSBLArr, string[] IPArr) : base(iSI)
    {
        m_DNSBLArr = DNSBLArr;
        m_IPArr = IPArr;
        m_iDNSIndex = 0;
        m_iIPIndex = 0;
    }

    private void CreateSingleServerObjectArray(int iDNSIndex)
    {
        // The engine takes its server list as an array of objects, so each DNSBL name is wrapped
        // in a one-element array.
        m_ServerObjArr = Array.CreateInstance( typeof(System.Object), 1);
        m_ServerObjArr.SetValue( m_DNSBLArr[iDNSIndex], 0 ); 
    }

    private void OnDone( string sSummary )
    {
        lock (this)
        {
            FireAsync( QryDoneCallBack, new object[] { sSummary } );
        }

    }

    private void OnUpdStatus(string sStatus)
    {
        lock (this)
        {
            FireAsync( UpdStatusCallBack, new object[] { sStatus } );
        }

    }

    private void OnUpdIPStart(int iDNSIndex, int iIPIndex)
    {
        lock (this)
        {
            FireAsync( 
                UpdIPStartCallBack, 
                new object[] { iDNSIndex, iIPIndex } );
        }

    }

    /// <param name="iDNSIndex">0-based index into list of dns names</param>
    /// <param name="iIPIndex">0-based index into list of ip addrs</param>
    private void OnUpdQuery(int iDNSIndex, int iIPIndex, 
        string sInfo, string sTiming)
    {
        lock (this)
        {
            FireAsync( 
                UpdQueryCallBack, 
                new object[] { iDNSIndex, iIPIndex, sInfo, sTiming } );
        }

    }

    private void OnPrRBLException(string sText)
    {
        lock (this)
        {
            FireAsync( PrRBLExceptionCallBack, new object[] { sText } );
        }
    }

    /// <summary>
    /// Query a single ip address against all of the servers in the list.
    /// 
    /// </summary>
    /// <param name="sIP">ip address, e.g. "203.0.113.167"</param>
    /// <param name="bFound">true if found on *any* server</param>
    /// <param name="sInfo">server where found or error string</param>
    /// <returns>true if success, else false if error</returns>
    public bool QueryIP(string sIP, ref bool bFound, 
        ref string sInfo, ref string sTimingInfo)
    {
        bool bSuccess = true;

        // Lookup takes its query and result as objects, so the strings are held in object
        // variables; sResult starts empty so the catch can still format it.
        object sQRY = sIP;
        object sResult = "";

        dnsblLib.EngineClass BM = new dnsblLib.EngineClass();
        BM.StopOnFirstFound = false;

        try
        {
            // On an exception, sInfo takes its error text. Only an "ERROR:" result counts as a
            // failure.
            bFound = BM.Lookup( m_ServerObjArr, sQRY, ref sResult);
            sInfo = (string) sResult;
            sTimingInfo = (string) (object) BM.TimingInfo;
        }
        catch ( System.Exception ex )
        {
            string sResStr = (string) sResult;
            string sTimesStr = (string) (object) BM.TimingInfo;
            string sData = string.Format(
                "MMS QueryIP Exception: Info={0}, Timing={1}, {2}", 
                sResStr, sTimesStr, ex.Message);
            OnPrRBLException( sData );
            sInfo = "ERROR: " + ex.Message;
        }

        GC.Collect();

        // A result starting with "ERROR:", whether from the engine or from the catch above, makes
        // QueryIP return false, which ends the walk in DoQueries.
        if (sInfo.IndexOf("ERROR:") == 0)
        {
            bSuccess = false;
        }

        return bSuccess;
    }


    /// <summary>
    /// Walk the list of ips and dns servers.
    /// </summary>
    private void DoQueries()
    {
        if (!CancelRequested)
        { 
            try
            {
                string sInfo = "";
                string sTimingInfo = "";
                bool bFound = false;

                bool bSuccess = true;

                int iIPItemCount  = m_IPArr.GetLength(0);
                int iDNSItemCount = m_DNSBLArr.GetLength(0);
                bool bCancelled = false;

                // An index past the end restarts from the first DNSBL; an index equal to the count
                // skips the loop and reports "Done." at once.
                if ( m_iDNSIndex > iDNSItemCount )
                {
                    m_iDNSIndex = 0;
                }

                for (
                    int iDNSIndex = m_iDNSIndex; 
                    bSuccess == true 
                    && iDNSIndex < iDNSItemCount 
                    && bCancelled == false; 
                    iDNSIndex++)
                {
                    CreateSingleServerObjectArray(iDNSIndex);

                    // Only the first DNSBL of a run resumes at m_iIPIndex, and each later one
                    // starts from the first IP. For example, with m_iDNSIndex 1 and m_iIPIndex 3,
                    // DNSBL 1 covers IPs 3 onward and DNSBL 2 covers all of them.
                    if ( iDNSIndex > m_iDNSIndex )
                    {
                        m_iIPIndex = 0;
                    }

                    if ( m_iIPIndex > iIPItemCount )
                    {
                        m_iIPIndex = 0;
                    }

                    for (
                        int iIPIndex = m_iIPIndex; 
                        bSuccess == true && iIPIndex < iIPItemCount;
                        iIPIndex++)
                    {
                        // Cancellation is checked before each IP; it breaks the inner loop, and
                        // bCancelled then ends the outer one.
                        if (CancelRequested)
                        {
                            bCancelled = true;
                            break;
                        }

                        string sIP = m_IPArr[iIPIndex];

                        // Listeners get the (DNSBL index, IP index) pair before the query and the
                        // result with its timing after it; a failed query sends no result event.
                        OnUpdIPStart(iDNSIndex, iIPIndex);

                        bSuccess = QueryIP(
                            sIP, ref bFound, 
                            ref sInfo, ref sTimingInfo);

                        if (bSuccess)
                        {
                            OnUpdQuery( iDNSIndex, iIPIndex, 
                                sInfo, sTimingInfo );
                        }

                    }
                }

                // A cancelled run with no failure raises no done event, while any failed query
                // reports "ERROR!".
                if (bSuccess)
                {
                    if ( !bCancelled )
                    {
                        OnDone("Done.");
                    }
                }
                else
                {
                    OnDone("ERROR!");
                }

            }
            catch(Exception ex)
            {
                // An exception here is reported through PrRBLExceptionCallBack, and no done event
                // follows.
                OnPrRBLException( ex.Message );
            }
            finally
            {
                m_ServerObjArr = null;
            }
        }

    }

    /// <summary>
    /// Runs the walk, then, if a cancel was requested, acknowledges it to the base class.
    /// </summary>
    protected override void DoWork()
    {
        DoQueries();
        if (CancelRequested)
        {
            AcknowledgeCancel();
        }
    }

}
