/*
 * Reads cost figures from SQL Server and returns them either as a list of titled amounts ending in
 * a total or as Chart.js start-up scripts. Each method opens its own connection from the inherited
 * ConnectionStringStr, runs one parameterized batch into a DataTable and closes the connection, so
 * calls share no state. The chart methods read result columns by position, fill DataSets objects
 * with randomly drawn colours, pass them to ChartJS_Class and wrap its output in a window.onload
 * function. They return null when the query yields no rows.
 */
using PMIS_General;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;

public class Costs_Class : DB_BaseClass
{
    /// <summary>
    /// Returns one Cost_Items per TarazJari row whose MCode is in CostItems and whose TDate equals
    /// Year, then a total. IDs are positions: costs 10, 20 and 30 get IDs 0, 1 and 2, and the total
    /// gets ID 3, code "T" and cost 60. With no matching rows only the total remains, with ID 0 and
    /// cost 0.
    /// </summary>
    public static List<Cost_Items> GetCosts(string Year)
    {
        List<Cost_Items> Res = new List<Cost_Items>();

        SqlConnection Conn = new SqlConnection(ConnectionStringStr);

        Conn.Open();

        // Only Mande_Bedehkar is read here, while the chart methods use Mande_Bedehkar minus
        // Mande_Bestankar, so the list and the charts can disagree for one date.
        string SqlComm = "SELECT T.MTitle Title, T.Mande_Bedehkar Costs\r\n" +
                                            "FROM TarazJari T\r\n" +
                                            "JOIN dbo.CostItems F ON F.Code = T.MCode\r\n" +
                                            "WHERE T.TDate = @Year";
        SqlCommand Sqlcomm = new SqlCommand(SqlComm, Conn);
        // SqlClient treats a parameter whose Value is null as not supplied, so a null Year is sent
        // as an empty string.
        Sqlcomm.Parameters.AddWithValue("@Year", Year ?? "");

        DataTable Dt = new DataTable();
        SqlDataAdapter sda = new SqlDataAdapter(Sqlcomm);
        sda.Fill(Dt);

        int i = 0;

        foreach (DataRow dr in Dt.Rows)
        {
            Res.Add(new Cost_Items(i, "", dr[0].ToString(), Convert.ToDecimal(dr[1].ToString())));            
            i++;
        }
        // The total sums the items already in Res, so it must come after the loop and never counts
        // itself.
        Res.Add(new Cost_Items(i, "T", "Total", Res.Sum(x => x.ICost)));
        Conn.Close();

        return Res;
    }

