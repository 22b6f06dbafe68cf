/// <summary>
/// Three enums with explicit values counting up from 0, so stored or cast integers map to members
/// by these numbers.
/// </summary>
public enum Earned_Type
{
    PishDaryaft=0,
    Karkard=1,
    Alalhesab_Masaleh=2,
    Alalhesab_Karkard=3,
    MosavabeShora=4,
    Esteghraaz=5,
    OdatEsteghraz=6,
    Alalhesab=7,
    MosaedatMelli=8,
    Esterdaad=9
}

public enum Debt_Fields
{
    Peymankar=0,
    Bazar=1,
    Karkonan=2,
    Darayi=3,
    Sayer=4,
    Rahab=5,
    GhatarShahri=6
}

public enum Currency_Unit
{
    Rial=0,
    Euro=1
}
