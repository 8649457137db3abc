// Stand-in for the two SQL functions that only the Windows SQLite.Interop library has and that the
// EF6 provider's SQL calls: last_rows_affected() after every INSERT (SQLite's changes() gives the same)
// and CHARINDEX(needle, haystack[, start]) for String.Contains / IndexOf. Bound on every opened connection.
using System;
using System.Data;
using System.Data.SQLite;

namespace pro
{
    public static class SQLiteFunctions
    {
        class LastRowsAffected : SQLiteFunction
        {
            readonly SQLiteConnection c;
            public LastRowsAffected(SQLiteConnection c) { this.c = c; }
            public override object Invoke(object[] args) { return c.Changes; }
        }

        class CharIndex : SQLiteFunction
        {
            public override object Invoke(object[] args)
            {
                if (args[0] is DBNull || args[1] is DBNull) return DBNull.Value;
                string needle = Convert.ToString(args[0]), hay = Convert.ToString(args[1]);
                int start = args.Length > 2 && !(args[2] is DBNull) ? Math.Max(1, Convert.ToInt32(args[2])) : 1;
                if (start > hay.Length + 1) return 0L;
                return (long)(hay.IndexOf(needle, start - 1, StringComparison.Ordinal) + 1);
            }
        }

        public static SQLiteConnection Open(string connectionString)
        {
            var c = new SQLiteConnection(connectionString);
            c.StateChange += (s, e) =>
            {
                if (e.CurrentState != ConnectionState.Open) return;
                c.BindFunction(new SQLiteFunctionAttribute("last_rows_affected", 0, FunctionType.Scalar), new LastRowsAffected(c));
                c.BindFunction(new SQLiteFunctionAttribute("charindex", 2, FunctionType.Scalar), new CharIndex());
                c.BindFunction(new SQLiteFunctionAttribute("charindex", 3, FunctionType.Scalar), new CharIndex());
            };
            return c;
        }
    }
}
