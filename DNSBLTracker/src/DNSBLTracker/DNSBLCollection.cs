/*
 * Keeps a typed list of DNS blocklist names, each paired with a checked flag, on top of
 * CollectionBase. The override hooks reject anything whose runtime type is not exactly DNSBLInfo,
 * DeepCopy clones entries one by one, and ReadFromFile fills the list from a text file with one
 * name per line.
 */
using System;
using System.Collections;


namespace DNSBLTracker
{
	public class DNSBLInfo
	{
		public string 		m_sDNSBL;
		public bool			m_bChecked;

		public DNSBLInfo()
		{
			InitializeInfo();
		}

		public DNSBLInfo( DNSBLInfo SrcInfo )
		{
			InitializeInfo();
			SetValues( SrcInfo );
		}

		public DNSBLInfo( string sDNSBL, bool bChecked )
		{
			InitializeInfo();
			SetValues( sDNSBL, bChecked );
		}

		public void InitializeInfo()
		{
			m_sDNSBL = "";
			// New entries start checked, including every entry read from a file.
			m_bChecked = true;
		}

		public void SetValues( DNSBLInfo SrcInfo )
		{
			m_sDNSBL = SrcInfo.m_sDNSBL;
			m_bChecked = SrcInfo.m_bChecked;
		}

		public void SetValues( string sDNSBL, bool bChecked )
		{
			m_sDNSBL = sDNSBL;
			m_bChecked = bChecked;
		}
	}

	public class DNSBLCollection : System.Collections.CollectionBase
	{
		// Constructor
		public DNSBLCollection()
		{
		}

		public DNSBLCollection( DNSBLCollection SrcColl )
		{
			DeepCopy( SrcColl );
		}

		/// <summary>
		/// Appends clones to whatever is already held rather than clearing first, and returns how
		/// many were added.
		/// </summary>
		public int DeepCopy( DNSBLCollection SrcColl )
		{
			int				i = 0;
			DNSBLInfo		dnsblInfo;

			foreach ( DNSBLInfo info in SrcColl )
			{
				dnsblInfo = new DNSBLInfo( info );

				Add( dnsblInfo );
				i++;
			}
			return( i );
		}

		// Default Property
		public DNSBLInfo this[int index]
		{
			get
			{
				return (DNSBLInfo)List[index]; 
			}
			set
			{
				List[index] = value;
			}
		} 

		public int Add( DNSBLInfo value )
		{ 
			return List.Add( value );
		}
		
		public int IndexOf( DNSBLInfo value )
		{
			return List.IndexOf(value);
		}

		public void Insert( int index, DNSBLInfo value )
		{ 
			List.Insert( index, value );
		}

		public void Remove( DNSBLInfo value )
		{ 
			List.Remove( value );
		}
		
		public bool Contains( DNSBLInfo value )
		{ 
			return List.Contains( value );
		}

		protected override void OnInsert( int index, Object value )
		{ 
			// Exact type comparison, so a subclass of DNSBLInfo is rejected as well.
			if (value.GetType() != System.Type.GetType("DNSBLTracker.DNSBLInfo")) 
				throw new ArgumentException("value must be of type DNSBLInfo.", "value");
		}

		protected override void OnRemove( int index, Object value )
		{ 
			if (value.GetType() != System.Type.GetType("DNSBLTracker.DNSBLInfo")) 
				throw new ArgumentException("value must be of type DNSBLInfo.", "value");
		}

		protected override void OnSet( int index, Object oldValue, Object newValue )
		{ 
			if (newValue.GetType() != System.Type.GetType("DNSBLTracker.DNSBLInfo")) 
				throw new ArgumentException("newValue must be of type DNSBLInfo.", "newValue");
		}

		protected override void OnValidate( Object value )
		{ 
			if (value.GetType() != System.Type.GetType("DNSBLTracker.DNSBLInfo")) 
				throw new ArgumentException("value must be of type DNSBLInfo.");
		}

		public int ReadFromFile( string sPath, int iLimit )
		{
			int					iRetVal = 0;
			string				sLine = "";

			// Existing entries are dropped before reading, even if the file then fails to open.
			Clear();

			try
			{
				System.IO.StreamReader		sr = System.IO.File.OpenText( sPath );

				// -1 means no practical limit; other values cap the number of entries added, not
				// the number of lines read.
				if ( iLimit == -1 )
					iLimit = 99999;		// arbitrary large number

				while ( ((sLine = sr.ReadLine()) != null ) && ( iRetVal < iLimit ) )
				{
					sLine = sLine.Trim();

					// Blank lines and lines starting with '#' after trimming are skipped as
					// comments and do not count toward the limit.
					if ( sLine != "" && sLine[0] != '#' )
					{
						try
						{
							DNSBLInfo				info = new DNSBLInfo( sLine, true );

							Add( info );
							iRetVal++;
						}
						catch ( Exception )
						{
						}
					}
				}

				sr.Close();
			}
			catch ( Exception )
			{
			}

			// Any I/O error is swallowed; the return value is the count added before the failure,
			// so a missing file yields 0 and an empty list.
			return( iRetVal );
		}
	}
}
