using System;
using System.Collections.Generic;

namespace DNSBLTracker
{
    /// <summary>
    /// One of the user's mail servers: its name, its IP address (the one looked up in the
    /// DNSBLs), a description, whether it is queried, and whether the last pass found it listed.
    /// </summary>
    public class MailServerInfo
    {
        public string m_sServerName;
        public string m_sIP;
        public string m_sDesc;
        public bool m_bChecked;
        public bool m_bBlacklisted;

        public MailServerInfo()
        {
            m_sServerName = "";
            m_sIP = "";
            m_sDesc = "";
            m_bChecked = true;
            m_bBlacklisted = false;
        }

        public MailServerInfo( MailServerInfo SrcInfo )
            : this( SrcInfo.m_sServerName, SrcInfo.m_sIP, SrcInfo.m_sDesc, SrcInfo.m_bChecked )
        {
            m_bBlacklisted = SrcInfo.m_bBlacklisted;
        }

        public MailServerInfo( string sServerName, string sIP, string sDesc, bool bChecked )
        {
            m_sServerName = sServerName;
            m_sIP = sIP;
            m_sDesc = sDesc;
            m_bChecked = bChecked;
            m_bBlacklisted = false;
        }
    }

    // The CollectionBase class is an abstract class that you can use
    // to create strongly typed collections
    public class MailServerCollection : System.Collections.CollectionBase
    {
        /// <summary>
        /// Creates an empty collection; items are added through Add, Insert or DeepCopy.
        /// </summary>
        public MailServerCollection()
        {
        }

        /// <summary>
        /// Copy constructor.
        /// </summary>
        public MailServerCollection( MailServerCollection SrcColl )
        {
            // Each source item is copied through the MailServerInfo copy constructor, so the new
            // collection does not share item objects with SrcColl.
            DeepCopy( SrcColl );
        }

        /// <summary>
        /// Adds a copy of each item of the source collection.
        /// </summary>
        /// <param name="SrcColl">Source collection</param>
        /// <returns>Number of items copied</returns>
        public int DeepCopy( MailServerCollection SrcColl )
        {
            // Items are appended after any already present; this method does not clear the
            // collection first.
            int count = 0;
            MailServerInfo NewVal;
            foreach ( MailServerInfo OldVal in SrcColl )
            {
                NewVal = new MailServerInfo( OldVal );
                Add( NewVal );
                count++;
            }
            return count;
        }

        /// <summary>
        /// "Default Indexer." It takes an index and returns an item from
        /// the collection.
        /// </summary>
        public MailServerInfo this[int index]
        {
            // The cast holds because OnValidate admits only MailServerInfo items.
            get { return ( ( MailServerInfo ) List[index] ); }
            set { List[index] = value; }
        }

        public int Add( MailServerInfo value )
        {
            return ( List.Add( value ) );
        }

        public int IndexOf( MailServerInfo value )
        {
            return ( List.IndexOf( value ) );
        }

        public void Insert( int index, MailServerInfo value )
        {
            List.Insert( index, value );
        }

        public void Remove( MailServerInfo value )
        {
            List.Remove( value );
        }

        public bool Contains( MailServerInfo value )
        {
            return ( List.Contains( value ) );
        }

        /// <summary>
        /// Called from CollectionBase class.
        /// </summary>
        protected override void OnInsert( int index, Object value )
        {
            // The match is on the exact type, so a subclass of MailServerInfo is also rejected.
            // Type.GetType with a plain name looks only in the calling assembly and mscorlib.
            if ( value.GetType() != System.Type.GetType( "DNSBLTracker.MailServerInfo" ) )
            {
                throw new ArgumentException( "value must be of type MailServerInfo.", "value" );
            }
        }

        /// <summary>
        /// Called from CollectionBase class.
        /// </summary>
        protected override void OnRemove( int index, Object value )
        {
            if ( value.GetType() != System.Type.GetType( "DNSBLTracker.MailServerInfo" ) )
            {
                throw new ArgumentException( "value must be of type MailServerInfo.", "value" );
            }
        }


        // You can intercept validation with both Set and Validate methods.

        /// <summary>
        /// Called from CollectionBase class.
        /// </summary>
        protected override void OnSet( int index, Object oldValue, Object newValue )
        {
            // Replacing an item through the indexer goes through this same exact-type check.
            if ( newValue.GetType() != System.Type.GetType( "DNSBLTracker.MailServerInfo" ) )
            {
                throw new ArgumentException( "newValue must be of type MailServerInfo.", "newValue" );
            }
        }

        /// <summary>
        /// Called from CollectionBase class.
        /// </summary>
        protected override void OnValidate( Object value )
        {
            // CollectionBase calls this before insert, set and remove, so no other item type can
            // be stored.
            if ( value.GetType() != System.Type.GetType( "DNSBLTracker.MailServerInfo" ) )
            {
                throw new ArgumentException( "value must be of type MailServerInfo." );
            }
        }

        /// <summary>
        /// Convenience overload. Any exception, for example a null argument, is swallowed and
        /// reported as -1 instead of an index.
        /// </summary>
        public int Add( string sServerName, string sIP, string sDesc, bool bChecked )
        {
            int ix = -1;
            try
            {
                MailServerInfo MSI = new MailServerInfo();
                // Names are trimmed here, so Find matches them against trimmed text.
                MSI.m_sServerName = sServerName.Trim();
                // Only space characters are removed from the address; tabs and other whitespace
                // stay.
                MSI.m_sIP = sIP.Replace( " ", "" );
                MSI.m_sDesc = sDesc.Trim();
                MSI.m_bChecked = bChecked;
                ix = Add( MSI );
            }
            catch
            {
                ix = -1;
            }

            return ix;
        }

        /// <summary>
        /// Returns the index of the first item whose name matches, ignoring case, or -1 if none
        /// does.
        /// </summary>
        public int Find( string sMailServer )
        {
            int ix = -1;

            int iItemCount = List.Count;
            // The loop stops at the first match, so a duplicate name later in the list is never
            // returned.
            for ( int i = 0; i < iItemCount && ix < 0; i++ )
            {
                MailServerInfo MSI = ( MailServerInfo ) List[i];
                if ( 0 == 
                    String.Compare( sMailServer, MSI.m_sServerName, true ) )
                {
                    ix = i;
                }
            }

            return ix;
        }

        /// <summary>
        /// Returns null when no item has the name.
        /// </summary>
        public MailServerInfo FindMailServerInfo( string sMailServer )
        {
            MailServerInfo MSI = null;

            int iItemLoc = Find( sMailServer );
            if ( -1 != iItemLoc )
            {
                MSI = ( MailServerInfo ) List[iItemLoc];
            }

            return MSI;
        }

        /// <summary>
        /// Return the number of items in the collection that have | set in 
        /// the items m_bBlacklisted flag.
        /// </summary>
        public int BlacklistCount
        {
            get
            {
                int iCount = 0;
                // The count is recomputed on every read, so it is O(n) and reflects the current
                // flags.
                foreach ( MailServerInfo MSI in List )
                {
                    if ( MSI.m_bBlacklisted )
                    {
                        iCount++;
                    }
                }
                return iCount;
            }

        }

        /// <summary>
        /// Resets the flag on every item before a new run, so BlacklistCount starts again from
        /// zero.
        /// </summary>
        public void ClearBlacklistedFlag()
        {
            foreach ( MailServerInfo MSI in List )
            {
                MSI.m_bBlacklisted = false;
            }
        }
    }
}
