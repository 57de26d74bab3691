/*
 * Three outcomes: StartStep is 0, SkipStep 1 and CompleteStep 2.
 */
namespace Tutorial
{
    public enum HandleResult
    {
        StartStep,
        SkipStep,
        CompleteStep
    }
}
