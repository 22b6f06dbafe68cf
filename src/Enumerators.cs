/// <summary>
/// Declares an internal class named Enumerators that has no members.
/// </summary>
class Enumerators
{
}
