/*
 * Reads debt amounts from SQL Server and maps debt codes to amounts held in two dictionaries.
 * GetDebts and LoadItems each open and close their own connection from the inherited
 * ConnectionStringStr: GetDebts builds a list ending in a total, and LoadItems lists the
 * Debt_Items table with zero costs. GetDebtValue combines lookups through GetValBes and GetValBed,
 * which read the instance fields TMDicBes and TMDicBed, so a caller must assign both before using
 * it.
 */
using PMIS_General;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;

public class Debt_Class : DB_BaseClass
{
    public Dictionary<int, decimal> TMDicBes;
    public Dictionary<int, decimal> TMDicBed;

    /// <summary>
    /// Works like Costs_Class.GetCosts but reads DebtItems: each row's Mande_Bedehkar becomes the
    /// Cost, and every item, the total included, is tagged Debt_Fields.Bazar.
    /// </summary>
    public static List<Debt_Items> GetDebts(string TDate)
    {
        List<Debt_Items> Res = new List<Debt_Items>();

        SqlConnection Conn = new SqlConnection(ConnectionStringStr);

        Conn.Open();

        string SqlComm = "SELECT T.MTitle Title, T.Mande_Bedehkar Debts\r\n" +
                                            "FROM TarazJari T\r\n" +
                                            "JOIN dbo.DebtItems F ON F.Code = T.MCode\r\n" +
                                            "WHERE T.TDate = @TDate";
        SqlCommand Sqlcomm = new SqlCommand(SqlComm, Conn);
        Sqlcomm.Parameters.AddWithValue("@TDate", TDate ?? "");

        DataTable Dt = new DataTable();
        SqlDataAdapter sda = new SqlDataAdapter(Sqlcomm);
        sda.Fill(Dt);

        foreach (DataRow dr in Dt.Rows)
        {
            Res.Add(new Debt_Items("", dr[0].ToString(), Debt_Fields.Bazar, Convert.ToDecimal(dr[1].ToString())));
        }
        // The total row uses "T" for both code and title; with no matching rows its Cost is 0.
        Res.Add(new Debt_Items("T", "T", Debt_Fields.Bazar, Res.Sum(x => x.Cost)));
        Conn.Close();

        return Res;
    }

    /// <summary>
    /// Maps a DMCode to a sum or difference of amounts looked up by account number; unlisted codes
    /// and several listed ones give 0.
    /// </summary>
    public decimal GetDebtValue(String DMCode)
    {
        switch (DMCode)
        {
            case "635737811102458348":
                return GetValBes(3121211) + GetValBes(3121281);
            case "635737811140408348":
                return GetValBes(3121213);
            case "635737811140498348":
                return GetValBes(3121212);
            case "635737811140598348":
                return GetValBes(3171851) + GetValBes(3171853);
            case "635737811140658348":
                return GetValBes(3171861) + GetValBes(3171863);
            case "635737811140708348":
                return GetValBes(3171871) + GetValBes(3171873);
            case "635737811140768348":
                return GetValBes(3171881) + GetValBes(3171883);
            case "635737811140818348":
                return GetValBes(3171891) + GetValBes(3171893);
            case "635737811140878348":
                return GetValBes(3141471);
            case "635737811140928348":
                return GetValBes(3121241);
            case "635737811165998348":
                return GetValBes(3121221);
            case "635737811166088348":
                return GetValBes(3121223);
            case "635737811166148348":
                // Example: TMDicBes holding 500 for 3141411 and 40 for 3141412, TMDicBed holding
                // 100 for 3141411, and no entry for 3141413 give 500 - 100 + 40 + 0 = 440.
                return GetValBes(3141411) - GetValBed(3141411) + GetValBes(3141412) + GetValBes(3141413);
            case "635737811166198348":
                return 0;
            case "635737811166368348":
                return GetValBes(3141421) + GetValBes(3141431);
            case "635737811198528348":
                return GetValBes(3141451) - GetValBed(3141451);
            case "635737811213178348":
                return GetValBes(3141441) - GetValBed(3141441) + GetValBes(3141521);
            case "635737811213248348":
                return GetValBes(3141491) + GetValBed(3141481);
            case "635737811213308348":
                return 0;
            case "635737811213618348":
                return GetValBes(3244111) + GetValBes(3244121) + GetValBes(3244131) - GetValBed(3244111) - GetValBed(3244121) - GetValBed(3244131);
            case "635737811213668348":
                return GetValBes(3151611) + GetValBes(3151613) + GetValBes(3151621) + GetValBes(3151623) + GetValBes(3151631) + GetValBes(3151641) + GetValBes(3151643);
            case "635737811213718348":
                return GetValBes(3161711);
            case "635737811213768348":
                return 0;
            case "635737811213818348":
                return 0;
            case "635737811213868348":
                return GetValBes(3161712);
            default:
                return 0;
        }
    }
    /// <summary>
    /// A missing key counts as 0 rather than throwing, so absent accounts drop out of
    /// GetDebtValue's sums; GetValBed does the same for TMDicBed.
    /// </summary>
    public decimal GetValBes(int t)
    {
        if (TMDicBes.Keys.Contains(t))
        {
            return TMDicBes[t];
        }
        else
        {
            return 0;
        }
    }
    public decimal GetValBed(int t)
    {
        if (TMDicBed.Keys.Contains(t))
        {
            return TMDicBed[t];
        }
        else
        {
            return 0;
        }
    }

    /// <summary>
    /// Columns are read by position: 0 becomes MCode, 1 becomes MTitle and 2 an integer cast to
    /// Debt_Fields. The cast also accepts integers that match no named member, and Cost starts at
    /// 0.
    /// </summary>
    public List<Debt_Items> LoadItems()
    {
        List<Debt_Items> Items = new List<Debt_Items>();

        SqlConnection Conn = new SqlConnection(ConnectionStringStr);

        Conn.Open();

        string SqlComm = "SELECT * FROM [dbo].[Debt_Items]";

        SqlDataAdapter sda = new SqlDataAdapter(SqlComm, Conn);

        DataTable dt = new DataTable();
        sda.Fill(dt);

        foreach (DataRow dr in dt.Rows)
        {
            Debt_Fields DF = (Debt_Fields)(Convert.ToInt32(dr[2].ToString()));
            Debt_Items DI = new Debt_Items(dr[0].ToString(), dr[1].ToString(), DF,0);
            Items.Add(DI);   
        }
        Conn.Close();

        return Items;
    }

    /// <summary>
    /// Returns DF1 to DF7 in the order Bazar, Darayi, GhatarShahri, Karkonan, Peymankar, Rahab,
    /// Sayer, and an empty string for any other value.
    /// </summary>
    public static string GetFieldName(Debt_Fields a)
    {
        switch (a)
        {
           case Debt_Fields.Bazar:
                return "DF1";           
           case Debt_Fields.Darayi:
                return "DF2";                
           case Debt_Fields.GhatarShahri:
                return "DF3";
           case Debt_Fields.Karkonan:
                return "DF4";
           case Debt_Fields.Peymankar:
                return "DF5";
           case Debt_Fields.Rahab:
                return "DF6";
           case Debt_Fields.Sayer:
                return "DF7";            
            default:
                return "";
        }
}
}

public class Debt_Items
{
    public string MCode { get; set; }
    public string MTitle { get; set; }
    public Debt_Fields NField { get ; set; }
    public decimal Cost { get; set; }

    public Debt_Items(string _MCode, string _MTitle, Debt_Fields _NField, decimal _Cost)
    {
        MCode = _MCode;
        MTitle = _MTitle;
        NField = _NField;
        Cost = _Cost;
    }
}
