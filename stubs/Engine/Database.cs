// Stand-in for the steel engine's database access (Autodesk.AdvanceSteel.CADLink.Database). The
// engine's databases are SQL Server ones; here each is an SQLite database in memory, created from
// its section of steel.sql. The add-in's SQL is run as it is, but for the two things SQLite reads
// otherwise: string concatenation with + and the padding of cast(x as char(n)).
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Autodesk.AdvanceSteel.CADAccess;
using Mono.Data.Sqlite;

namespace Autodesk.AdvanceSteel.CADLink.Database
{
    public enum eDatabase { ASModel, ASRuleBook, ASObjectSettings, ASPrompts }

    public static class DatabaseAccess
    {
        static Dictionary<eDatabase, SqliteConnection> _databases;

        /// <summary>Creates the databases from steel.sql once; later calls keep them as they are.</summary>
        internal static void Prepare()
        {
            if (_databases != null)
                return;

            string script;
            using (var stream = typeof(DatabaseAccess).Assembly.GetManifestResourceStream("steel.sql"))
            using (var reader = new StreamReader(stream))
                script = reader.ReadToEnd();

            var databases = new Dictionary<eDatabase, SqliteConnection>();
            // Each section starts with a line "-- database: Name".
            foreach (Match section in Regex.Matches(script, @"^-- database: (\w+)\s*$(.*?)(?=^-- database:|\z)", RegexOptions.Multiline | RegexOptions.Singleline))
            {
                var connection = new SqliteConnection("Data Source=:memory:");
                connection.Open();
                using (var command = new SqliteCommand(section.Groups[2].Value, connection))
                    command.ExecuteNonQuery();
                databases.Add((eDatabase)Enum.Parse(typeof(eDatabase), section.Groups[1].Value), connection);
            }
            _databases = databases;
        }

        /// <summary>Runs the query on the database and gives its rows.</summary>
        public static bool GetTableValues(eDatabase database, string query, out DataRow[] rows)
        {
            rows = Query(database, ToSqlite(query)).Select();
            return true;
        }

        /// <summary>The text of a prompt by its number; empty when there is none.</summary>
        public static string ReadPrompt(int id)
        {
            var rows = Query(eDatabase.ASPrompts, "select Text from Prompts where ID = @p0", id).Rows;
            return rows.Count > 0 ? rows[0][0].ToString() : string.Empty;
        }

        /// <summary>Display name to internal name of each design module of a joint command.</summary>
        public static Dictionary<string, string> GetDesignModules(string command)
        {
            return Query(eDatabase.ASRuleBook, "select DisplayName, InternalName from DesignModules where Command = @p0 order by ID", command)
                .AsEnumerable().ToDictionary(r => r[0].ToString(), r => r[1].ToString());
        }

        internal static DataTable Query(eDatabase database, string sql, params object[] values)
        {
            if (_databases == null)
                throw new InvalidOperationException("The steel databases are not prepared.");

            using (var command = new SqliteCommand(sql, _databases[database]))
            {
                for (int i = 0; i < values.Length; i++)
                    command.Parameters.AddWithValue("@p" + i, values[i]);
                var table = new DataTable();
                using (var reader = command.ExecuteReader())
                    table.Load(reader);
                return table;
            }
        }

        /// <summary>
        /// cast(x as char(n)) pads or cuts x to n characters, and + next to a string literal joins
        /// strings, as SQL Server reads them.
        /// </summary>
        static string ToSqlite(string query)
        {
            query = Regex.Replace(query, @"cast\((.+?) as char\((\d+)\)\)", "substr(printf('%-$2s', $1), 1, $2)", RegexOptions.IgnoreCase);
            query = Regex.Replace(query, @"\s*\+\s*(?=')", " || ");
            return Regex.Replace(query, @"(?<=')\s*\+\s*", " || ");
        }
    }

    public class ObjectId
    {
        internal ObjectId(string handle) { Handle = handle; }

        public string Handle { get; private set; }
    }

    public class ClassTypeFilter
    {
        readonly List<FilerObject.eObjectType> _accepted = new List<FilerObject.eObjectType>();

        public void AppendAcceptedBaseClass(FilerObject.eObjectType type) { _accepted.Add(type); }

        internal bool Accepts(FilerObject obj) { return _accepted.Any(obj.IsKindOf); }
    }

    public static class DatabaseManager
    {
        public static void GetModelObjectIds(out ObjectId[] ids, ClassTypeFilter filter)
        {
            ids = FilerObject.AllObjects.Where(filter.Accepts).Select(o => new ObjectId(o.Handle)).ToArray();
        }

        public static FilerObject Open(ObjectId id) { return FilerObject.GetFilerObjectByHandle(id.Handle); }
    }
}
