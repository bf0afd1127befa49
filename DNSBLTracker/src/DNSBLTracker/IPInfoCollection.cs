/*
 * Holds DNSBL check results for a list of entries, plus a descriptor for a display column (name,
 * default text, width, alignment). IPInfo records a one-character status, a time and extra text,
 * and only the '+' status means blacklisted. IPInfoCollection wraps CollectionBase and rejects any
 * non-IPInfo object through its On* hooks. It finds blacklist counts and positions by scanning the
 * entries in list order.
 */
using System;
using System.Collections;

namespace DNSBLTracker
{
	public class ColumnInfo
	{
		public string m_sColName;
		public string m_sDefaultText;
		public long m_lSize;
		public System.Windows.Forms.HorizontalAlignment m_Alignment;

		public ColumnInfo( string sColName, string sDefaultText, long lSize, System.Windows.Forms.HorizontalAlignment Align )
		{
			m_sColName = sColName;
			m_sDefaultText = sDefaultText;
			m_lSize = lSize;
			m_Alignment = Align;
		} //ColumnInfo
	} //ColumnInfo

	//==================================================
	// Special for the DNSBL stuff
	public class IPInfo
	{
		public char m_cPrefix;	// + = blacklisted, - = passed, ' ' unknown
		public long	m_lTime;	// the unix time the data was found out
		public string m_sExtra;	// extra information

		public IPInfo()
		{
			InitializeInfo();
		} //IPInfo

		public IPInfo( char cPrefix, long lTime, string sExtra )
		{
			InitializeInfo();
			SetValues( cPrefix, lTime, sExtra );
		} //IPInfo

		public void InitializeInfo()
		{
			// This is the "unknown" state. ResetIPTimes reuses it so that entries keep their list
			// positions but lose their status, time and extra text.
			m_cPrefix = ' ';
			m_lTime = 0;
			m_sExtra = "";	
		} //InitializeInfo

		public void SetValues( char cPrefix, long lTime, string sExtra )
		{
			m_cPrefix = cPrefix;
			m_lTime = lTime;
			m_sExtra = sExtra;
		} //SetValues

		public bool IsBlacklisted
		{ 
			get
			{
				// Only '+' counts as blacklisted, so '-' (passed) and ' ' (unknown) both give
				// false.
				if ( m_cPrefix == '+' )
					return true;
				return false;
			} //get
		} //IsBlacklisted 
	} //IPInfo

	public class IPInfoCollection : System.Collections.CollectionBase
	{
		public IPInfoCollection()
		{
		} //IPInfoCollection

		public IPInfo this[ int index ]
		{
			get
			{
				return ( IPInfo )( List[index] );
			} //get

			set
			{
				List[index] = value;
			} //set
		} //this

		public int Add( IPInfo value )
		{
			return( List.Add( value ) );
		} //Add
                    
		public int IndexOf( IPInfo value )
		{
			return( List.IndexOf( value ) );
		} //IndexOf
                    
		public void Insert( int index, IPInfo value )
		{
			List.Insert( index, value );
		} //Insert
                    
		public void Remove( IPInfo value )
		{
			List.Remove( value );
		} //Remove
                    
		public bool Contains( IPInfo value )
		{
			// If value is not of type IPInfo, this will return false.
			return( List.Contains( value ) );
		} //Contains
                    
		protected override void OnInsert( int index, Object value )
		{
			// The check compares exact runtime types, so an object of a class derived from IPInfo
			// is rejected as well.
			if ( value.GetType() != Type.GetType( "DNSBLTracker.IPInfo" ) )
				throw new ArgumentException( "value must be of type IPInfo.", "value"  );
		} //OnInsert
                    
		protected override void OnRemove( int index, Object value )
		{
			if ( value.GetType() != Type.GetType( "DNSBLTracker.IPInfo" ) )
				throw new ArgumentException( "value must be of type IPInfo.", "value"  );
		} //OnRemove

		protected override void OnSet( int index, Object oldValue, Object newValue )
		{
			if ( newValue.GetType() != Type.GetType( "DNSBLTracker.IPInfo" ) )
				throw new ArgumentException( "newValue must be of type IPInfo.", "newValue"  );
		} //OnSet
                    
		protected override void OnValidate( Object value )
		{
			if ( value.GetType() != Type.GetType( "DNSBLTracker.IPInfo" ) )
				throw new ArgumentException( "value must be of type IPInfo." );
		} //OnValidate

		public void ResetIPTimes()
		{
			// InitializeInfo changes each object in place without adding or removing items, so the
			// enumeration over List is not disturbed.
			foreach ( IPInfo BLInfo in List )
				BLInfo.InitializeInfo();
		} //ResetIPTimes

		public int BlacklistCount
		{ 
			get
			{
				int i = 0;
				foreach( IPInfo BLInfo in List )
				{
					if ( BLInfo.IsBlacklisted == true )
						i++;
				} //foreach
				return i;
			} //get
		} //BlacklistCount 

		public int[] GetBLIndices()
		{
			// Counting first lets the array be sized exactly. When nothing is blacklisted, the
			// method returns null rather than an empty array, so callers must check for null.
			int i = BlacklistCount;
			int[] iResults = null;
			if ( i > 0 )
			{
				iResults = new int[ i ];
				int x = 0, iCount = List.Count;
				IPInfo BLInfo = null;
				// The x bound ends the scan once every slot is filled. For example, statuses '+',
				// '-', '+' give a count of 2 and indices {0, 2}.
				for ( i = 0; i < iCount && x < iResults.Length; i++ )
				{
					BLInfo = ( IPInfo )( List[i] );
					if ( BLInfo.IsBlacklisted == true )
					{
						iResults[x] = i;
						x++;
					} //if
				} //for
			} //if > 0
			return iResults;
		} //GetBLIndices
	} //IPInfoCollection
} //DNSBLTracker
