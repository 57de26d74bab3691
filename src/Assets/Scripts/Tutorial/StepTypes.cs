/*
 * Tutorial step kinds: Default and Dynamic.
 */
namespace Tutorial
{
    public enum StepTypes
    {
        Default,
        Dynamic
    }
}
