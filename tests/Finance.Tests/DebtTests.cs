/*
 * Checks Debt_Class: the debt list of a date, the netting of credit and debit dictionaries by
 * GetDebtValue, and the loading of Debt_Items rows.
 */
using System.Collections.Generic;
using System.Linq;
using Xunit;

public class DebtTests : DbTest
{
    [Fact]
    public void DebtListOfADateEndsWithItsTotal()
    {
        Exec("INSERT INTO DebtItems (Code) VALUES ('3121211'), ('3141451')");
        Ledger("3121211", "1399/12/29", 500);
        Ledger("3141451", "1399/12/29", 250);
        Ledger("3141451", "1399/11/30", 70);
        Ledger("1111", "1399/12/29", 900);

        List<Debt_Items> debts = Debt_Class.GetDebts("1399/12/29");

        // Only codes listed in DebtItems with a balance on that date appear: the 1399/11/30 row
        // and code 1111 are left out, and a total row with code T closes the list.
        Assert.Equal(new[] { "", "", "T" }, debts.Select(d => d.MCode));
        Assert.Equal(new[] { 500m, 250m, 750m }, debts.Select(d => d.Cost));
        Assert.All(debts, d => Assert.Equal(Debt_Fields.Bazar, d.NField));
    }

    [Fact]
    public void DebtValueSumsNetsAndCountsWhatIsMissingAsZero()
    {
        Debt_Class debt = new Debt_Class
        {
            TMDicBes = new Dictionary<int, decimal> { { 3121211, 10 }, { 3121281, 5 }, { 3141451, 100 } },
            TMDicBed = new Dictionary<int, decimal> { { 3141451, 30 } }
        };

        // 15 matches the 3121211 and 3121281 credits added together; 70 matches the 3141451 credit
        // of 100 less its debit of 30.
        Assert.Equal(15m, debt.GetDebtValue("635737811102458348"));
        Assert.Equal(70m, debt.GetDebtValue("635737811198528348"));
        Assert.Equal(0m, debt.GetDebtValue("42"));
        Assert.Equal(0m, debt.GetDebtValue("635737811140408348"));
    }

    [Fact]
    public void DebtItemsAreLoadedWithTheirFields()
    {
        // The stored field number 2 is expected to load as Debt_Fields.Karkonan.
        Exec("INSERT INTO Debt_Items VALUES ('635737811102458348', 'Contractors', 2)");

        Debt_Items item = new Debt_Class().LoadItems().Single();

        Assert.Equal("635737811102458348", item.MCode);
        Assert.Equal("Contractors", item.MTitle);
        Assert.Equal(Debt_Fields.Karkonan, item.NField);
        Assert.Equal("DF4", Debt_Class.GetFieldName(item.NField));
    }
}
