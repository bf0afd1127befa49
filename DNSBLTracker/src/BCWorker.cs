using System;
using System.ComponentModel;
using System.Collections.Specialized;
using CMS.AsyncUtils;
using CMS.Utils;
using DNSBLTracker;

/// <summary>
/// Initial async worker to run the Legacy BC tests.
/// </summary>
public sealed class BCWorker : CMS.AsyncUtils.AsyncOperation
{
	// async callbacks
	public delegate void DoneDelegate(string sSummary);
	public event DoneDelegate DoneCallBack;

	public delegate void UpdStatusDelegate(string sStatus);
	public event UpdStatusDelegate UpdStatusCallBack;

	public delegate void PrRBLExceptionDelegate(string sText);
	public event PrRBLExceptionDelegate PrRBLExceptionCallBack;

	//----------------
	public ServerInfoCollection m_SvrInfoColl;

	// If there are k DNSBL servers to check,
	//  create C(k, n) combinations
	public int m_iN;
	/// <summary>
	/// Maps a position among checked servers to its index in m_SvrInfoColl; combos use checked
	/// positions, e.g. checked servers 0,3,5 map position 1 to 3.
	/// </summary>
	public int[] m_CheckedIndexArr;

	// ComboSet
	public int m_iTotCombinations = 0;
	public StringCollection m_sComboColl = null;
	public int[] m_ComboIndexArr;

	public StringCollection m_sBestComboColl;

	//----------------

	public BCWorker(ISynchronizeInvoke iSI, ref ServerInfoCollection SvrInfoColl) : base (iSI)
	{
		m_SvrInfoColl = SvrInfoColl;

		m_iN = 0;
		m_sComboColl = null;
		m_iTotCombinations = 0;
		m_sBestComboColl = new StringCollection();
	}

	private void OnDone (string sSummary)
	{
		lock (this)
		{
			if (DoneCallBack != null)
				FireAsync (DoneCallBack, new object[]{ sSummary });
		}
	}

	private void OnUpdStatus (string sStatus)
	{
		lock (this)
		{
			if (UpdStatusCallBack != null)
				FireAsync (UpdStatusCallBack, new object[]{ sStatus });
		}
	}

	private void OnPrRBLException (string sText)
	{
		lock (this)
		{
			if (PrRBLExceptionCallBack != null)
				FireAsync (PrRBLExceptionCallBack, new object[]{ sText });
		}
	}

	//======================================

	private void PrepareCheckedIndexArray() 
	{
		// iK = number of servers checked
		m_iN = m_SvrInfoColl.CheckedCount;

		// create an array of iK elements
		m_CheckedIndexArr = new int[m_iN];

		int j = 0;

		// populate index of checked servers
		int iCnt = m_SvrInfoColl.Count;
		for ( int i = 0; i < iCnt; i++ ) 
		{
			ServerInfo svrInfo = m_SvrInfoColl[i];
			if ( svrInfo.m_bChecked ) 
			{
				// Assumes CheckedCount matches the m_bChecked flags; otherwise this overruns or
				// leaves zero entries.
				m_CheckedIndexArr[j++] = i;
			}
		}
	}

	private int MapToSvrCollIndex(int iCheckedIndex) 
	{
		int iRet = m_CheckedIndexArr[iCheckedIndex];
		return( iRet );		
	}

	/// <summary>
	/// Counts IPs listed by at least one server in the combo, e.g. two servers listing {A,B} and
	/// {B,C} give 3.
	/// </summary>
	private long ScanServerResults(int[] iComboArr) 
	{
		long lBLCount = 0;

		// less comparing; the number of elems in the combo array:
		int iElemCnt = iComboArr.GetLength(0);

		int iIndex = this.MapToSvrCollIndex(iComboArr[0]);
		ServerInfo svrInfo = m_SvrInfoColl[iIndex];

		// the count of has results is same as the index array
		// assumes all have been queried:
		int iResultCnt = svrInfo.m_IPInfoColl.Count;
		for ( int i = 0; i < iResultCnt; i++ ) 
		{

			bool bFoundInOne = false;

			// loop across each element in iComboArr
			for ( int j = 0; j < iElemCnt && !bFoundInOne; j++ ) 
			{
				int iIndex2 = MapToSvrCollIndex(iComboArr[j]);
				ServerInfo svrInfo2 = m_SvrInfoColl[iIndex2];

				IPInfo ipInfo = svrInfo2.m_IPInfoColl[i];

				bFoundInOne = ipInfo.IsBlacklisted;
			}

			if ( bFoundInOne ) 
			{
				lBLCount++;
			}
		}

		return( lBLCount );
	}

