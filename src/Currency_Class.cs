/// <summary>
/// Declares a public class with no fields, properties or methods.
/// </summary>
public class Currency_Class
{

}
