// Stand-in for System.Data.SqlClient and the SQL Server behind it, which can't run here. It holds
// only the members that the finance classes call and hands their T-SQL on to SQLite through
// Microsoft.Data.Sqlite, rewriting each batch with the few rules that their SQL needs. The
// connection string is SQLite's, such as "Data Source=finance.db".
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;

namespace System.Data.SqlClient
{
    /// <summary>
    /// Unlike the real SqlConnection, this class has no Dispose and so cannot sit in a using block;
    /// Close is the only way to release the SQLite connection.
    /// </summary>
    public class SqlConnection
    {
        internal SqliteConnection Sqlite;

        public SqlConnection(string connectionString)
        {
            Sqlite = new SqliteConnection(connectionString);
        }

        public void Open()
        {
            Sqlite.Open();
            Sqlite.CreateFunction("LEFT", (string s, long n) => s?.Substring(0, (int)Math.Min(n, s.Length)));
        }

        public void Close()
        {
            Sqlite.Close();
        }
    }

    public class SqlParameter
    {
        public string ParameterName;
        public object Value;

        public SqlParameter(string parameterName, object value)
        {
            ParameterName = parameterName;
            Value = value;
        }
    }

    public class SqlParameterCollection : List<SqlParameter>
    {
        public new SqlParameter Add(SqlParameter p)
        {
            base.Add(p);
            return p;
        }

        public SqlParameter AddWithValue(string parameterName, object value)
        {
            return Add(new SqlParameter(parameterName, value));
        }
    }

    public class SqlCommand
    {
        string Text;
        SqlConnection Connection;
        public SqlParameterCollection Parameters = new SqlParameterCollection();

        public SqlCommand(string cmdText, SqlConnection connection)
        {
            Text = cmdText;
            Connection = connection;
        }

        internal SqliteCommand ToSqlite()
        {
            SqliteCommand cmd = Connection.Sqlite.CreateCommand();
            cmd.CommandText = TSql.ToSqlite(Text);
            foreach (SqlParameter p in Parameters)
                cmd.Parameters.AddWithValue(p.ParameterName, p.Value ?? DBNull.Value);
            return cmd;
        }

        public int ExecuteNonQuery()
        {
            using (SqliteCommand cmd = ToSqlite())
                return cmd.ExecuteNonQuery();
        }
    }

    public class SqlDataAdapter
    {
        SqlCommand Command;

        public SqlDataAdapter(SqlCommand selectCommand)
        {
            Command = selectCommand;
        }

        public SqlDataAdapter(string selectCommandText, SqlConnection connection)
            : this(new SqlCommand(selectCommandText, connection))
        {
        }

        /// <summary>
        /// Fills the table from the batch's first result. Columns are of type object, so every
        /// value stays as SQLite returns it.
        /// </summary>
        public int Fill(DataTable dataTable)
        {
            using (SqliteCommand cmd = Command.ToSqlite())
            using (SqliteDataReader reader = cmd.ExecuteReader())
            {
                // Columns are added on every call, so filling a table that already has these
                // columns throws, whereas the real adapter reuses matching columns.
                for (int i = 0; i < reader.FieldCount; i++)
                    dataTable.Columns.Add(reader.GetName(i), typeof(object));
                int rows = 0;
                object[] values = new object[reader.FieldCount];
                while (reader.Read())
                {
                    reader.GetValues(values);
                    dataTable.Rows.Add(values);
                    rows++;
                }
                return rows;
            }
        }
    }

    /// <summary>
    /// Rewrites a T-SQL batch for SQLite: dbo prefixes dropped, the batch split into statements,
    /// table variables made temp tables, scalar variables replaced by their expressions and
    /// TOP(n) made LIMIT n.
    /// </summary>
    static class TSql
    {
        static readonly string[] Starts = { "DECLARE", "SET", "INSERT", "CREATE", "SELECT" };

