using System;
using System.Collections.Generic;

namespace Synoro.Products.PackagingManager.Model.Output
{
    public class KeyComparer<TSource, TKey> : Comparer<TSource>
    {
        private readonly Func<TSource, TKey> _keySelector;

        private readonly IComparer<TKey> _innerComparer;

        /// <summary>
        /// Use KeyComparer.Create so the type arguments are inferred.
        /// </summary>
        protected internal KeyComparer(Func<TSource, TKey> keySelector, IComparer<TKey> innerComparer = null)
        {
            _keySelector = keySelector;
            // Without an inner comparer, the key type's default comparer is used.
            _innerComparer = innerComparer ?? Comparer<TKey>.Default;
        }

        /// <summary>
        ///     Compares two keys.
        /// </summary>
        /// <param name="x">The left vector to compare.</param>
        /// <param name="y">The right vector to compare.</param>
        /// <returns>
        ///     An integer value indicating the relative order of both key vectors.
        ///     <list type="table">
        ///         <listheader>
        ///             <term>Value</term>
        ///             <description>Meaning</description>
        ///         </listheader>
        ///         <item>
        ///             <term>less than zero</term>
        ///             <description><paramref name="x" /> precedes <paramref name="y" /> in the sort order.</description>
        ///         </item>
        ///         <item>
        ///             <term>zero</term>
        ///             <description>
        ///                 <paramref name="x" /> equals <paramref name="y" />, or both are <see langword="null" />.
        ///             </description>
        ///         </item>
        ///         <item>
        ///             <term>greater than zero</term>
        ///             <description><paramref name="x" /> follows <paramref name="y" /> in the sort order.</description>
        ///         </item>
        ///     </list>
        /// </returns>
        public override int Compare(TSource x, TSource y)
        {
            // The same reference, including both null, compares equal. Null sorts before any
            // non-null value, so the key selector never receives null.
            if (ReferenceEquals(x, y))
            {
                return 0;
            }
            if (x is null)
            {
                return -1;
            }
            if (y is null)
            {
                return 1;
            }
            var xk = _keySelector(x);
            var yk = _keySelector(y);
            return _innerComparer.Compare(xk, yk);
        }
    }

    /// <summary>
    /// A non-generic entry point, so callers need not spell out TSource and TKey.
    /// </summary>
    public static class KeyComparer
    {
        #region Methods

        /// <summary>
        ///     Creates a new <see cref="KeyComparer{TSource,TKey}" /> instance.
        /// </summary>
        /// <param name="keySelector">The key selector.</param>
        /// <param name="innerComparer">The inner comparer used to compare the selected keys.</param>
        /// <typeparam name="TSource">The source type.</typeparam>
        /// <typeparam name="TKey">The key type.</typeparam>
        /// <returns>The new <see cref="KeyComparer{TSource,TKey}" /> instance.</returns>
        public static KeyComparer<TSource, TKey> Create<TSource, TKey>(Func<TSource, TKey> keySelector, IComparer<TKey> innerComparer = null)
        {
            return new KeyComparer<TSource, TKey>(keySelector, innerComparer);
        }

        #endregion
    }
}
