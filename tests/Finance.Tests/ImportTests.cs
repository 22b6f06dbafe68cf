/*
 * Checks the Excel imports of TarazJari, TarazMabna and PeymanDarJaryan: which rows each one
 * reads, that bad input is refused, and what the stored rows add up to.
 */
using System;
using System.IO;
using System.Linq;
using OfficeOpenXml;
using Xunit;

public class ImportTests : DbTest
{
    [Fact]
    public void TarazJariImportFeedsTheCostList()
    {
        Exec("INSERT INTO CostItems (Code) VALUES ('1111'), ('2222')");
        // Only codes 1111 and 2222 count as costs. Reading stops at the first empty code cell, so
        // the last row with 7 is never loaded.
        string file = Workbook("Taraz",
            new object[] { "Code", "Title", "Debit", "Credit" },
            new object[] { 1111, "Salaries", 100, 0 },
            new object[] { 2222, "Rent", 250.5, 0 },
            new object[] { 3333, "Bank", 900, 0 },
            new object[] { null, "after the end" },
            new object[] { 1111, "not read", 7, 0 });

        TarazJari_Class tj = TarazJari_Class.LoadFromExcel(file, "Taraz", "1399/12/29");
        Assert.Equal(new[] { "1111", "2222", "3333" }, tj.MCode);
        Assert.Equal(1, TarazJari_Class.AddBatchToDB(tj, "1399/12/29"));

        var costs = Costs_Class.GetCosts("1399/12/29");
        Assert.Equal(new[] { "Salaries", "Rent", "Total" }, costs.Select(c => c.ITitle));
        Assert.Equal(new[] { 100m, 250.5m, 350.5m }, costs.Select(c => c.ICost));
        Assert.Equal("T", costs[2].ICode);
        // A date with no ledger rows still gives one item, the total, with a cost of 0.
        Assert.Equal(0m, Costs_Class.GetCosts("1400/01/31").Single().ICost);
    }

    [Fact]
    public void TarazMabnaImportStoresRows3To428AndRefusesABadDate()
    {
        // Rows 1 and 2 are headers. Each later row r stores r as its debit, which the SUM below
        // checks.
        object[][] rows = Enumerable.Range(1, 428)
            .Select(r => r < 3 ? new object[] { "Code", "Title" } : new object[] { "M" + r, "T" + r, 1, 2, r, 0 })
            .ToArray();
        string file = Path.Combine(Dir, "mabna.xlsx");
        using (ExcelPackage package = new ExcelPackage())
        {
            // ONVAN's B2 holds the date under which every row is stored; the second save below
            // replaces it with text to build the workbook that must be refused.
            AddSheet(package, "ONVAN", new[] { new object[] { "", "" }, new object[] { "Date", "1399/12/29" } });
            AddSheet(package, "tarazmabna", rows);
            package.SaveAs(new FileInfo(file));
            package.Workbook.Worksheets["ONVAN"].Cells["B2"].Value = "no date";
            package.SaveAs(new FileInfo(file + ".bad.xlsx"));
        }

        TarazMabna_Class tm = TarazMabna_Class.LoadFromExcel(file);
        TarazMabna_Class.AddBatchToDB(tm);

        var stored = Query("SELECT COUNT(*), SUM(Mande_Bedehkar), MIN(MCode) FROM TarazMabna WHERE TDate = '1399/12/29'").Rows[0];
        // Fill keeps SQLite's values, so COUNT comes back as a long, 426 for rows 3 to 428.
        Assert.Equal(426L, stored[0]);
        Assert.Equal(Enumerable.Range(3, 426).Sum(), Convert.ToInt32(stored[1]));
        // MCode is text, so M10 sorts before M100 and before M3 through M9.
        Assert.Equal("M10", stored[2]);
        Assert.Throws<FormatException>(() => TarazMabna_Class.LoadFromExcel(file + ".bad.xlsx"));
    }

    [Fact]
    public void PeymanDarJaryanTakesTheCostOfTheYearsColumn()
    {
        object[][] rows = Enumerable.Range(1, 62)
            .Select(r => r == 1
                ? new object[] { "Code", "Title", 1395, 1396, 1397, 1398, 1399, 1400, 1401, 1402, 1403 }
                : new object[] { "P" + r, "T", 0, 0, 0, 0, r * 10, 0 })
            .ToArray();
        // LoadFromExcel is given no sheet name here, so the workbook is saved under the exact name
        // it is expected to open, trailing space included.
        string file = Workbook("پیمان درجریان ", rows);

        PeymanDarJaryan_Class pj = PeymanDarJaryan_Class.LoadFromExcel(file, "1399");
        Assert.Equal(61, pj.Cost.Count);
        Assert.Equal(20m, pj.Cost[0]);
        // The header row has no 1390 column, so loading that year is expected to throw.
        Assert.Throws<ArgumentException>(() => PeymanDarJaryan_Class.LoadFromExcel(file, "1390"));
        PeymanDarJaryan_Class.AddBatchToDB(pj);

        var stored = Query("SELECT COUNT(*), SUM(Cost) FROM PeymanDarJaryan WHERE TDate = '1399'").Rows[0];
        Assert.Equal(61L, stored[0]);
        Assert.Equal(Enumerable.Range(2, 61).Sum() * 10, Convert.ToInt32(stored[1]));
    }
}