	private int DetermineBestCombination(ref long lHighestBL) 
	{
		int iRet = 0;
		long lCurrBL = 0;

		lHighestBL = 0;

		for ( int i = 0; i < m_iTotCombinations; i++ ) 
		{

			// 1 - get array of combo items in string form
			string sCombo = m_sComboColl[i];

			// parse string into array of ints
			int[] iCombo = Combinatorics.ParseComboAsInts(sCombo);

			// count the blacklisted results of this combo
			lCurrBL = ScanServerResults(iCombo);

			// compare highest result with prior results
			if ( lCurrBL > lHighestBL ) 
			{
				lHighestBL = lCurrBL;
				iRet = i;
			}
		}

		return( iRet );
	}

	private void RecordFindings(int iComboIndex, long lTotBLCount) 
	{
		int[] iCombo = Combinatorics.ParseComboAsInts(m_sComboColl[iComboIndex]);

		int iCnt = iCombo.GetLength(0);

		string sSvrIndexes = "";
		for ( int i = 0; i < iCnt; i++ ) 
		{
			int iSvrIndex = this.MapToSvrCollIndex(iCombo[i]);
			sSvrIndexes += iSvrIndex.ToString();
			sSvrIndexes += ",";
		}

		// strip off last comma
		sSvrIndexes = sSvrIndexes.TrimEnd(",".ToCharArray());

		// store the raw combo string
		// store the svr check indexes: 0,3,5
		// store the BL count: 1025
		string sCombo = string.Format("{0}|{1}|{2}", m_sComboColl[iComboIndex], sSvrIndexes, lTotBLCount.ToString());
		m_sBestComboColl.Add(sCombo);
	}

	private void Process() 
	{

		if (CancelRequested)
			return;

		try 
		{

			bool bCanceled = false;

			this.OnUpdStatus ("Processing results...");
			this.PrepareCheckedIndexArray();

			// One best combination is recorded per combo size from 1 to m_iN, so m_sBestComboColl
			// ends with m_iN entries unless cancelled.
			for ( int i = 1; i <= m_iN && !bCanceled; i++ ) 
			{

				if (CancelRequested) 
				{
					bCanceled = true;
					break;
				}

				// populate combo array
				m_sComboColl = new StringCollection();
				// The combination count grows as C(m_iN, i), peaking near i = m_iN/2, so the total
				// work is about 2^m_iN scans.
				m_iTotCombinations = Combinatorics.nCr(m_iN, i, ref m_sComboColl);

				string sStatus = string.Format("Processing: nCr({0}, {1}) Count={2}...", m_iN, i, m_iTotCombinations);
				this.OnUpdStatus (sStatus);

				long lTotBLCount = 0;

				// determine which of the combos has highest results
				int iComboIndex = this.DetermineBestCombination(ref lTotBLCount);

				this.RecordFindings(iComboIndex, lTotBLCount);
			}

			if ( !bCanceled ) 
			{
				OnDone("Completed");
			}

		}
		catch(Exception x) 
		{
			// Errors are reported through the callback, not rethrown, and OnDone is not raised
			// afterwards.
			string s = string.Format("BC calculations encountered a problem: {0}", x.Message);
			this.OnPrRBLException(s);
		}

	}

	protected override void DoWork()
	{
		this.Process();

		// Cancellation is acknowledged after Process returns, including when it stopped partway.
		if ( CancelRequested ) 
		{
			AcknowledgeCancel();
		}
	}

}
