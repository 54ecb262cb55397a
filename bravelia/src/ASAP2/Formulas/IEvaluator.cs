namespace bravelia.ASAP2.Formulas
{
    /// <summary>
    /// To be used in conjuction with a string-based formula to perform the actual calculation
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1716:IdentifiersShouldNotMatchKeywords", MessageId = "eval", Justification = "ASAP2 keyword")]
    public interface IEvaluator
    {
        /// <summary>
        /// Evaluate a formula for x
        /// </summary>
        /// <param name="x">Value to evaluate</param>
        /// <returns>Result of evaluation</returns>
        double eval(double x);
    }
}
