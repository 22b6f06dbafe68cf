/*
 * Imports one year's column of a fixed-name Excel sheet into parallel lists and inserts them into
 * the PeymanDarJaryan table. LoadFromExcel picks the column whose header equals the year, reads 61
 * fixed rows and stores the year once in TDate. AddBatchToDB writes one row per index, all with
 * that TDate.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using OfficeOpenXml;
using System.IO;
using System.Data.SqlClient;
using PMIS_General;

public class PeymanDarJaryan_Class : DB_BaseClass
{
    /// <summary>
    /// Code, MCode and Cost are parallel lists filled by LoadFromExcel; the constructor leaves them
    /// null.
    /// </summary>
    public List<String> Code;
    public List<String> MCode;
    public String TDate;
    public List<decimal> Cost;

	public PeymanDarJaryan_Class()
	{ 
	}

    #region Static Method

    public static PeymanDarJaryan_Class LoadFromExcel(string FileName, string CYear)
    {
        PeymanDarJaryan_Class PJ = new PeymanDarJaryan_Class();

        PJ.Code = new List<string>();
        PJ.Cost = new List<decimal>();
        PJ.MCode = new List<string>();

        FileInfo newFile = new FileInfo(FileName);
        ExcelPackage excel = new ExcelPackage(newFile);
        ExcelWorksheet ws = excel.Workbook.Worksheets["پیمان درجریان "];

        int ResCols = 1;

        // Searches header columns 3 to 11 for CYear; a year that none of them holds stops the import.
        for (int i = 3; i < 12; i++)
        {
            if(ws.Cells[1, i].Value?.ToString() == CYear)
            {
                ResCols = i;
                break;
            }
        }
        if (ResCols == 1) throw new ArgumentException("Year " + CYear + " is not in header columns 3 to 11.", "CYear");

        PJ.TDate = CYear;

        // Starting from Row 2
        for (int i = 2; i <=62; i++)
        {
            // The code is the current tick count plus the row number, so rows read within the same
            // tick still get different codes.
            PJ.Code.Add((DateTime.Now.Ticks + i).ToString());
            // Column A must hold a value on each of rows 2 to 62, because its Value is read
            // through ToString; an empty cost cell becomes 0.
            PJ.MCode.Add(ws.Cells["A" + i.ToString()].Value.ToString());
            PJ.Cost.Add(Convert.ToDecimal(ws.Cells[i, ResCols].Value));
        }

        return PJ;
        
    }


    /// <summary>
    /// Inserts each index over one connection without a transaction and returns 0 once all inserts
    /// have run; an exception propagates to the caller.
    /// </summary>
    public static int AddBatchToDB(PeymanDarJaryan_Class PJ)
    {
        SqlConnection Conn = new SqlConnection(ConnectionStringStr);
        Conn.Open();

        for (int i = 0; i < PJ.Code.Count; i++)
                {
                    string SqlComm = "INSERT INTO [dbo].[PeymanDarJaryan]" +
                                    "([Code],[MCode],[TDate],[Cost])\r\n" +
                                    "VALUES(@Code, @MCode, @TDate, @Cost)";
                    SqlCommand Sqlcomm = new SqlCommand(SqlComm, Conn);

                    Sqlcomm.Parameters.Add(new SqlParameter("@Code", PJ.Code[i]));
                    Sqlcomm.Parameters.Add(new SqlParameter("@MCode", PJ.MCode[i]));
                    Sqlcomm.Parameters.Add(new SqlParameter("@TDate", PJ.TDate));
                    Sqlcomm.Parameters.Add(new SqlParameter("@Cost", PJ.Cost[i]));

                    Sqlcomm.ExecuteNonQuery();
                }   

        Conn.Close();

        return 0;
    }

    #endregion Static Method
}
