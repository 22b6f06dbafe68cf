/*
 * Checks the cost-trend and profit chart scripts built by Costs_Class. The constructor marks code
 * 1111 as a cost and adds a 3333 balance that is not listed as a cost. Each test adds 1111
 * balances for three month-ends, then asserts on the labels and data written into the script.
 */
using Xunit;

public class CostsTests : DbTest
{
    public CostsTests()
    {
        Exec("INSERT INTO CostItems (Code) VALUES ('1111')");
        Ledger("3333", "1399/01/31", 5000);
    }

    [Fact]
    public void CostTrendChartShowsPeriodsFromTheFirstDateWithTheirRunningTotal()
    {
        Ledger("1111", "1399/01/31", 10);
        Ledger("1111", "1399/02/31", 25, 5);
        Ledger("1111", "1399/03/31", 30);

        // Net balances are 10, 20 (25 debit less 5 credit) and 30. The 1399/01/31 balance falls
        // before the start date, so Periodic is 20,30 and Total runs 20, 20 + 30 = 50.
        string script = Costs_Class.DrawCostTrendChart("1399/02/31", "1399/12/29");

        Assert.StartsWith(" window.onload = function () {", script);
        Assert.Contains("new Chart(canvasCosts, {type: \"bar\", data: { labels: [\"1399/02/31\",\"1399/03/31\"]", script);
        Assert.Contains("label: \"Periodic\", data: [20,30]", script);
        Assert.Contains("label: \"Total\", data: [20,50]", script);
        // With no ledger dates in 1400, the method is expected to return null rather than an empty
        // script.
        Assert.Null(Costs_Class.DrawCostTrendChart("1400/01/01", "1400/12/29"));
    }

    [Fact]
    public void ProfitChartFromTheStartAndFromADate()
    {
        Ledger("1111", "1399/01/31", 100);
        Ledger("1111", "1399/02/31", 200);
        Ledger("1111", "1399/03/31", 300);
        Exec("INSERT INTO Statement_Main VALUES ('1399/01/15', 1000, 100, 'ok'), ('1399/02/15', 2000, 0, 'ok'), ('1399/03/15', 3000, 200, 'ok'), ('1399/04/15', 9000, 0, '')");

        // Income is Rial + 0.9 Euro: 1090, 2000 and 3180; costs add up to 100, 300 and 600.
        string all = Costs_Class.DrawProfitChart("0", "1399/12/29");
        Assert.Contains("new Chart(canvasProfit, {", all);
        Assert.Contains("labels: [\"1399/01/31\",\"1399/02/31\",\"1399/03/31\"]", all);
        // Each Cost and Income value is Incomes less Costs: 1090 − 100, 2000 − 300 and 3180 − 600.
        Assert.Contains("label: \"Cost and Income\", data: [990,1700,2580]", all);
        Assert.Contains("label: \"Costs\", data: [100,300,600]", all);
        Assert.Contains("label: \"Incomes\", data: [1090,2000,3180]", all);

        // From 1399/02/01, what came before is taken off: cost 100 and the income of 1399/01/15.
        string later = Costs_Class.DrawProfitChart("1399/02/01", "1399/12/29");
        Assert.Contains("labels: [\"1399/02/31\",\"1399/03/31\"]", later);
        // 910 − 200 = 710 and 2090 − 500 = 1590.
        Assert.Contains("label: \"Cost and Income\", data: [710,1590]", later);
        Assert.Contains("label: \"Costs\", data: [200,500]", later);
        Assert.Contains("label: \"Incomes\", data: [910,2090]", later);
    }
}
