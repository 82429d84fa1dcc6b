using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;

namespace Synoro.Products.Common.Util
{
    /// <summary>
    /// Provides some methods to walk throug the visual tree. It is extendend with some
    /// additional method to find childs and parents of an xaml element.
    /// </summary>
    public static class VisualTreeWalker
    {
        /// <summary>
        /// Tries to find a direct or indirect child <see cref="DependencyObject"/>
        /// that matches a specified predicate.
        /// </summary>
        /// <typeparam name="T">The resulting type of the search.</typeparam>
        /// <param name="predicate">The function used to identify the resulting dependency object.</param>
        /// <param name="reference">The current visual tree.</param>
        public static T FindChild<T>(Func<T, bool> predicate, DependencyObject reference)
			where T : FrameworkElement
        {
			// The search is depth-first in visual-tree order: each child is tested before its
			// descendants, and the first match wins.
			foreach (var item in GetChildren(reference))
			{
				if (item is T startingAt && predicate(startingAt))
					return startingAt;

				// This reuses the pattern variable to hold the result of searching the child's
				// subtree.
				startingAt = FindChild(predicate, item);

				if (startingAt != null)
					return startingAt;
			}

			return null;
        }

        /// <summary>
        /// Tries to find a direct or indirect child <see cref="DependencyObject"/> with a specific name.
        /// If multiple objects with the same name exist, the first one will be returned based on its
        /// position in the visual tree.
        /// Use <see cref="FindChild{T}(string, DependencyObject)"/> to restrict the search
        /// result to a specific type.
        /// </summary>
        /// <param name="name">The name of the <see cref="DependencyObject"/>.</param>
        /// <param name="reference">The current visual tree.</param>
        public static FrameworkElement FindChild(string name, DependencyObject reference)
        {
            return FindChild<FrameworkElement>(name, reference);
        }

        /// <summary>
        /// Tries to find a direct or indirect child <see cref="DependencyObject"/> with a specific name.
        /// If multiple objects with the same name exist, the first one will be returned based on its
        /// position in the visual tree.
        /// </summary>
        /// <typeparam name="T">The resulting type of the search.</typeparam>
        /// <param name="name">The name of the <see cref="DependencyObject"/>.</param>
        /// <param name="reference">The current visual tree.</param>
        public static T FindChild<T>(string name, DependencyObject reference)
            where T : FrameworkElement
        {
            // An empty name is rejected as well as a null one, because an empty name would match
            // every unnamed element.
            if (string.IsNullOrEmpty(name))
                throw new ArgumentNullException("name");

            if (reference == null)
                throw new ArgumentNullException("reference");

            return FindNameInternal<T>(name, reference);
        }

        private static T FindNameInternal<T>(string name, DependencyObject reference)
			where T : FrameworkElement
		{
			// The same depth-first order as the predicate search is used, so the first element in
			// tree order with the name wins.
			foreach (var item in GetChildren(reference))
			{
				if (item is T element && (element).Name == name)
					return element;

				element = FindNameInternal<T>(name, item);

				if (element != null)
					return element;
			}

			return null;
        }

        /// <summary>
        /// Only visual children are returned. Logical-only content, such as inlines inside a
        /// TextBlock, is not reached.
        /// </summary>
        private static IEnumerable<DependencyObject> GetChildren(DependencyObject reference)
        {
            int childCount = VisualTreeHelper.GetChildrenCount(reference);

            for (int i = 0; i < childCount; i++)
                yield return VisualTreeHelper.GetChild(reference, i);
        }

        /// <summary>
        /// Tries to find a parent of the current context of one of it parent's parent
        /// that is of the specified type <typeparamref name="T"/>. If no such parent
        /// is found the method returns <c>null</c>.
        /// </summary>
        /// <typeparam name="T">The required type of the result.</typeparam>
        /// <param name="context">The context to search in.</param>
        public static T TryFindParent<T>(this DependencyObject context)
			where T : DependencyObject
		{
			// The search climbs one level at a time and returns the nearest ancestor of type T, or
			// null at the root.
			DependencyObject parent = GetParentObject(context);

			if (parent == null) return null;

			if (parent is T)
				return parent as T;

			return TryFindParent<T>(parent);
		}

        /// <summary>
        /// This method tries to find the next parent objects of a <see cref="DependencyObject"/>.
        /// Its possible that there are two different parent objects. The first one is the
        /// <see cref="ContentOperations.GetParent"/> method and the second one is the parent of the
        /// <see cref="FrameworkElement"/> itself.
        /// </summary>
        /// <param name="context">The object to fin the parent for.</param>
        public static DependencyObject GetParentObject(this DependencyObject context)
		{
			if (context == null) return null;

			// Content elements such as inlines have no visual parent, so their content parent is
			// asked first.
			if (context is ContentElement contentElement)
			{
				var parent = ContentOperations.GetParent(contentElement);
				if (parent != null) return parent;
			}

			if (context is FrameworkElement frameworkElement)
			{
				var parent = frameworkElement.Parent;
				if (parent != null) return parent;
			}

			// This falls back to the visual parent for elements without a logical parent, such as
			// template parts.
			return VisualTreeHelper.GetParent(context);
		}
	}
}
