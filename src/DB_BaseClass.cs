/// <summary>
/// Base of the data classes. Callers set ConnectionStringStr once; every method opens its own
/// connection from it.
/// </summary>
public class DB_BaseClass
{
    public static string ConnectionStringStr;
}
