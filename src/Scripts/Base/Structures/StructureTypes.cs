/// <summary>
/// House and Specialization equal Building (0); Market is 1, Wall 4, Decoration 5.
/// </summary>
public enum StructureTypes
{
    Building,
    Market,
    House = Building,
    Specialization = Building,
    Wall = 4,
    Decoration
}
