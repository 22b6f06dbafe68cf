/*
 * Reads account rows from a worksheet into parallel lists and writes them, one database row per
 * entry, into the TarazJari table. LoadFromExcel fills a new instance in which entry i of every
 * list describes the same sheet row, and it stamps one EDate for the whole batch. AddBatchToDB
 * then walks those lists by index.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.IO;
using OfficeOpenXml;

public class TarazJari_Class : DB_BaseClass
{
    /// <summary>
    /// Generated row keys, one per loaded row; its Count drives the insert loop, so every other
    /// list needs at least as many entries.
    /// </summary>
    public List<string> Codes;
    public List<string> MCode;
    public List<string> MTitle;
    public List<decimal> Gardesh_Bed;
    public List<decimal> Gardesh_Bes;
    public List<decimal> Mande_Bed;
    public List<decimal> Mande_Bes;
    public string EDate;
    public string TDate;

    public static TarazJari_Class LoadFromExcel(string FileName, string SheetName, string TaDate)
    {
        int ColBedehkar = 3;
        int ColBestankar = 4;
        int FirstRow = 1;

        TarazJari_Class TN = new TarazJari_Class();
        TN.Codes = new List<string>();
        TN.MCode = new List<string>();
        TN.MTitle = new List<string>();
        TN.Gardesh_Bed = new List<decimal>();
        TN.Gardesh_Bes = new List<decimal>();
        TN.Mande_Bed = new List<decimal>();
        TN.Mande_Bes = new List<decimal>();
        TN.EDate = DateTime.Now.Ticks.ToString();
        TN.TDate = TaDate;

        FileInfo newFile = new FileInfo(FileName);

        ExcelPackage package = new ExcelPackage(newFile);

        ExcelWorksheet worksheet = package.Workbook.Worksheets[SheetName];

        // Data starts on row 2 and stops at the first row whose column A is empty; a row with
        // column A set but column B empty throws on ToString.
        for (int r = FirstRow + 1; worksheet.Cells["A" + r].Value != null; r++)
        {
            // Consecutive calls can return the same tick count, so the row number is added to keep
            // the codes of a batch unique.
            TN.Codes.Add((DateTime.Now.Ticks + r).ToString());
            string MCode = worksheet.Cells["A" + r].Value.ToString();
            TN.MCode.Add(MCode);
            string MTitle = worksheet.Cells["B" + r].Value.ToString();
            TN.MTitle.Add(MTitle);
            // Only the balance columns come from the sheet, and both turnover values are stored as
            // zero.
            decimal gBed = 0;
            TN.Gardesh_Bed.Add(gBed);
            decimal gBes = 0;
            TN.Gardesh_Bes.Add(gBes);
            // Column 3 is C and column 4 is D, and an empty cell converts to 0, so C=500 with D
            // blank yields Mande_Bed 500 and Mande_Bes 0.
            decimal mbed = Convert.ToDecimal(worksheet.Cells[r, ColBedehkar].Value);
            TN.Mande_Bed.Add(mbed);
            decimal mBes = Convert.ToDecimal(worksheet.Cells[r, ColBestankar].Value);
            TN.Mande_Bes.Add(mBes);
        }

        return TN;
    }

    public static int AddBatchToDB(TarazJari_Class TN, string TaDate)
    {
        SqlConnection con = new SqlConnection(ConnectionStringStr);
        con.Open();
        try
        {
            for (int i = 0; i < TN.Codes.Count; i++)
            {
                // The statement has no column list, so the order of these values must match the
                // table's column order.
                string Query = @"INSERT INTO [dbo].[TarazJari]           
                                VALUES (@Code, @TDate, @EDate, @MCode, @MTitle, @Gardesh_Bedehkar, @Gardesh_Bestankar, @Mande_Bedehkar, @Mande_Bestankar)";

                SqlCommand cmd = new SqlCommand(Query, con);

                cmd.Parameters.Add(new SqlParameter("@Code", TN.Codes[i]));
                cmd.Parameters.Add(new SqlParameter("@TDate", TN.TDate));
                cmd.Parameters.Add(new SqlParameter("@EDate", TN.EDate));
                cmd.Parameters.Add(new SqlParameter("@MCode", TN.MCode[i]));
                cmd.Parameters.Add(new SqlParameter("@MTitle", TN.MTitle[i]));
                cmd.Parameters.Add(new SqlParameter("@Gardesh_Bedehkar", TN.Gardesh_Bed[i]));
                cmd.Parameters.Add(new SqlParameter("@Gardesh_Bestankar", TN.Gardesh_Bes[i]));
                cmd.Parameters.Add(new SqlParameter("@Mande_Bedehkar", TN.Mande_Bed[i]));
                cmd.Parameters.Add(new SqlParameter("@Mande_Bestankar", TN.Mande_Bes[i]));
                cmd.ExecuteNonQuery();
            }

            // Returns 1 after every row is inserted and 0 if any insert throws; rows written
            // before the failure remain, since no transaction wraps the loop, and a failure in
            // Open is not caught.
            con.Close();
            return 1;
        }
        catch (Exception)
        {
            con.Close();
            return 0;
        }
    }
}
