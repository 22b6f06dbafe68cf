/*
 * Imports financial-resource rows from an Excel sheet, writes them to the Financial_Resources
 * table and charts their sums grouped by the first six characters of TDate. LoadFromExcel fills
 * seven parallel lists, created by the constructor, where index i in each list describes sheet row
 * i + 2. AddBatchToDB then inserts one row per index. ET and CU turn title and unit text into enum
 * values by keyword search. DrawEarnedChart runs two grouped queries, one for E_Rial and one for
 * E_Euro, and joins both chart configurations into one window.onload script.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using OfficeOpenXml;
using System.IO;
using System.Data.SqlClient;
using System.Data;
using PMIS_General;

public class FR_Class : DB_BaseClass
{

    /// <summary>
    /// The lists are parallel, holding one entry per imported row, and AddBatchToDB walks them by
    /// the count of Codes.
    /// </summary>
    public List<String> Codes;
    public List<Currency_Unit> Units;
    public List<Earned_Type> Titles;    
    public List<String> Descs;
    public List<string> TDate; //TDate
    public List<decimal> E_Rial; // E Value in Rial
    public List<decimal> E_Euro; // E Value in Euro


    #region Static Method

    /// <summary>
    /// Columns A to F hold unit text, title text, description, date text, rial value and euro
    /// value.
    /// </summary>
    public static FR_Class LoadFromExcel(string FileName, string SheetName)
    {
        FR_Class FRC = new FR_Class();

        FileInfo newFile = new FileInfo(FileName);

        ExcelPackage package = new ExcelPackage(newFile);

        ExcelWorksheet worksheet = package.Workbook.Worksheets[SheetName];

        // Row 1 is the header; reading stops at the first row whose column A is empty.
        for (int r = 2; worksheet.Cells["A" + r].Value != null; r++)
        {
            FRC.Codes.Add((DateTime.Now.Ticks + r).ToString());
            FRC.Units.Add(CU(worksheet.Cells["A" + r].Text));
            FRC.Titles.Add(ET(worksheet.Cells["B" + r].Text));
            FRC.Descs.Add(worksheet.Cells["C" + r].Text);
            FRC.TDate.Add(worksheet.Cells["D" + r].Text);
            // Convert.ToDecimal turns an empty cell into 0.
            FRC.E_Rial.Add(Convert.ToDecimal(worksheet.Cells["E" + r].Value));
            FRC.E_Euro.Add(Convert.ToDecimal(worksheet.Cells["F" + r].Value));
        }

        return FRC;
    }


    /// <summary>
    /// Inserts one row per list index over a single connection without a transaction, so rows
    /// inserted before a failure stay in the table. Returns 1 when every insert succeeds and 0 when
    /// any exception occurs during the inserts.
    /// </summary>
    public static int AddBatchToDB(FR_Class FRC)
    {
        SqlConnection Conn = new SqlConnection(ConnectionStringStr);
        Conn.Open();

        try
        {
            for (int i = 0; i < FRC.Codes.Count; i++)
            {
                // No column list is given, so the value order Code, Unit, Title, Description,
                // TDate, E_Euro, E_Rial must match the table's column order, with E_Euro before
                // E_Rial.
                string SqlComm = "INSERT INTO [dbo].[Financial_Resources]           \r\n" +
                                "VALUES (@Code, @Unit, @Title, @Description, @TDate, @E_Euro, @E_Rial)";

                SqlCommand Sqlcomm = new SqlCommand(SqlComm, Conn);

                Sqlcomm.Parameters.Add(new SqlParameter("@Code", FRC.Codes[i]));
                // Enum values are stored as their integer values.
                Sqlcomm.Parameters.Add(new SqlParameter("@Unit", (int)FRC.Units[i]));
                Sqlcomm.Parameters.Add(new SqlParameter("@Title", (int)FRC.Titles[i]));
                Sqlcomm.Parameters.Add(new SqlParameter("@Description", FRC.Descs[i]));
                Sqlcomm.Parameters.Add(new SqlParameter("@TDate", FRC.TDate[i]));
                Sqlcomm.Parameters.Add(new SqlParameter("@E_Euro", FRC.E_Euro[i]));
                Sqlcomm.Parameters.Add(new SqlParameter("@E_Rial", FRC.E_Rial[i]));

                Sqlcomm.ExecuteNonQuery();



            }
            Conn.Close();
            return 1;


        }
        catch (Exception)
        {
            Conn.Close();
            return 0;
        }
    }

    #endregion Static Method


    #region Extras

    /// <summary>
    /// Branches are tested in order and the first match wins. A title holding both the keyword
    /// tested first and the one tested for Karkard therefore gives Alalhesab_Karkard, not Karkard.
    /// Text matching no keyword falls back to Alalhesab.
    /// </summary>
    public static Earned_Type ET(string t)
    {
        if (t.Trim().Contains("علی الحساب"))
        {
            if (t.Trim().Contains("مواد"))
            {
                return Earned_Type.Alalhesab_Masaleh;
            }
            else if (t.Trim().Contains("کارکرد"))
            {
                return Earned_Type.Alalhesab_Karkard;
            }
            else
            {
                return Earned_Type.Alalhesab;
            }

        }
        else if (t.Trim().Contains("کارکرد"))
        {
            return Earned_Type.Karkard;
        }
        else if (t.Trim().Contains("استقراض"))
        {
            if (t.Trim().Contains("عودت"))
            {
                return Earned_Type.OdatEsteghraz;
            }
            else
            {
                return Earned_Type.Esteghraaz;
            }            
        }
        else if (t.Trim().Contains("پیش دریافت"))
        {
            return Earned_Type.PishDaryaft;
        }
        else if (t.Trim().Contains("مصوبه"))
        {
            return Earned_Type.MosavabeShora;
        }
        else if (t.Trim().Contains("مساعدت"))
        {
            return Earned_Type.MosaedatMelli;
        }
        else return Earned_Type.Alalhesab;


    }

    /// <summary>
    /// Only text containing the keyword gives Rial; any other text, empty text included, gives
    /// Euro.
    /// </summary>
    public static Currency_Unit CU(string t)
    {
        if (t.Trim().Contains("ریالی"))
        {
            return Currency_Unit.Rial;
        }
        else
        {
            return Currency_Unit.Euro;
        }
    }

    /// <summary>
    /// LoadFromExcel relies on these empty lists already existing before it adds to them.
    /// </summary>
    public	FR_Class()
	{
        Codes = new List<string>();
        Units = new List<Currency_Unit>();
        Titles = new List<Earned_Type>();        
        Descs = new List<string>();
        TDate = new List<string>();
        E_Euro = new List<decimal>();
        E_Rial = new List<decimal>();
	}

    /// <summary>
    /// Sums E_Rial and then E_Euro per first six characters of TDate, comparing both bounds as text
    /// against that six-character prefix. Returns one script that draws the rial chart on canvas1
    /// and the euro chart on canvas2, or null if either query finds no rows.
    /// </summary>
    public static String DrawEarnedChart (string FromDate, string ToDate)
    {

        SqlConnection Conn = new SqlConnection(ConnectionStringStr);

        Conn.Open();

        string SqlComm = @"
        SELECT LEFT(T.TDate,6), SUM(T.E_Rial)
        FROM [dbo].[Financial_Resources] T
        WHERE LEFT(T.TDate,6)>=@FromDate AND LEFT(T.TDate,6) <= @ToDate
        GROUP BY LEFT(T.TDate,6) ORDER BY LEFT(T.TDate,6)";
        SqlCommand Sqlcomm = new SqlCommand(SqlComm, Conn);
        Sqlcomm.Parameters.AddWithValue("@FromDate", FromDate ?? "");
        Sqlcomm.Parameters.AddWithValue("@ToDate", ToDate ?? "");

        DataTable Dt = new DataTable();
        SqlDataAdapter sda = new SqlDataAdapter(Sqlcomm);
        sda.Fill(Dt);

        // The early return closes the connection itself; the later path closes it after the second
        // query.
        if (Dt.Rows.Count == 0) { Conn.Close(); return null; }

        // Both charts use the same colour, with 0.5 alpha for background and opaque for hover.
        string col1 = "\"rgba( 71,39,39,0.5)\"";
        string col4 = "\"rgba( 71,39,39,1)\"";

        DataSets ds = new DataSets();
        ds.ChartType = Chart_Type.Bar;
        ds.Label = "Rial";
        ds.Backgroundcolor = new List<string>();
        ds.Hovercolor = new List<string>();
        ds.data = new List<decimal>();

        List<String> items = new List<string>();
        foreach (DataRow dr in Dt.Rows)
        {
            ds.Backgroundcolor.Add(col1);
            ds.Hovercolor.Add(col4);
            ds.data.Add(Convert.ToDecimal(dr[1].ToString()));
            items.Add(dr[0].ToString());
        }

        List<DataSets> dss = new List<DataSets>();
        dss.Add(ds);
        ChartJS_Class chart = new ChartJS_Class(items, dss, Chart_Type.Bar, "animation:{animateScale: true}");
        string graph1 = chart.GenerateChartJS();

        SqlComm = @"SELECT LEFT(T.TDate,6), SUM(T.E_Euro)
        FROM [dbo].[Financial_Resources] T
        WHERE LEFT(T.TDate,6)>=@FromDate AND LEFT(T.TDate,6) <= @ToDate
        GROUP BY LEFT(T.TDate,6) ORDER BY LEFT(T.TDate,6)";
        Sqlcomm = new SqlCommand(SqlComm, Conn);
        Sqlcomm.Parameters.AddWithValue("@FromDate", FromDate ?? "");
        Sqlcomm.Parameters.AddWithValue("@ToDate", ToDate ?? "");
        Dt = new DataTable();
        sda = new SqlDataAdapter(Sqlcomm);
        sda.Fill(Dt);
        Conn.Close();

        if (Dt.Rows.Count == 0) return null;

        ds = new DataSets();
        ds.ChartType = Chart_Type.Bar;
        ds.Label = "Euro";
        ds.Backgroundcolor = new List<string>();
        ds.Hovercolor = new List<string>();
        ds.data = new List<decimal>();
        items = new List<string>();
        foreach (DataRow dr in Dt.Rows)
        {
            ds.Backgroundcolor.Add(col1);
            ds.Hovercolor.Add(col4);
            ds.data.Add(Convert.ToDecimal(dr[1].ToString()));
            items.Add(dr[0].ToString());
        }

        dss = new List<DataSets>();
        dss.Add(ds);
        chart = new ChartJS_Class(items, dss, Chart_Type.Bar, "animation:{animateScale: true}");
        string graph2 = chart.GenerateChartJS();

        string graph = "window.onload = function () {var ctx = document.getElementById('canvas1').getContext('2d'); var ctx2 = document.getElementById('canvas2').getContext('2d');  var myDollar = new Chart(canvas1, {" + graph1 + "});  var myEuro = new Chart(canvas2, {" + graph2 + "});  TToggle('ifa01','pb01'); TToggle('ifa02','pb02'); TToggle('ifa03','pb03'); TToggle('ifa04','pb04');};";

        return graph;

    }
    #endregion Extras
}
