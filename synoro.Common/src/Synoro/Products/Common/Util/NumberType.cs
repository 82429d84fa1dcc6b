namespace Synoro.Products.Common.Util
{
    using System;

    /// <summary>
    /// Implements utility to distinguish number types.
    /// </summary>
    public enum NumberType
    {
        /// <summary>
        /// The order defines the numeric values, Integer = 0, Double = 1 and Percent = 2.
        /// </summary>
        Integer,
        Double,
        Percent
    }

    /// <summary>
    /// Implements utility to compare numeric values.
    /// </summary>
    public delegate bool DGCompareOp<T>(T number1, T number2);
}
