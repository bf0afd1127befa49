/*
 * Runs one lookup of m_sIP against the single DNSBL m_sDNS on a background operation from
 * CMS.AsyncUtils. DoQuery stores the engine's found flag, result text, timing text and a tick
 * count parsed from the timing in public fields. It then raises QryDoneCallBack with a found or
 * not-found summary, so a handler can read those fields when the event arrives. Exceptions go to
 * PrRBLExceptionCallBack instead, with no done event.
 */
using System;
using System.ComponentModel;
using CMS.AsyncUtils;


public sealed class MultiQryWorker : CMS.AsyncUtils.AsyncOperation
{
    public delegate void QryDoneDelegate( string sSummary );
    public event QryDoneDelegate QryDoneCallBack;

    public delegate void UpdStatusDelegate(string sStatus);
    public event UpdStatusDelegate UpdStatusCallBack;

    public delegate void PrRBLExceptionDelegate(string sText);
    public event PrRBLExceptionDelegate PrRBLExceptionCallBack;

    public int m_iDNSIndex;
    public string m_sDNS;
    public string m_sIP;
    public string m_sInfo;
    public string m_sTiming;
    public long m_lTickCount;
    public bool m_bDone;
    public bool m_bFound;
    public bool m_bError;

    public MultiQryWorker(ISynchronizeInvoke iSI, string sDNS, string sIP ) : base(iSI)
    {
        m_sDNS = sDNS;
        m_sIP = sIP;
        m_iDNSIndex = 0;
        m_lTickCount = 0;
        m_bDone = false;
        m_bFound = false;
        m_bError = false;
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

    private void OnPrRBLException(string sText)
    {
        lock (this)
        {
            FireAsync( PrRBLExceptionCallBack, new object[] { sText } );
        }
    }

    /// <summary>
    /// Query a single ip address against a single dns server.
    /// </summary>
    private void DoQuery()
    {
        if ( !CancelRequested )
        { 
            try
            {
                string sInfo    = "";
                string sTimeInfo = "";

                dnsblLib.EngineClass BM = new dnsblLib.EngineClass();

                // A cancel requested after the engine is created returns without raising any
                // event.
                if ( CancelRequested )
                {
                    return;
                }

                object sServer = m_sDNS;
                object sQRY = m_sIP;
                object sResult = sInfo;
                object sTiming = sTimeInfo;

                m_bFound = BM.Query(sServer, sQRY, ref sResult, ref sTiming );

                m_sInfo = (string) sResult;
                m_sTiming = (string) sTiming;

                // The numeric part after the marker character becomes m_lTickCount. For example,
                // "+250(x)" parses to 250, and "$8000" with no parenthesis parses to 8000.
                if ( m_sTiming != "" )
                {
                    // Only timing text that starts with one of these five marker characters is
                    // parsed; otherwise m_lTickCount keeps its previous value, 0 after
                    // construction.
                    if (  
                        m_sTiming[0] == '+' ||
                        m_sTiming[0] == '-' ||
                        m_sTiming[0] == '!' ||
                        m_sTiming[0] == '~' ||
                        m_sTiming[0] == '$' )
                    {
                        int iLenOfNumericString;
                        int iOpenParenIndex = m_sTiming.IndexOf( '(' );
                        if ( iOpenParenIndex >= 0 )
                        {
                            iLenOfNumericString = iOpenParenIndex;
                        }
                        else
                        {
                            iLenOfNumericString = m_sTiming.Length;
                        }
                        // Substring skips the marker: for "+250(x)" the parenthesis is at index 4,
                        // so 3 characters taken from index 1 give "250". A non-numeric part makes
                        // Convert.ToInt32 throw, and the catch reports it.
                        string sTimeStr = m_sTiming.Substring(1, iLenOfNumericString - 1 );
                        m_lTickCount = Convert.ToInt32( sTimeStr );
                    }
                }

                // An "ERROR:" result counts as not found and sets m_bError, so the summary reads
                // "Done. NOT found." and the handler must check m_bError to tell the two apart.
                if (m_sInfo.IndexOf("ERROR:") == 0)
                {
                    m_bFound = false;
                    m_bError = true;
                }

                if ( m_bFound )
                {
                    OnDone("Done. Found.");
                }
                else
                {
                    OnDone("Done. NOT found.");
                }

            }
            catch(Exception ex)
            {
                OnPrRBLException( ex.Message );
            }
        }

    }

    /// <summary>
    /// Runs the single query, then, if a cancel was requested, acknowledges it to the base class.
    /// </summary>
    protected override void DoWork()
    {
        DoQuery();

        if (CancelRequested)
        {
            AcknowledgeCancel();
        }
    }

}
