using System;
using System.Collections;

namespace DNSBLTracker
{
	/// <summary>
	/// Orders server indexes by the number of IPs each server blacklisted, most first; servers
	/// with the same count keep index order.
	/// </summary>
	public class DescendingBLComparer : IComparer
	{
		private ServerInfoCollection m_SvrInfoColl;

		public DescendingBLComparer( ref ServerInfoCollection SvrInfoColl )
		{
			m_SvrInfoColl = SvrInfoColl;
		}

		public int Compare( object x, object y )
		{
			int iX = (int) x;
			int iY = (int) y;
			int iResult = m_SvrInfoColl[iY].m_IPInfoColl.BlacklistCount.CompareTo( m_SvrInfoColl[iX].m_IPInfoColl.BlacklistCount );
			return ( iResult != 0 ) ? iResult : iX.CompareTo( iY );
		}
	}
}
