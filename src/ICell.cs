public interface ICell
{
}
