public enum StructureTypes
{
    Building,
    Market,
    House,
    Specialization,
    Wall,
    Decoration
}
