/*
 * Runs blocklist lookups for a list of IP addresses against a list of DNSBL server names on a
 * background operation and reports progress through events. DoWork calls DoQueries, which builds
 * an object array of the server names, then queries each IP in order with QueryIP and raises
 * start, item, server-timing and summary events. The server array is shared state that exists only
 * while DoQueries runs and is set to null in its finally block. Cancellation is checked before the
 * run and before each IP, and DoWork acknowledges it once DoQueries returns.
 */
using System;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

using CMS.AsyncUtils;
using dnsblLib;


        public sealed class DNSBLWorker : AsyncOperation
        {
            /// <summary>
            /// Server names and addresses are stored as the caller passed them, without copying;
            /// m_ServerObjArr is rebuilt from m_DNSBLArr at the start of each run.
            /// </summary>
            public string[]         m_DNSBLArr;
            public string[]     m_IPArr;
            public Array    m_ServerObjArr;
        
            /// <summary>
            /// Backing delegates for the events below; each may be null when nothing is subscribed.
            /// </summary>
            QryDoneDelegate     m_QryDone;
            UpdStatusDelegate           m_UpdStatus;
            UpdIPStartDelegate          m_UpdIPStart;
            UpdIPItemDelegate           m_UpdIPItem;
            UpdServerItemsDelegate      m_UpdServerItems;
            PrRBLExceptionDelegate      m_PrRBLException;
            public event QryDoneDelegate QryDoneCallBack
            {
                // Synchronized on an instance accessor locks on this, the same monitor the On*
                // methods take with lock(this), so adding or removing a handler cannot interleave
                // with raising that event.
                [MethodImpl(MethodImplOptions.Synchronized)]
                add
                {
                    m_QryDone = (QryDoneDelegate)Delegate.Combine(m_QryDone, value);
                }
                [MethodImpl(MethodImplOptions.Synchronized)]
                remove
                {
                    m_QryDone = (QryDoneDelegate)Delegate.Remove(m_QryDone, value);
                }
            }
            public event UpdStatusDelegate UpdStatusCallBack
            {
                [MethodImpl(MethodImplOptions.Synchronized)]
                add
                {
                    m_UpdStatus = (UpdStatusDelegate)Delegate.Combine(m_UpdStatus, value);
                }
                [MethodImpl(MethodImplOptions.Synchronized)]
                remove
                {
                    m_UpdStatus = (UpdStatusDelegate)Delegate.Remove(m_UpdStatus, value);
                }
            }
            public event UpdIPStartDelegate UpdIPStartCallBack
            {
                [MethodImpl(MethodImplOptions.Synchronized)]
                add
                {
                    m_UpdIPStart = (UpdIPStartDelegate)Delegate.Combine(m_UpdIPStart, value);
                }
                [MethodImpl(MethodImplOptions.Synchronized)]
                remove
                {
                    m_UpdIPStart = (UpdIPStartDelegate)Delegate.Remove(m_UpdIPStart, value);
                }
            }
            public event UpdIPItemDelegate UpdIPItemCallBack
            {
                [MethodImpl(MethodImplOptions.Synchronized)]
                add
                {
                    m_UpdIPItem = (UpdIPItemDelegate)Delegate.Combine(m_UpdIPItem, value);
                }
                [MethodImpl(MethodImplOptions.Synchronized)]
                remove
                {
                    m_UpdIPItem = (UpdIPItemDelegate)Delegate.Remove(m_UpdIPItem, value);
                }
            }
            public event UpdServerItemsDelegate UpdServerItemsCallBack
            {
                [MethodImpl(MethodImplOptions.Synchronized)]
                add
                {
                    m_UpdServerItems = (UpdServerItemsDelegate)Delegate.Combine(m_UpdServerItems, value);
                }
                [MethodImpl(MethodImplOptions.Synchronized)]
                remove
                {
                    m_UpdServerItems = (UpdServerItemsDelegate)Delegate.Remove(m_UpdServerItems, value);
                }
            }
            public event PrRBLExceptionDelegate PrRBLExceptionCallBack
            {
                [MethodImpl(MethodImplOptions.Synchronized)]
                add
                {
                    m_PrRBLException =  (PrRBLExceptionDelegate) Delegate.Combine(m_PrRBLException, value);
                }
                [MethodImpl(MethodImplOptions.Synchronized)]
                remove
                {
                    m_PrRBLException = (PrRBLExceptionDelegate) Delegate.Remove(m_PrRBLException, value);
                }
            }


            /// <summary>
            /// The ISynchronizeInvoke target goes to the base class; nothing is queried until the
            /// operation's work runs.
            /// </summary>
            public DNSBLWorker(System.ComponentModel.ISynchronizeInvoke iSI, string[] DNSBLArr, 
                string[] IPArr) : base(iSI)
            {
                m_DNSBLArr = DNSBLArr;
                m_IPArr = IPArr;
            }
        
        
            /// <summary>
            /// Copies each server name into an object array, the form passed to the engine's
            /// Lookup. For example, three names give an object[3] with the same names at indices 0
            /// to 2. A null m_DNSBLArr throws here, and DoQueries catches it.
            /// </summary>
            void CreateServerObjectArray()
            {
                int Num =  m_DNSBLArr.GetLength(0);
                m_ServerObjArr = Array.CreateInstance(typeof(object), Num);
            
                for (int i = 0; i < Num; i++)
                {
                    m_ServerObjArr.SetValue(m_DNSBLArr[i], i);
                }
            }


            #region Notify-Events 

			/// <summary>
			/// Each On* method packs its arguments into an object array in the order of the
			/// matching delegate's parameters and hands it to FireAsync while holding the instance
			/// lock.
			/// </summary>
			void OnDone(string sSummary)
			{
				lock(this) 
				{
					FireAsync(m_QryDone, new object[] { sSummary });
				}
			}


			void OnUpdStatus(string sStatus)
			{
				lock(this) 
				{
					FireAsync(m_UpdStatus, new object[] { sStatus });
				}
			}

			void OnUpdIPStart(int iIPIndex)
			{
				lock(this) 
				{
					FireAsync(m_UpdIPStart, new object[] { iIPIndex });
				}
			}

			void OnUpdIPItem(int iIndex, string sInfo, string sTiming)
			{
				lock(this) 
				{
					FireAsync(m_UpdIPItem, new object[] { iIndex, sInfo, sTiming });
				}
			}

			void OnUpdServerItems(string sTiming)
			{
				lock(this) 
				{
                    FireAsync(m_UpdServerItems, new object[] { sTiming });
                }
			}

			void OnPrRBLException(string sText)
			{
				lock(this) 
				{
                    FireAsync(m_PrRBLException, new object[]{sText});
				}
			}
			#endregion

			/// <summary>
			/// Creates a fresh engine for every address and sets StopOnFirstFound to false before
			/// calling Lookup. Lookup returns the found flag and fills the info object. If Lookup
			/// or a cast throws, the exception event is raised, sInfo gets an "ERROR: " prefix and
			/// the timing is cleared, while bFound keeps whatever value the caller passed in.
			/// </summary>
			public bool QueryIP(string sIP, ref bool bFound, ref string sInfo, ref string sTimingInfo)
			{
				bool bWorked = true;
				Object aIP = sIP;
				object oInfo = "";
				dnsblLib.EngineClass DBLEng = new dnsblLib.EngineClass();
				DBLEng.StopOnFirstFound = false;
            
				try
				{
					bFound = DBLEng.Lookup(m_ServerObjArr, aIP, ref oInfo);
					sInfo = (string) oInfo;	
					sTimingInfo = (string) (Object) DBLEng.TimingInfo;
				}
				catch(Exception exc)
				{
					OnPrRBLException( exc.Message );
					sInfo = "ERROR: " + exc.Message;
					sTimingInfo = "";
				}
            
				// Runs after every lookup, whether it succeeded or failed.
				GC.Collect();
        
				// If the lookup throws, sInfo holds its error, so the check below reports failure.
				if (sInfo.IndexOf("ERROR:") == 0)
					bWorked = false;
            
				return bWorked;
			}

			/// <summary>
			/// Produces a result without calling the engine: the address is always reported as
			/// found, and the timing string holds one fixed entry per server. With three servers it
			/// becomes three comma-separated entries once the trailing comma is trimmed.
			/// m_ServerObjArr must already be built.
			/// </summary>
			public bool DummyQueryIP(string sIP, ref bool bFound, ref string sInfo, ref string sTimingInfo)
			{
				bool bWorked = true;
				bFound = true;
				sInfo = String.Format("FOUND {0}", sIP);
				sTimingInfo = "";
				for(int i=0; i<m_ServerObjArr.GetLength(0); i++)
				{
					sTimingInfo += "+7(7:9000),";
				}
                
				sTimingInfo = sTimingInfo.TrimEnd(",".ToCharArray());
				return bWorked;
			}


            /// <summary>
            /// Works through the addresses in order. Both successful and failed lookups raise the
            /// item event, but only successful ones raise the server-timing event. The summary is
            /// raised only when the run was not cancelled.
            /// </summary>
            void DoQueries()
            {
                if (!CancelRequested)
                {
                    try
                    {
                        string sInfo="";
                        string sTiming="";
                        bool bFound = false;
                        bool bWorked = true;
                
                        OnUpdStatus ("WORKER: Creating object array..." );
                        CreateServerObjectArray();
                
                        // Because bWorked is part of the loop condition, the first failed lookup
                        // ends the loop. With three addresses and a failure on the second, indices
                        // 0 and 1 are reported, index 2 is never queried and the summary is
                        // "ERROR!".
                        for(int i=0, j=m_IPArr.GetLength(0); ((bWorked)&&(i<j)); i++)
                        {
                            // A cancel request stops the loop before the next address and also
                            // suppresses the summary event.
                            if (CancelRequested)
                                break;
                
                            string sIP = m_IPArr[i];
                            OnUpdIPStart(i);
                            bWorked = QueryIP(sIP, ref bFound, ref sInfo, ref sTiming);
                            if (bWorked)
                            {
                                OnUpdIPItem(i, sInfo, sTiming);
                                OnUpdServerItems(sTiming);				
                            }
                            else
                            {
                                OnUpdIPItem(i, sInfo, sTiming);
                            }
                        }
                
                        if (!CancelRequested)
                        {
                            if (bWorked)
                                OnDone( "Done.");
                            else
                                OnDone( "ERROR!");
                        }
                
                    }
                    catch (Exception exc)
                    {
                        // Exceptions thrown outside QueryIP, such as from building the server
                        // array, end the run and raise only the exception event, with no summary.
                        OnPrRBLException( exc.Message );
                    }
                    finally
                    {
                        // Clears the server array on every exit path, including cancellation and
                        // exceptions.
                        m_ServerObjArr = null;
                    }
                }
            }
        
            /// <summary>
            /// Called by the base operation. A cancellation is acknowledged only after DoQueries
            /// has returned, so a lookup already in progress finishes first.
            /// </summary>
            protected override void DoWork()
            {
                
                /// DoWork Method to override
                DoQueries();
                if (CancelRequested)
                    AcknowledgeCancel();
            }

        
        #region Delegates 

        /// <summary>
        /// Event signatures; the object arrays built in the On* methods must match these parameter
        /// lists in number and order.
        /// </summary>
        public delegate void QryDoneDelegate(string sSummary);
        public delegate void UpdStatusDelegate(string sStatus);
        public delegate void UpdIPStartDelegate(int iIPIndex);
        public delegate void UpdIPItemDelegate(int iIndex, string sInfo, string sTiming);
        public delegate void UpdServerItemsDelegate(string sTiming);
        public delegate void PrRBLExceptionDelegate(string sText);
		#endregion
    }
