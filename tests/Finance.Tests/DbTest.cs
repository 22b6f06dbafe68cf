using System;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using OfficeOpenXml;
using Xunit;

// The tests share DB_BaseClass.ConnectionStringStr, so they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Gives each test a fresh SQLite file with the tables of src/schema.sql, and the workbooks it
/// needs, in a temporary folder.
/// </summary>
public abstract class DbTest : IDisposable
{
    protected readonly string Dir = Directory.CreateTempSubdirectory("finance").FullName;

    protected DbTest()
    {
        DB_BaseClass.ConnectionStringStr = "Data Source=" + Path.Combine(Dir, "finance.db");
        Exec(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "schema.sql")));
    }

    public void Dispose()
    {
        Directory.Delete(Dir, true);
    }

    /// <summary>Runs sql with values bound to @p0, @p1, …</summary>
    protected static void Exec(string sql, params object[] values)
    {
        SqlConnection con = new SqlConnection(DB_BaseClass.ConnectionStringStr);
        con.Open();
        SqlCommand cmd = new SqlCommand(sql, con);
        for (int i = 0; i < values.Length; i++)
            cmd.Parameters.AddWithValue("@p" + i, values[i]);
        cmd.ExecuteNonQuery();
        con.Close();
    }

    protected static DataTable Query(string sql)
    {
        SqlConnection con = new SqlConnection(DB_BaseClass.ConnectionStringStr);
        con.Open();
        DataTable dt = new DataTable();
        new SqlDataAdapter(sql, con).Fill(dt);
        con.Close();
        return dt;
    }

    protected static void Ledger(string mCode, string tDate, decimal bed, decimal bes = 0)
    {
        Exec("INSERT INTO TarazJari (MCode, MTitle, TDate, Mande_Bedehkar, Mande_Bestankar) VALUES (@p0, @p1, @p2, @p3, @p4)",
            mCode, "Account " + mCode, tDate, bed, bes);
    }

    /// <summary>Saves a workbook of one sheet whose rows start at row 1, column A.</summary>
    protected string Workbook(string sheet, params object[][] rows)
    {
        string file = Path.Combine(Dir, Guid.NewGuid() + ".xlsx");
        using (ExcelPackage package = new ExcelPackage())
        {
            AddSheet(package, sheet, rows);
            package.SaveAs(new FileInfo(file));
        }
        return file;
    }

    protected static void AddSheet(ExcelPackage package, string sheet, object[][] rows)
    {
        ExcelWorksheet ws = package.Workbook.Worksheets.Add(sheet);
        for (int r = 0; r < rows.Length; r++)
            for (int c = 0; c < rows[r].Length; c++)
                ws.Cells[r + 1, c + 1].Value = rows[r][c];
    }
}
