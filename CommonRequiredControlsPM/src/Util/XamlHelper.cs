/*
 * Finds a descendant by type and optional name. It walks the visual tree when the parent is a
 * Visual or Visual3D, and the Inlines collection when it is a Span, so converted text inlines can
 * be searched as well as controls. The search is depth-first in child order and returns the first
 * match. It returns null when nothing matches or the parent is of another kind.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Media3D;

namespace Synoro.Products.Common.Util
{
    public static class XamlHelper
    {
        public static T FindChild<T>(DependencyObject parent, string childName)
           where T : DependencyObject
        {
            // Confirm parent is valid. 
            if (parent == null) return null;

            T foundChild = null;

            // Visual children do not include text inlines, which is why Span parents get a
            // separate branch.
            if (parent is Visual || parent is Visual3D)
            {
                int childrenCount = VisualTreeHelper.GetChildrenCount(parent);
                for (int i = 0; i < childrenCount; i++)
                {
                    var child = VisualTreeHelper.GetChild(parent, i);
                    // A child that is not a T, or a T whose name does not match, is searched
                    // recursively.
                    if (child as T == null)
                    {
                        foundChild = FindChild<T>(child, childName);

                        if (foundChild != null) break;
                    }
                    else if (!string.IsNullOrEmpty(childName))
                    {
                        var frameworkElement = child as FrameworkElement;

                        // A T whose name differs is still searched into, since a matching element
                        // may be nested inside it.
                        if (frameworkElement == null || frameworkElement.Name != childName)
                        {
                            foundChild = FindChild<T>(child, childName);

                            if (foundChild != null) break;
                            continue;
                        }

                        foundChild = (T)child;
                        break;
                    }
                    else
                    {
                        foundChild = (T)child;
                        break;
                    }
                }
            }
            else if (parent is Span)
            {
				// Bold, Italic, Underline and Hyperlink derive from Span, so a Span holding a Bold
				// around a named Hyperlink is searched down to the Hyperlink.
				foreach (var item in (parent as Span).Inlines)
				{
					if (item as T == null)
					{
						foundChild = FindChild<T>(item, childName);

						if (foundChild != null) break;
					}
					else if (!string.IsNullOrEmpty(childName))
					{
						// Inlines carry their Name through FrameworkContentElement, not
						// FrameworkElement; with a null or empty name, the first T found is
						// returned.
						var frameworkElement = item as FrameworkContentElement;

						if (frameworkElement == null || frameworkElement.Name != childName)
						{
							foundChild = FindChild<T>(item, childName);

							if (foundChild != null) break;
							continue;
						}

						foundChild = item as T;
						break;
					}
					else
					{
						foundChild = item as T;
						break;
					}
				}
            }

            return foundChild;
        }
    }
}