        public static string ToSqlite(string batch)
        {
            batch = Regex.Replace(batch, @"\[dbo\]\.|\bdbo\.", "", RegexOptions.IgnoreCase);
            Dictionary<string, string> vars = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            List<string> output = new List<string>();
            foreach (string statement in Split(batch))
            {
                Match m = Regex.Match(statement, @"^DECLARE\s+@(\w+)\s+TABLE\s*(\(.*\))$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                if (m.Success)
                {
                    string name = m.Groups[1].Value;
                    vars[name] = name;
                    // A T-SQL table variable ends with its batch, but this temp table lasts as
                    // long as the connection, so it is dropped first so that a later batch can
                    // declare it again.
                    output.Add("DROP TABLE IF EXISTS temp." + name);
                    output.Add("CREATE TEMP TABLE " + name + m.Groups[2].Value);
                    continue;
                }
                // The expression is inlined at each later use rather than evaluated once as T-SQL
                // does, so it sees any rows that were changed between the SET and that use.
                m = Regex.Match(statement, @"^(?:DECLARE\s+@(\w+)[^=]*|SET\s+@(\w+)\s*)=(.*)$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                if (m.Success)
                    vars[m.Groups[1].Value + m.Groups[2].Value] = "(" + Rewrite(m.Groups[3].Value.Trim(), vars) + ")";
                else if (!Regex.IsMatch(statement, @"^DECLARE\b", RegexOptions.IgnoreCase))
                    output.Add(Rewrite(statement, vars));
            }
            return string.Join(";\n", output);
        }

        /// <summary>
        /// Splits at each top-level DECLARE, SET, INSERT, CREATE or SELECT, except a SELECT that
        /// feeds the INSERT before it.
        /// </summary>
        static List<string> Split(string batch)
        {
            List<string> statements = new List<string>();
            StringBuilder current = new StringBuilder();
            bool feedsInsert = false;
            int depth = 0;
            bool quoted = false;
            for (int i = 0; i < batch.Length; i++)
            {
                char c = batch[i];
                if (c == '\'') quoted = !quoted;
                else if (!quoted && c == '(') depth++;
                else if (!quoted && c == ')') depth--;
                else if (!quoted && depth == 0 && (i == 0 || !IsWordChar(batch[i - 1])))
                {
                    string word = Starts.FirstOrDefault(k => string.Compare(batch, i, k, 0, k.Length, StringComparison.OrdinalIgnoreCase) == 0
                        && (i + k.Length == batch.Length || !IsWordChar(batch[i + k.Length])));
                    if (word == "SELECT" && feedsInsert)
                        feedsInsert = false;
                    else if (word != null)
                    {
                        if (current.ToString().Trim().Length > 0) statements.Add(current.ToString().Trim());
                        current.Clear();
                        feedsInsert = word == "INSERT";
                    }
                }
                current.Append(c);
            }
            if (current.ToString().Trim().Length > 0) statements.Add(current.ToString().Trim());
            return statements;
        }

        static bool IsWordChar(char c)
        {
            return char.IsLetterOrDigit(c) || c == '_' || c == '@' || c == '[' || c == '.';
        }

        static string Rewrite(string sql, Dictionary<string, string> vars)
        {
            sql = Regex.Replace(sql, @"@(\w+)", v => vars.TryGetValue(v.Groups[1].Value, out string s) ? s : v.Value);
            Match top;
            while ((top = Regex.Match(sql, @"\bTOP\s*\(\s*(\d+)\s*\)", RegexOptions.IgnoreCase)).Success)
            {
                sql = sql.Remove(top.Index, top.Length);
                // The SELECT ends at the parenthesis that closes around it, or with the statement.
                int end = top.Index, depth = 0;
                for (; end < sql.Length && !(sql[end] == ')' && depth == 0); end++)
                    depth += sql[end] == '(' ? 1 : sql[end] == ')' ? -1 : 0;
                sql = sql.Insert(end, " LIMIT " + top.Groups[1].Value);
            }
            return sql;
        }
    }
}
