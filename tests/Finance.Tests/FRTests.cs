/*
 * Checks FR_Class. The first test reads a workbook of financial resources, stores it and draws the
 * monthly earned chart from it. The second checks how free text maps to an Earned_Type and a
 * Currency_Unit.
 */
using Xunit;

public class FRTests : DbTest
{
    [Fact]
    public void FinancialResourcesImportFeedsTheEarnedChart()
    {
        // The row whose first cell is empty ends the read, so it and anything after it are left
        // out of Units, Titles and TDate.
        string file = Workbook("FR",
            new object[] { "Currency", "Title", "Description", "Date", "Rial", "Euro" },
            new object[] { "ریالی", "علی الحساب کارکرد", "first", "13990115", 1000, null },
            new object[] { "ارزی", "کارکرد", "", "13990120", 0, 50.5 },
            new object[] { "ریالی", "پیش دریافت", "third", "13990210", 300, 20 },
            new object[] { null, "after the end" });

        FR_Class fr = FR_Class.LoadFromExcel(file, "FR");
        Assert.Equal(new[] { Currency_Unit.Rial, Currency_Unit.Euro, Currency_Unit.Rial }, fr.Units);
        Assert.Equal(new[] { Earned_Type.Alalhesab_Karkard, Earned_Type.Karkard, Earned_Type.PishDaryaft }, fr.Titles);
        Assert.Equal(new[] { "13990115", "13990120", "13990210" }, fr.TDate);
        Assert.Equal(1, FR_Class.AddBatchToDB(fr));

        // Month 139901 holds the first two rows and 139902 the third, giving Rial 1000,300 and
        // Euro 50.5,20.
        string script = FR_Class.DrawEarnedChart("139901", "139902");
        Assert.Contains("new Chart(canvas1, {type: \"bar\", data: { labels: [\"139901\",\"139902\"], datasets: [{ type: \"bar\", label: \"Rial\", data: [1000,300], backgroundColor: [\"rgba( 71,39,39,0.5)\",\"rgba( 71,39,39,0.5)\"]", script);
        Assert.Contains("new Chart(canvas2, {type: \"bar\", data: { labels: [\"139901\",\"139902\"], datasets: [{ type: \"bar\", label: \"Euro\", data: [50.5,20]", script);
        // Months with no stored rows are expected to give null.
        Assert.Null(FR_Class.DrawEarnedChart("140001", "140012"));
    }

    [Fact]
    public void TextRulesOfEarnedTypeAndCurrency()
    {
        // Surrounding spaces are ignored; the something else case shows that text matching no rule
        // falls back to Alalhesab.
        Assert.Equal(Earned_Type.Alalhesab_Karkard, FR_Class.ET(" علی الحساب کارکرد "));
        Assert.Equal(Earned_Type.Alalhesab_Masaleh, FR_Class.ET("علی الحساب مواد"));
        Assert.Equal(Earned_Type.Alalhesab, FR_Class.ET("علی الحساب"));
        Assert.Equal(Earned_Type.Karkard, FR_Class.ET("کارکرد مواد"));
        Assert.Equal(Earned_Type.OdatEsteghraz, FR_Class.ET("عودت استقراض"));
        Assert.Equal(Earned_Type.Esteghraaz, FR_Class.ET("استقراض"));
        Assert.Equal(Earned_Type.Alalhesab, FR_Class.ET("something else"));
        Assert.Equal(Currency_Unit.Rial, FR_Class.CU("پرداخت ریالی"));
        Assert.Equal(Currency_Unit.Euro, FR_Class.CU("ارزی"));
    }
}
