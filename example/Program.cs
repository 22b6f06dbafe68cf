using System;
using System.Data.SqlClient;
using System.IO;

// Imports one trial-balance sheet into finance.db in the working folder, then prints the cost list
// of its date and the cost trend chart script.
// Usage: dotnet run --project example -- <workbook.xlsx> <sheet> <date> [ledger codes counted as costs...]
class Program
{
    static void Main(string[] args)
    {
        string file = args[0], sheet = args[1], date = args[2];
        bool isNew = !File.Exists("finance.db");
        DB_BaseClass.ConnectionStringStr = "Data Source=finance.db";

        SqlConnection con = new SqlConnection(DB_BaseClass.ConnectionStringStr);
        con.Open();
        if (isNew)
            new SqlCommand(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "schema.sql")), con).ExecuteNonQuery();
        for (int i = 3; i < args.Length; i++)
        {
            SqlCommand cmd = new SqlCommand("INSERT INTO [dbo].[CostItems] ([Code]) VALUES (@Code)", con);
            cmd.Parameters.AddWithValue("@Code", args[i]);
            cmd.ExecuteNonQuery();
        }
        con.Close();

        TarazJari_Class tj = TarazJari_Class.LoadFromExcel(file, sheet, date);
        TarazJari_Class.AddBatchToDB(tj, date);

        foreach (Cost_Items item in Costs_Class.GetCosts(date))
            Console.WriteLine(item.ITitle + "\t" + item.ICost);

        Console.WriteLine(Costs_Class.DrawCostTrendChart(date, date));
    }
}