    /// <summary>
    /// Bars show each TDate's cost between FromDate and ToDate, and a line shows the running total
    /// since FromDate; null means no dates fell in the range.
    /// </summary>
    public static string DrawCostTrendChart(string FromDate, string ToDate)
    {
        int[] rgb = new int[3];
        string col1, col2, col3, col4;
        col1 = col2 = col3 = col4 = "";

        // The seed is nine digits of the tick count starting at index 6, at most 999,999,999, so
        // it fits in an Int32.
        Random random1 = new Random(Convert.ToInt32(DateTime.Now.Ticks.ToString().Substring(6, 9)));

        SqlConnection Conn = new SqlConnection(ConnectionStringStr);

        Conn.Open();

        // @Tb gets one row per TDate across the whole table, numbered in TDate order, holding the
        // summed Mande_Bedehkar minus Mande_Bestankar of cost items. The final SELECT adds, for
        // each row in range, the sum of Cur_Cost over rows up to its RN with TDate at or after
        // @FromDate. Example: costs 5, 7 and 4 on d1, d2 and d3 with FromDate d2 give (d2, 7, 7)
        // and (d3, 4, 11). Dates compare as nvarchar text, so they must sort in date order as
        // strings.
        string SqlComm = "DECLARE @Tb TABLE(RN INT, TDate NVARCHAR(20), Cur_Cost DECIMAL(20,0))\r\n" +
                                                "DECLARE @LastCost decimal(20,0) DECLARE @FromDate nvarchar(20) = @P_FromDate DECLARE @ToDate nvarchar(20) = @P_ToDate\r\n" +
                                                "INSERT INTO @Tb \r\n" +
                                                "SELECT \r\n\t" +
                                                "ROW_NUMBER() OVER (ORDER BY T.TDate), \r\n\t" +
                                                "[TDate], \r\n\t" +
                                                "SUM([Mande_Bedehkar] - [Mande_Bestankar]) Cost \r\n" +
                                                "FROM [dbo].[TarazJari] T \r\n" +
                                                "JOIN dbo.CostItems F ON F.Code = T.MCode\r\n" +
                                                "GROUP BY T.TDate\r\n\r\n" +
                                                "SELECT T.*, \r\n\t" +
                                                "(\r\n\t\t" +
                                                    "SELECT \r\n\t\t\t" +
                                                        "SUM(F.Cur_Cost) \r\n\t\t" +
                                                    "FROM @Tb F \r\n\t\t" +
                                                    "WHERE F.RN <= T.RN AND F.TDate >= @FromDate\r\n\t" +
                                                ") \r\n" +
                                                "FROM @Tb T \r\n" +
                                                "WHERE T.TDate <= @ToDate AND T.TDate >= @FromDate";
        SqlCommand Sqlcomm = new SqlCommand(SqlComm, Conn);
        Sqlcomm.Parameters.AddWithValue("@P_FromDate", FromDate ?? "");
        Sqlcomm.Parameters.AddWithValue("@P_ToDate", ToDate ?? "");

        DataTable Dt = new DataTable();
        SqlDataAdapter sda = new SqlDataAdapter(Sqlcomm);
        sda.Fill(Dt);
        Conn.Close();

        if (Dt.Rows.Count == 0) return null;
        else
        {
            // Bar colour components lie in 0 to 149 and line colour components in 0 to 249; each
            // colour yields a 0.5 alpha background string and a 0.8 alpha hover string, each
            // wrapped in double quotes.
            rgb = new int[] { random1.Next(150), random1.Next(150), random1.Next(150) };
            col1 = "\"" + "rgba(" + rgb[0] + "," + rgb[1] + "," + rgb[2] + ",0.5)" + "\"";
            col2 = "\"" + "rgba(" + rgb[0] + "," + rgb[1] + "," + rgb[2] + ",0.8)" + "\"";

            rgb = new int[] { random1.Next(250), random1.Next(250), random1.Next(250) };
            col3 = "\"" + "rgba(" + rgb[0] + "," + rgb[1] + "," + rgb[2] + ",0.5)" + "\"";
            col4 = "\"" + "rgba(" + rgb[0] + "," + rgb[1] + "," + rgb[2] + ",0.8)" + "\"";

            DataSets ds = new DataSets();
            ds.Label = "Periodic";
            ds.ChartType = Chart_Type.Bar;            

            DataSets ds2 = new DataSets();
            ds2.Label = "Total";
            ds2.ChartType = Chart_Type.Line;

            List<string> label = new List<string>();
            List<DataSets> dss = new List<DataSets>();




            // Columns come by position from SELECT T.*: 1 is TDate, 2 is Cur_Cost and 3 is the
            // running sum, so changing @Tb or the SELECT shifts these indexes.
            for (int i = 0; i < Dt.Rows.Count; i++)
            {
                label.Add(Dt.Rows[i][1].ToString());
                ds.data.Add(Convert.ToDecimal(Dt.Rows[i][2]));
                ds2.data.Add(Convert.ToDecimal(Dt.Rows[i][3]));
                ds.Backgroundcolor.Add(col1);
                ds2.Backgroundcolor.Add(col3);
                ds.Hovercolor.Add(col2);
                ds2.Hovercolor.Add(col4);
            }
            dss.Add(ds);
            dss.Add(ds2);
            ChartJS_Class chart = new ChartJS_Class(label, dss, Chart_Type.Bar, "animation:{animateScale: true}");

            // Assigning window.onload replaces any earlier handler; the chart is built on the
            // element with id canvasCosts, and the page must also define TToggle.
            string graph = " window.onload = function () { var ctx1 = document.getElementById('canvasCosts').getContext('2d'); var myBar = new Chart(canvasCosts, {" + chart.GenerateChartJS() + "}); TToggle('ifa01','pb01'); TToggle('ifa02','pb02'); TToggle('ifa04','pb04'); TToggle('ifa05','pb05');};";

            return graph;
        }
    }
    /// <summary>
    /// Charts cumulative cost, income, and income minus cost per TDate up to ToDate. A FromDate of
    /// "0" counts from the first date; any other FromDate makes cost and income relative to what
    /// came before it.
    /// </summary>
    public static string DrawProfitChart(string FromDate, string ToDate)
    {
        int[] rgb1 = new int[3];
        string col1, col2, col3, col4, col5, col6;
        col1 = col2 = col3 = col4 = col5 = col6 = "";

        Random random1 = new Random(Convert.ToInt32(DateTime.Now.Ticks.ToString().Substring(6, 9)));

        SqlConnection Conn = new SqlConnection(ConnectionStringStr);

        Conn.Open();

        string SqlComm = "";

        // In this branch the batch never reads @P_FromDate, though it is still added below.
        if (FromDate == "0")
        {
            // Cum_Cost is the running total of per-date cost from the first date. Each date joins
            // the Statement_Main rows that share its first seven date characters and have a
            // non-empty TaskMaster_Confirmed_Date. InCome is Rial plus 0.9 times Euro: Rial 1000
            // and Euro 100 give 1090, and with Cum_Cost 400 Revenue is 690. Several matching
            // statements repeat the date.
            SqlComm = "DECLARE @Tb1 TABLE(RN INT, TDate NVARCHAR(20), Cur_Cost DECIMAL(20,0)) \r\n" +
                                            "DECLARE @ToDate nvarchar(20) = @P_ToDate\r\n" +
                                            "INSERT INTO @Tb1 \r\n" +
                                            "SELECT ROW_NUMBER() OVER (ORDER BY T.TDate) , [TDate], SUM([Mande_Bedehkar] - [Mande_Bestankar]) Cost \r\n" +
                                            "FROM [dbo].[TarazJari] T \r\n" +
                                            "JOIN dbo.CostItems F ON F.Code = T.MCode\r\n" +
                                            "GROUP BY T.TDate\r\n" +
                                            "SELECT M.*, (M.InCome - M.Cum_Cost) Revenue \r\n" +
                                            "FROM (\r\n\t" +
                                            "SELECT T.TDate, \r\n\t\t" +
                                                "(SELECT SUM(F.Cur_Cost)\tFROM @Tb1 F \r\n\t\t" +
                                                "WHERE F.RN <= T.RN) Cum_Cost, \r\n\t\t" +
                                                "(K.TaskMaster_Confirmed_Rial_C + 0.9*K.TaskMaster_Confirmed_Euro_C) InCome \r\n\t" +
                                            "FROM @Tb1 T \r\n\t" +
                                            "JOIN dbo.Statement_Main K ON LEFT(K.Statement_Date,7) = LEFT(T.TDate,7)\r\n\t" +
                                            "WHERE T.TDate<= @ToDate AND K.TaskMaster_Confirmed_Date != ''\r\n" +
                                            ") M \r\n" +
                                            "ORDER BY TDate";
        }
        else
        {
            // Two baselines are subtracted here. @LastCost sums Cur_Cost over dates before
            // @FromDate, and @LastIncome is the income of the latest statement dated before
            // @FromDate, taken without the confirmation filter. Example: prior cost 100 and
            // running total 150 give Cum_Cost 50; income 500 over a baseline of 300 gives 200, so
            // Revenue is 150.
            SqlComm = "DECLARE @Tb1 TABLE(RN INT, TDate NVARCHAR(20), Cur_Cost DECIMAL(20,0)) \r\n" +
                                        "DECLARE @LastCost decimal(20,0) DECLARE @LastIncome decimal(20,0)\r\n" +
                                        "DECLARE @FromDate nvarchar(20) = @P_FromDate \r\n" +
                                        "DECLARE @ToDate nvarchar(20) = @P_ToDate\r\n" +
                                        "INSERT INTO @Tb1 \r\n" +
                                        "SELECT ROW_NUMBER() OVER (ORDER BY T.TDate), [TDate], SUM([Mande_Bedehkar] - [Mande_Bestankar]) Cost \r\n" +
                                        "FROM [dbo].[TarazJari] T JOIN dbo.CostItems F ON F.Code = T.MCode GROUP BY T.TDate\r\n" +
                                        "SET @LastIncome = (SELECT TOP(1) (T.TaskMaster_Confirmed_Rial_C + 0.9*T.TaskMaster_Confirmed_Euro_C) FROM dbo.Statement_Main T WHERE T.Statement_Date < @FromDate ORDER BY T.Statement_Date DESC)\r\n" +
                                        "SET @LastCost = (SELECT SUM(F.Cur_Cost) FROM @Tb1 F WHERE F.TDate < @FromDate)\r\n" +
                                        "SELECT M.*, (M.InCome - M.Cum_Cost) Revenue FROM (\r\n" +
                                        "SELECT T.TDate,\r\n\t" +
                                        "(SELECT SUM(F.Cur_Cost) FROM @Tb1 F WHERE F.RN <= T.RN)- @LastCost  Cum_Cost, \r\n\t" +
                                        "(K.TaskMaster_Confirmed_Rial_C + 0.9*K.TaskMaster_Confirmed_Euro_C) - @LastIncome InCome \r\n" +
                                        "FROM @Tb1 T\r\n" +
                                        "JOIN dbo.Statement_Main K ON LEFT(K.Statement_Date,7) = LEFT(T.TDate,7)\r\n" +
                                        "WHERE T.TDate >= @FromDate AND T.TDate<= @ToDate AND K.TaskMaster_Confirmed_Date != '') M ORDER BY TDate";

        }
        SqlCommand Sqlcomm = new SqlCommand(SqlComm, Conn);
        Sqlcomm.Parameters.AddWithValue("@P_FromDate", FromDate ?? "");
        Sqlcomm.Parameters.AddWithValue("@P_ToDate", ToDate ?? "");

        DataTable Dt = new DataTable();
        SqlDataAdapter sda = new SqlDataAdapter(Sqlcomm);
        sda.Fill(Dt);
        Conn.Close();

        if (Dt.Rows.Count == 0) return null;
        else
        {
            // Three colours with components in 0 to 254, each giving a 0.75 alpha background
            // string and an opaque hover string.
            rgb1 = new int[] { random1.Next(255), random1.Next(255), random1.Next(255) };
            col1 ="\"" + "rgba(" + rgb1[0] + "," + rgb1[1] + "," + rgb1[2] + ",0.75)" + "\"";
            col2 = "\"" + "rgba(" + rgb1[0] + "," + rgb1[1] + "," + rgb1[2] + ",1)" + "\"";

            rgb1 = new int[] { random1.Next(255), random1.Next(255), random1.Next(255) };
            col3 ="\"" + "rgba(" + rgb1[0] + "," + rgb1[1] + "," + rgb1[2] + ",0.75)" + "\"";
            col4 = "\"" + "rgba(" + rgb1[0] + "," + rgb1[1] + "," + rgb1[2] + ",1)" + "\"";

            rgb1 = new int[] { random1.Next(255), random1.Next(255), random1.Next(255) };
            col5 ="\"" + "rgba(" + rgb1[0] + "," + rgb1[1] + "," + rgb1[2] + ",0.75)" + "\"";
            col6 = "\"" + "rgba(" + rgb1[0] + "," + rgb1[1] + "," + rgb1[2] + ",1)" + "\"";


            DataSets ds = new DataSets();
            ds.Label = "Cost and Income";
            ds.ChartType = Chart_Type.Line;

            DataSets ds2 = new DataSets();
            ds2.Label = "Costs";
            ds2.ChartType = Chart_Type.Bar;

            DataSets ds3 = new DataSets();
            ds3.Label = "Incomes";
            ds3.ChartType = Chart_Type.Bar;

            List<string> label = new List<string>();
            List<DataSets> dss = new List<DataSets>();




            // Columns by position are 0 TDate, 1 Cum_Cost, 2 InCome and 3 Revenue; ds takes
            // Revenue as a line, and ds2 and ds3 take cost and income as bars.
            for (int i = 0; i < Dt.Rows.Count; i++)
            {
                label.Add(Dt.Rows[i][0].ToString());
                ds.data.Add(Convert.ToDecimal(Dt.Rows[i][3]));
                ds2.data.Add(Convert.ToDecimal(Dt.Rows[i][1]));
                ds3.data.Add(Convert.ToDecimal(Dt.Rows[i][2]));
                ds.Backgroundcolor.Add(col1);
                ds2.Backgroundcolor.Add(col3);
                ds3.Backgroundcolor.Add(col5);
                ds.Hovercolor.Add(col2);
                ds2.Hovercolor.Add(col4);
                ds3.Hovercolor.Add(col6);
            }
            dss.Add(ds);
            dss.Add(ds2);
            dss.Add(ds3);
            ChartJS_Class chart = new ChartJS_Class(label, dss, Chart_Type.Bar, "animation:{animateScale: true}");

            string graph = " window.onload = function () { var ctx1 = document.getElementById('canvasProfit').getContext('2d'); var myBar = new Chart(canvasProfit, {" + chart.GenerateChartJS() + "}); TToggle('ifa01','pb01'); TToggle('ifa02','pb02'); TToggle('ifa04','pb04'); TToggle('ifa05','pb05');};";

            return graph;
        }
    }
}

/// <summary>
/// ICode is empty for ordinary lines and "T" for the total row built by GetCosts, and ID is the
/// item's position in that list.
/// </summary>
public class Cost_Items
{
    public int ID;
    public string ICode { get; set; }
    public string ITitle { get; set; }
    public decimal ICost { get; set; }

    public Cost_Items(int _ID, string _ICode, string _ITitle, decimal _ICost)
    {
        ID = _ID;
        ICode = _ICode;
        ITitle = _ITitle;
        ICost = _ICost;
    }
}
