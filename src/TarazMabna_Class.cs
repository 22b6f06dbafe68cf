/*
 * Loads a fixed block of rows, each holding codes, titles and four amounts, from a workbook and
 * inserts them into the TarazMabna table. LoadFromExcel takes the batch date text from the ONVAN
 * sheet and the rows from the tarazmabna sheet. It fills parallel lists in which index i of each
 * list belongs to the same row. AddBatchToDB then inserts one row per index over a single open
 * connection.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.IO;
using OfficeOpenXml;

public class TarazMabna_Class : DB_BaseClass
{
    public List<string> Code;
    public string TDate;
    public string EDate;
    public List<string> MCode;
    public List<string> MTitle;
    public List<decimal> Gardesh_Bed;
    public List<decimal> Gardesh_Bes;
    public List<decimal> Mande_Bed;
    public List<decimal> Mande_Bes;

    public TarazMabna_Class()
    {
    }

    public static TarazMabna_Class LoadFromExcel(string FileName)
    {
        TarazMabna_Class tn = new TarazMabna_Class();
        FileInfo newFile = new FileInfo(FileName);

        ExcelPackage package = new ExcelPackage(newFile);
        ExcelWorksheet onvanSheet = package.Workbook.Worksheets["ONVAN"];
        // B2 must hold at least three '/'-separated integers that form a valid year, month and
        // day, or the DateTime construction throws; TDate keeps the original text, not the parsed
        // date.
        string DateString = onvanSheet.Cells["B2"].Value.ToString();
        string[] DSplit = DateString.Split('/');
        DateTime MDate = new DateTime(Convert.ToInt32(DSplit[0]), Convert.ToInt32(DSplit[1]), Convert.ToInt32(DSplit[2]));
        tn.TDate = DateString;
        ExcelWorksheet worksheet = package.Workbook.Worksheets["tarazmabna"];

        // One tick value shared by every row of the batch.
        tn.EDate = DateTime.Now.Ticks.ToString();
        tn.Code = new List<string>();
        tn.MCode = new List<string>();
        tn.MTitle = new List<string>();
        tn.Gardesh_Bed = new List<decimal>();
        tn.Gardesh_Bes = new List<decimal>();
        tn.Mande_Bed = new List<decimal>();
        tn.Mande_Bes = new List<decimal>();

        // Rows 3 through 428 inclusive, 426 rows, are read whatever the sheet holds; an empty cell
        // in column A or B throws, while empty amount cells give 0.
        for (int i = 3; i <= 428; i++)
        {
            // Tick values may repeat between fast iterations, so the row number is added to keep
            // Code unique.
            tn.Code.Add((DateTime.Now.Ticks + i).ToString());
            string MCode = worksheet.Cells["A" + i.ToString()].Value.ToString();
            tn.MCode.Add(MCode);
            string MTitle = worksheet.Cells["B" + i.ToString()].Value.ToString();
            tn.MTitle.Add(MTitle);
            // Columns C to F map to Gardesh_Bed, Gardesh_Bes, Mande_Bed and Mande_Bes, so C3=100
            // with D3 blank gives 100 and 0 for the first entry.
            decimal GBed = Convert.ToDecimal(worksheet.Cells["C" + i.ToString()].Value);
            tn.Gardesh_Bed.Add(GBed);
            decimal GBes = Convert.ToDecimal(worksheet.Cells["D" + i.ToString()].Value);
            tn.Gardesh_Bes.Add(GBes);
            decimal MBed = Convert.ToDecimal(worksheet.Cells["E" + i.ToString()].Value);
            tn.Mande_Bed.Add(MBed);
            decimal MBes = Convert.ToDecimal(worksheet.Cells["F" + i.ToString()].Value);
            tn.Mande_Bes.Add(MBes);
        }
        return tn;
    }

    public static int AddBatchToDB(TarazMabna_Class TN)
    {
        SqlConnection con = new SqlConnection(ConnectionStringStr);
        con.Open();
        // Code.Count sets the loop length; each pass builds a fresh command with one insert whose
        // columns are named explicitly.
        for (int i = 0; i < TN.Code.Count; i++)
        {
            string Query = @"INSERT INTO [dbo].[TarazMabna]([Code],[TDate],[EDate],[MCode],[MTitle],[Gardesh_Bedehkar],[Gardesh_Bestankar],[Mande_Bedehkar],[Mande_Bestankar])
                                    VALUES(@Code, @TDate, @EDate, @MCode, @MTitle, @Gardesh_Bedehkar, @Gardesh_Bestankar, @Mande_Bedehkar, @Mande_Bestankar)";

            SqlCommand cmd = new SqlCommand(Query, con);

            cmd.Parameters.Add(new SqlParameter("@Code", TN.Code[i]));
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
        // Returns 0 once all rows are inserted; an exception from any insert propagates to the
        // caller, and earlier inserts remain because no transaction is used.
        con.Close();
        return 0;
    }
}
