namespace Synoro.Core
{
    /// <summary>Determines the parallelization type of the optimization algorithm.</summary>
    public enum ParallelizationType
    {
        /// <summary>
        /// Indicates that execution of solving units (iterations for local search, steps for branch and
        /// bound) happens exclusively. This is typical for branch and bound and is a rare option for
        /// local search optimization.
        /// </summary>
        Exclusive = 1,

        /// <summary>
        /// Indicates that the execution of the solving units performs a parallel execution in
        /// different threads. This is typical for local search optimization.
        /// </summary>
        Parallel = 2,

        /// <summary>
        /// Indicates that the execution of the solving units happens independently. Warning: Public
        /// access to the same non-thread-safe methods, such as calling <c>Simulate</c> on the same
        /// SolvingUnit, could lead to critical errors, i.e. it could be unsafe. This is rarely used
        /// and should be (almost) avoided.
        /// </summary>
        Multiple = 3
    }
}
