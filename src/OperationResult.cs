/*
 * Pairs a success flag with an untyped result value for callers.
 */
namespace BRIRAVAN
{
    public class OperationResult
    {
        public bool Success { get; set; }
        public object Value { get; set; }

        public OperationResult() { }
    }
}
