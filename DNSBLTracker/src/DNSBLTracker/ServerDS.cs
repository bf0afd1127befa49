/*
 * A typed ADO.NET DataSet that holds one table, tblServer, with one typed row per server: a name,
 * counts, percentages, response time and three ranks. ServerDS caches a reference to its typed
 * table, and each table caches its DataColumn objects. InitVars must rebind those caches whenever
 * the schema is rebuilt, whether by deserialization, XML reading, cloning or table removal. Typed
 * rows read and write their values through the cached columns, and the table raises typed change
 * and delete events after the base DataTable handlers run.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Runtime.Serialization;
using System.Xml;
using System.Xml.Schema;

namespace DNSBLTracker
{
    /// <summary>
    /// Code that uses the typed table goes through tabletblServer, which stays correct only because
    /// each path that rebuilds Tables ends with InitVars.
    /// </summary>
    [Serializable]
    [DesignerCategory("code")]
    [ToolboxItem(true)]
    [DebuggerStepThrough]
    public class ServerDS : DataSet
    {
        /// <summary>
        /// Null whenever the DataSet holds no table named tblServer, for example after that table
        /// is removed.
        /// </summary>
        private tblServerDataTable tabletblServer;

        /// <summary>
        /// InitClass builds the fixed schema. The handler added afterwards makes a later table or
        /// relation removal refresh the cached table reference.
        /// </summary>
        public ServerDS()
        {
            InitClass();
            var e = new CollectionChangeEventHandler(SchemaChanged);
            Tables.CollectionChanged += e;
            Relations.CollectionChanged += e;
        }

        /// <summary>
        /// Rebuilds from serialized state. If an XmlSchema string is present, the schema is read
        /// into a temporary DataSet. Its tblServer table is wrapped in a typed table, the
        /// DataSet-level settings are copied, and Merge brings in the columns before InitVars binds
        /// them. Without a schema, the default schema from InitClass is used.
        /// </summary>
        protected ServerDS(SerializationInfo info, StreamingContext context)
        {
            string s = (string)info.GetValue("XmlSchema", typeof(string));
            if (s != null)
            {
                var ds = new DataSet();
                ds.ReadXmlSchema(new XmlTextReader(new StringReader(s)));
                if (ds.Tables["tblServer"] != null)
                    Tables.Add(new tblServerDataTable(ds.Tables["tblServer"]));
                DataSetName = ds.DataSetName;
                Prefix = ds.Prefix;
                Namespace = ds.Namespace;
                Locale = ds.Locale;
                CaseSensitive = ds.CaseSensitive;
                EnforceConstraints = ds.EnforceConstraints;
                // MissingSchemaAction.Add lets Merge create the columns missing from the empty
                // typed table. A false second argument means incoming values are not kept back in
                // favour of existing changes.
                Merge(ds, false, MissingSchemaAction.Add);
                // Must run after Merge, because before it the typed table has no columns and every
                // cached column field would be null.
                InitVars();
            }
            else
            {
                InitClass();
            }

            // Loads the row data carried in the serialization info into the schema that now
            // exists.
            GetSerializationData(info, context);
            var collectionChangeEventHandler = new CollectionChangeEventHandler(SchemaChanged);
            Tables.CollectionChanged += collectionChangeEventHandler;
            Relations.CollectionChanged += collectionChangeEventHandler;
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [Browsable(false)]
        public tblServerDataTable tblServer => tabletblServer;

        /// <summary>
        /// Rebinds the cached table field to the clone's own tblServer table. Without it, the field
        /// would not point at that table.
        /// </summary>
        public override DataSet Clone()
        {
            var ds = (ServerDS)base.Clone();
            ds.InitVars();
            return ds;
        }

        /// <summary>
        /// Returning false stops the designer from persisting the Tables collection as separate
        /// content. The schema is fixed by this class.
        /// </summary>
        protected override bool ShouldSerializeTables()
        {
            return false;
        }

        /// <summary>
        /// Relations are likewise not persisted; this DataSet defines none.
        /// </summary>
        protected override bool ShouldSerializeRelations()
        {
            return false;
        }

        /// <summary>
        /// Reset first clears the current tables, so the typed table can be added again without a
        /// name clash. ReadXml then reads schema and data together, and the same rebuild steps as
        /// the deserialization constructor follow.
        /// </summary>
        protected override void ReadXmlSerializable(XmlReader reader)
        {
            Reset();
            var ds = new DataSet();
            ds.ReadXml(reader);
            if (ds.Tables["tblServer"] != null)
                Tables.Add(new tblServerDataTable(ds.Tables["tblServer"]));
            DataSetName = ds.DataSetName;
            Prefix = ds.Prefix;
            Namespace = ds.Namespace;
            Locale = ds.Locale;
            CaseSensitive = ds.CaseSensitive;
            EnforceConstraints = ds.EnforceConstraints;
            Merge(ds, false, MissingSchemaAction.Add);
            InitVars();
        }

        /// <summary>
        /// Writes the schema into memory and parses it back as an XmlSchema object.
        /// </summary>
        protected override XmlSchema GetSchemaSerializable()
        {
            var stream = new MemoryStream();
            WriteXmlSchema(new XmlTextWriter(stream, null));
            // Rewinds the stream to the start; otherwise the reader would begin at the end of what
            // was just written and find no schema.
            stream.Position = 0L;
            return XmlSchema.Read(new XmlTextReader(stream), null);
        }

        /// <summary>
        /// Looks the table up by name, so it returns null once tblServer has been removed. The null
        /// check skips rebinding columns in that case.
        /// </summary>
        internal void InitVars()
        {
            tabletblServer = (tblServerDataTable)Tables["tblServer"];
            if (tabletblServer != null)
                tabletblServer.InitVars();
        }

        /// <summary>
        /// Sets the default schema: the ServerDS name, the tempuri namespace, the en-US locale,
        /// case-insensitive comparisons and constraints enforced. It then adds the single typed
        /// table.
        /// </summary>
        private void InitClass()
        {
            DataSetName = "ServerDS";
            Prefix = "";
            Namespace = "http://tempuri.org/Dataset1.xsd";
            Locale = new System.Globalization.CultureInfo("en-US");
            CaseSensitive = false;
            EnforceConstraints = true;
            tabletblServer = new tblServerDataTable();
            Tables.Add(tabletblServer);
        }

        /// <summary>
        /// Keeps the tblServer property out of designer serialization, in the same way as Tables.
        /// </summary>
        private bool ShouldSerializetblServer()
        {
            return false;
        }

        /// <summary>
        /// Only removals trigger a refresh, which clears the cached table when tblServer is
        /// removed. Adding a table does not rebind the cache.
        /// </summary>
        private void SchemaChanged(object sender, CollectionChangeEventArgs e)
        {
            if (e.Action == CollectionChangeAction.Remove)
                InitVars();
        }

        /// <summary>
        /// The typed table. Its column fields are set by InitClass for a fresh table and by
        /// InitVars after a copy or clone. The four typed events let listeners receive tblServerRow
        /// instances without casting.
        /// </summary>
        [DebuggerStepThrough]
        public class tblServerDataTable : DataTable, System.Collections.IEnumerable
        {
            private DataColumn columnName;

            private DataColumn columnScore;

            private DataColumn columnBlacklistedCount;

            private DataColumn columnUnlistedCount;

            private DataColumn columnPctBlacklisted;

            private DataColumn columnAvgResponseTime;

            private DataColumn columnNoResponseCount;

            private DataColumn columnPctResponded;

            private DataColumn columnRankScore;

            private DataColumn columnRankBL;

            private DataColumn columnRankResponseTime;

            public event tblServerRowChangeEventHandler tblServerRowChanging;

            public event tblServerRowChangeEventHandler tblServerRowChanged;

            public event tblServerRowChangeEventHandler tblServerRowDeleting;

            public event tblServerRowChangeEventHandler tblServerRowDeleted;

            /// <summary>
            /// Builds a table named tblServer with all eleven columns already defined.
            /// </summary>
            internal tblServerDataTable()
                : base("tblServer")
            {
                InitClass();
            }

            /// <summary>
            /// The source table must belong to a DataSet, because its settings are compared with
            /// table.DataSet. CaseSensitive, Locale and Namespace are copied only when they differ
            /// from that DataSet, so otherwise the new table inherits them from the DataSet it
            /// joins. Columns and rows are not copied.
            /// </summary>
            internal tblServerDataTable(DataTable table)
                : base(table.TableName)
            {
                if (table.CaseSensitive != table.DataSet.CaseSensitive)
                    CaseSensitive = table.CaseSensitive;
                if (table.Locale.ToString() != table.DataSet.Locale.ToString())
                    Locale = table.Locale;
                if (table.Namespace != table.DataSet.Namespace)
                    Namespace = table.Namespace;
                Prefix = table.Prefix;
                MinimumCapacity = table.MinimumCapacity;
                DisplayExpression = table.DisplayExpression;
            }

            [Browsable(false)]
            public int Count => Rows.Count;

            /// <summary>
            /// These column accessors back the typed properties of tblServerRow. They are null
            /// until InitClass or InitVars has run.
            /// </summary>
            internal DataColumn NameColumn => columnName;

            internal DataColumn ScoreColumn => columnScore;

            internal DataColumn BlacklistedCountColumn => columnBlacklistedCount;

            internal DataColumn UnlistedCountColumn => columnUnlistedCount;

            internal DataColumn PctBlacklistedColumn => columnPctBlacklisted;

            internal DataColumn AvgResponseTimeColumn => columnAvgResponseTime;

            internal DataColumn NoResponseCountColumn => columnNoResponseCount;

            internal DataColumn PctRespondedColumn => columnPctResponded;

            internal DataColumn RankScoreColumn => columnRankScore;

            internal DataColumn RankBLColumn => columnRankBL;

            internal DataColumn RankResponseTimeColumn => columnRankResponseTime;

            /// <summary>
            /// Casts the stored row to tblServerRow. The cast holds because NewRowFromBuilder
            /// creates every row of this table as that type.
            /// </summary>
            public tblServerRow this[int index] => (tblServerRow)Rows[index];

            public void AddtblServerRow(tblServerRow row)
            {
                Rows.Add(row);
            }

            /// <summary>
            /// The ItemArray order must match the column order in InitClass: Name, Score,
            /// BlacklistedCount, UnlistedCount, PctBlacklisted, AvgResponseTime, NoResponseCount,
            /// PctResponded, RankScore, RankBL, RankResponseTime. Swapping two arguments of the
            /// same type would store them silently in the wrong columns.
            /// </summary>
            public tblServerRow AddtblServerRow(string Name, long Score, long BlacklistedCount, long UnlistedCount, long PctBlacklisted, long AvgResponseTime, long NoResponseCount, long PctResponded, int RankScore, int RankBL, int RankResponseTime)
            {
                var rowtblServerRow = (tblServerRow)NewRow();
                rowtblServerRow.ItemArray = new object[]
                                                {
                                                    Name, Score, BlacklistedCount, UnlistedCount, PctBlacklisted,
                                                    AvgResponseTime, NoResponseCount, PctResponded,
                                                    RankScore, RankBL, RankResponseTime
                                                };
                Rows.Add(rowtblServerRow);
                return rowtblServerRow;
            }

            /// <summary>
            /// Enumerates the Rows collection, so each item is a tblServerRow typed as object.
            /// </summary>
            public System.Collections.IEnumerator GetEnumerator()
            {
                return Rows.GetEnumerator();
            }

            /// <summary>
            /// Rebinds the cached column fields to the cloned table's own columns.
            /// </summary>
            public override DataTable Clone()
            {
                var tblCln = (tblServerDataTable)base.Clone();
                tblCln.InitVars();
                return tblCln;
            }

            /// <summary>
            /// The base DataTable uses this when it creates copies, so clones come out as the typed
            /// table and not as a plain DataTable.
            /// </summary>
            protected override DataTable CreateInstance()
            {
                return new tblServerDataTable();
            }

            /// <summary>
            /// Binds each field by column name. A missing name leaves that field null, and the
            /// matching row property then fails when used.
            /// </summary>
            internal void InitVars()
            {
                columnName = Columns["Name"];
                columnScore = Columns["Score"];
                columnBlacklistedCount = Columns["BlacklistedCount"];
                columnUnlistedCount = Columns["UnlistedCount"];
                columnPctBlacklisted = Columns["PctBlacklisted"];
                columnAvgResponseTime = Columns["AvgResponseTime"];
                columnNoResponseCount = Columns["NoResponseCount"];
                columnPctResponded = Columns["PctResponded"];
                columnRankScore = Columns["RankScore"];
                columnRankBL = Columns["RankBL"];
                columnRankResponseTime = Columns["RankResponseTime"];
            }

            /// <summary>
            /// The order of the Add calls here fixes each column's position in ItemArray. Every
            /// column disallows DBNull, so each of the eleven values must be set before a row can
            /// join the table.
            /// </summary>
            private void InitClass()
            {
                Columns.Add(columnName = new DataColumn("Name", typeof(string), null, MappingType.Element));
                Columns.Add(columnScore = new DataColumn("Score", typeof(long), null, MappingType.Element));
                Columns.Add(
                    columnBlacklistedCount = new DataColumn("BlacklistedCount", typeof(long), null, MappingType.Element));
                Columns.Add(columnUnlistedCount = new DataColumn("UnlistedCount", typeof(long), null,
                                                                                        MappingType.Element));
                Columns.Add(
                    columnPctBlacklisted = new DataColumn("PctBlacklisted", typeof(long), null, MappingType.Element));
                Columns.Add(
                    columnAvgResponseTime = new DataColumn("AvgResponseTime", typeof(long), null, MappingType.Element));
                Columns.Add(
                    columnNoResponseCount = new DataColumn("NoResponseCount", typeof(long), null, MappingType.Element));
                Columns.Add(columnPctResponded = new DataColumn("PctResponded", typeof(long), null,
                                                                                      MappingType.Element));
                Columns.Add(columnRankScore = new DataColumn("RankScore", typeof(int), null, MappingType.Element));
                Columns.Add(columnRankBL = new DataColumn("RankBL", typeof(int), null, MappingType.Element));
                Columns.Add(
                    columnRankResponseTime = new DataColumn("RankResponseTime", typeof(int), null, MappingType.Element));
                columnName.AllowDBNull = false;
                columnScore.AllowDBNull = false;
                columnBlacklistedCount.AllowDBNull = false;
                columnUnlistedCount.AllowDBNull = false;
                columnPctBlacklisted.AllowDBNull = false;
                columnAvgResponseTime.AllowDBNull = false;
                columnNoResponseCount.AllowDBNull = false;
                columnPctResponded.AllowDBNull = false;
                columnRankScore.AllowDBNull = false;
                columnRankBL.AllowDBNull = false;
                columnRankResponseTime.AllowDBNull = false;
            }

            public tblServerRow NewtblServerRow()
            {
                return (tblServerRow)NewRow();
            }

            /// <summary>
            /// Makes NewRow and NewtblServerRow produce tblServerRow instances. The casts in the
            /// indexer, AddtblServerRow and the events depend on this.
            /// </summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new tblServerRow(builder);
            }

            protected override Type GetRowType()
            {
                return typeof(tblServerRow);
            }

            /// <summary>
            /// Base handlers run first, then the typed event, which is raised only when it has
            /// subscribers. The other three overrides below follow the same order.
            /// </summary>
            protected override void OnRowChanged(DataRowChangeEventArgs e)
            {
                base.OnRowChanged(e);
                if (tblServerRowChanged != null)
                    tblServerRowChanged(this, new tblServerRowChangeEvent((tblServerRow)e.Row, e.Action));
            }

            protected override void OnRowChanging(DataRowChangeEventArgs e)
            {
                base.OnRowChanging(e);
                if (tblServerRowChanging != null)
                    tblServerRowChanging(this, new tblServerRowChangeEvent((tblServerRow)e.Row, e.Action));
            }

            protected override void OnRowDeleted(DataRowChangeEventArgs e)
            {
                base.OnRowDeleted(e);
                if (tblServerRowDeleted != null)
                    tblServerRowDeleted(this, new tblServerRowChangeEvent((tblServerRow)e.Row, e.Action));
            }

            protected override void OnRowDeleting(DataRowChangeEventArgs e)
            {
                base.OnRowDeleting(e);
                if (tblServerRowDeleting != null)
                    tblServerRowDeleting(this, new tblServerRowChangeEvent((tblServerRow)e.Row, e.Action));
            }

            public void RemovetblServerRow(tblServerRow row)
            {
                Rows.Remove(row);
            }
        }

        /// <summary>
        /// A typed row. Its properties read and write through the owning table's cached columns and
        /// cast to the column type. A column still holding DBNull, as in a fresh row before its
        /// values are set, makes the getter throw InvalidCastException.
        /// </summary>
        [DebuggerStepThrough]
        public class tblServerRow : DataRow
        {
            private readonly tblServerDataTable tabletblServer;

            internal tblServerRow(DataRowBuilder rb)
                : base(rb)
            {
                // Caches the owning table when the row is built, so the typed properties always
                // use the columns of the table that created the row.
                tabletblServer = (tblServerDataTable)Table;
            }

            public string Name
            {
                get
                {
                    return (string)this[tabletblServer.NameColumn];
                }

                set
                {
                    this[tabletblServer.NameColumn] = value;
                }
            }

            public long Score
            {
                get
                {
                    return (long)this[tabletblServer.ScoreColumn];
                }

                set
                {
                    this[tabletblServer.ScoreColumn] = value;
                }
            }

            public long BlacklistedCount
            {
                get
                {
                    return (long)this[tabletblServer.BlacklistedCountColumn];
                }

                set
                {
                    this[tabletblServer.BlacklistedCountColumn] = value;
                }
            }

            public long UnlistedCount
            {
                get
                {
                    return (long)this[tabletblServer.UnlistedCountColumn];
                }

                set
                {
                    this[tabletblServer.UnlistedCountColumn] = value;
                }
            }

            public long PctBlacklisted
            {
                get
                {
                    return (long)this[tabletblServer.PctBlacklistedColumn];
                }

                set
                {
                    this[tabletblServer.PctBlacklistedColumn] = value;
                }
            }

            public long AvgResponseTime
            {
                get
                {
                    return (long)this[tabletblServer.AvgResponseTimeColumn];
                }

                set
                {
                    this[tabletblServer.AvgResponseTimeColumn] = value;
                }
            }

            public long NoResponseCount
            {
                get
                {
                    return (long)this[tabletblServer.NoResponseCountColumn];
                }

                set
                {
                    this[tabletblServer.NoResponseCountColumn] = value;
                }
            }

            public long PctResponded
            {
                get
                {
                    return (long)this[tabletblServer.PctRespondedColumn];
                }

                set
                {
                    this[tabletblServer.PctRespondedColumn] = value;
                }
            }

            /// <summary>
            /// The three rank columns are int while the counts and percentages above are long, so
            /// the getters unbox to different types.
            /// </summary>
            public int RankScore
            {
                get
                {
                    return (int)this[tabletblServer.RankScoreColumn];
                }

                set
                {
                    this[tabletblServer.RankScoreColumn] = value;
                }
            }

            public int RankBL
            {
                get
                {
                    return (int)this[tabletblServer.RankBLColumn];
                }

                set
                {
                    this[tabletblServer.RankBLColumn] = value;
                }
            }

            public int RankResponseTime
            {
                get
                {
                    return (int)this[tabletblServer.RankResponseTimeColumn];
                }

                set
                {
                    this[tabletblServer.RankResponseTimeColumn] = value;
                }
            }
        }

        /// <summary>
        /// Carries the typed row and the DataRowAction reported by the base event into the four
        /// typed events.
        /// </summary>
        [DebuggerStepThrough]
        public class tblServerRowChangeEvent : EventArgs
        {
            private readonly tblServerRow eventRow;

            private readonly DataRowAction eventAction;

            public tblServerRowChangeEvent(tblServerRow row, DataRowAction action)
            {
                eventRow = row;
                eventAction = action;
            }

            public tblServerRow Row => eventRow;

            public DataRowAction Action => eventAction;
        }

        /// <summary>
        /// The handler signature shared by the four row events of tblServerDataTable.
        /// </summary>
        public delegate void tblServerRowChangeEventHandler(object sender, tblServerRowChangeEvent e);
    }
}
