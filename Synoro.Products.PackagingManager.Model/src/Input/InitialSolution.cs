using System;
using Synoro.Products.PackagingManager.Model.Output;
using Synoro.Products.Validation;
using System.Collections.Generic;
using System.Linq;
using System.Web.Script.Serialization;

namespace Synoro.Products.PackagingManager.Model.Input
{
    /// <summary>
    /// Not fpr UI XYZ - but: Suggestion for initial assignment of items to packages
    /// Small changes would be possible: position, direction.
    /// running serial number in List is the ID
    /// != -1 for row number
    /// </summary>
    public class InitialSolution
    {
        /// <summary>
        /// Lookups for packages, items and orders all go through this; it stays null when the
        /// parameterless constructor is used, so every Add and Get call then throws.
        /// </summary>
        private InputData mInput;

        /// <summary>
        /// Position in this list is the package index used by Assignments and by AddSubPackage's
        /// index and packageIndex arguments.
        /// </summary>
        public List<PackageType> Packages { get; set; } // a package is a PackageType itself
        /// <summary>
        /// Assignments[i] holds what is placed into Packages[i]; the outer list grows on demand, so
        /// it can have more entries than Packages.
        /// </summary>
        public List<List<IAssignableElement>> Assignments { get; set; }

        /// <summary>
        /// Leaves Packages, Assignments and mInput null; needed for deserialization, not for
        /// building a solution.
        /// </summary>
        public InitialSolution()
        {
            
        }

        public InitialSolution(InputData input)
        {
            Packages = new List<PackageType>();
            Assignments = new List<List<IAssignableElement>>();
            mInput = input;
        }

        /// <summary>
        /// Adds the first package type whose ID matches; the same type may be added several times,
        /// each add being a separate package.
        /// </summary>
        public bool AddPackage(string id)
        {
            foreach (var p in mInput.PackageTypes)
            {
                if (p.ID == id)
                {
                    Packages.Add(p);
                    return true;
                }
            }
            // No package type has this ID, so Packages is left unchanged.
            return false;
        }

        /// <summary>
        /// Add initial assignment for item at "Inncrement"/thikness of one (1) unit
        /// </summary>
        /// example index=3, length=2550, width=2300, height=2500
        /// item.Length=2500, item.Width=2300, item.Height=1000
        /// end result: length=0, width=1, height=2 
        public bool AddItem(int index, Item item, string orderID, int x, int y, int z, int length, int width, int height)
        {
            if (item == null)
                return false;

            // Pads with empty lists so index is valid even if packages were added out of order,
            // e.g. index 3 on an empty list adds four lists.
            while (index >= Assignments.Count)
            {
                Assignments.Add(new List<IAssignableElement>());
            }

            // calculate positioning first
            var positioning = GetPositioning(item, length, width, height);
            // Each given dimension must equal a distinct item dimension; one mismatch means the
            // item cannot be oriented this way.
            if (positioning[0] == Direction.Error || positioning[1] == Direction.Error ||
                positioning[2] == Direction.Error)
                return false;

            var order = GetOrder(orderID);
            if (order == null)
                return false;

            // Runs after the orientation and order checks so a rejected placement does not use up
            // an ordered unit.
            if (!CheckItemCount(item, order))
                return false;

            var loc = new Location(x, y, z);
            // Stores the item and order indices, not IDs; the Guid is left empty and the flag and
            // -1 take fixed values for every initial placement.
            Assignments[index].Add(new AssignedItem(item.Index, order.Index, loc, default(Guid), false, -1,
                positioning[0], positioning[1], positioning[2]));
            return true;
        }

        /// <summary>
        /// Add package to package. Z is thickness, but similar method above is for L/W/H yet.
        /// </summary>
        public bool AddSubPackage(int index, int packageIndex, int x, int y, int z, int length, int width, int height)
       {
            // Pads the outer list exactly as AddItem does.
            while (index >= Assignments.Count)
            {
                Assignments.Add(new List<IAssignableElement>());
            }

            // parent package must have a higher hierarchical class
            if (Packages[packageIndex].PackageClass.Level >= Packages[index].PackageClass.Level)
                return false;

            // calculate positioning first
            var positioning = GetPositioning(Packages[packageIndex],  length, width, height);
            if (positioning[0] == Direction.Error || positioning[1] == Direction.Error || positioning[2] == Direction.Error)
                return false;

            var loc = new Location(x, y, z);
            // The package's Guid exists only once the solution creates it, so Index holds the
            // inner package's position in Packages until then.
            Assignments[index].Add(new AssignedPackage(default(Guid), loc, default(Guid), false, packageIndex,
                positioning[0], positioning[1], positioning[2]));
            return true;
        }

        /// <summary>
        /// Matches each given extent (x, y, z) to a still-unused item dimension, checking length
        /// before width before height. Example: item 2500x2300x1000 with length=2300, width=2500,
        /// height=1000 gives Width, Length, Height. When dimensions are equal, the first free one
        /// wins.
        /// </summary>
        private Direction[] GetPositioning(Item item, int length, int width, int height)
        {
            var directions = new[] {length, width, height};
            var allreadySet = new[]{false, false, false}; // index 0 equals 'length', 1 equals 'width', 2 equals 'height'
            var positioning = new[] {Direction.Error, Direction.Error, Direction.Error};

              // index i equals x/Length, y/Width, z/Height
              for (var i = 0; i < 3; i++)
              {
                var dir = directions[i];
                // The allreadySet flags stop one item dimension from being matched twice when two
                // given extents are equal, e.g. a cube.
                if (!allreadySet[0] && item.Length == dir)
                {
                    positioning[i] = Direction.Length;
                    allreadySet[0] = true;
                    continue;
                }

                if (!allreadySet[1] && item.Width == dir)
                {
                    positioning[i] = Direction.Width;
                    allreadySet[1] = true;
                    continue;
                }

                if (!allreadySet[2] && item.Height == dir)
                {
                    positioning[i] = Direction.Height;
                    allreadySet[2] = true;
                    // ReSharper disable once RedundantJumpStatement
                    continue;
                }
            }
            // Any Error entry means the extents are not a permutation of the item's dimensions.
            return positioning;
        }

        /// <summary>
        /// Same matching as the Item overload, applied to package dimensions.
        /// </summary>
        private Direction[] GetPositioning(PackageType pt, int length, int width, int height)
        {
            var directions = new[] { length, width, height };
            var allreadySet = new[] { false, false, false }; // index 0 equals 'length', 1 equals 'width', 2 equals 'height'
            var positioning = new[] { Direction.Error, Direction.Error, Direction.Error };

            // index i equals x/Length, y/Width, z/Height
            for (var i = 0; i < 3; i++)
            {
                var dir = directions[i];
                if (!allreadySet[0] && pt.Length == dir)
                {
                    positioning[i] = Direction.Length;
                    allreadySet[0] = true;
                    continue;
                }

                if (!allreadySet[1] && pt.Width == dir)
                {
                    positioning[i] = Direction.Width;
                    allreadySet[1] = true;
                    continue;
                }

                if (!allreadySet[2] && pt.Height == dir)
                {
                    positioning[i] = Direction.Height;
                    allreadySet[2] = true;
                    // ReSharper disable once RedundantJumpStatement
                    continue;
                }
            }
            return positioning;
        }

        /// <summary>
        /// Uses up one ordered unit of this exact item instance by reference equality, not ID.
        /// CheckUnits is changed on the shared input data, so calls across all packages add up.
        /// </summary>
        private bool CheckItemCount(Item item, Order order)
        {
            for (var i = 0; i < order.Items.Count; i++)
            {
                if ((object)order.Items[i].Item == item)
                {
                    order.Items[i].CheckUnits--;
                    // The decrement stays even when this returns false, so IsIllegal later sees a
                    // negative count.
                    if (order.Items[i].CheckUnits < 0)
                        return false;
                    return true;
                }
            }
            // The item is not part of this order at all.
            return false;
        }

        /// <summary>
        /// Linear search; returns the first match or null.
        /// </summary>
        public Item GetItem(string id)
        {
            Item item = null;
            for (var i = 0; i < mInput.Items.Length; i++)
            {
                if (mInput.Items[i].ID == id)
                {
                    item = mInput.Items[i];
                    break;
                }
            }
            return item;
        }

        /// <summary>
        /// Linear search; returns the first order with this ID or null.
        /// </summary>
        private Order GetOrder(string id)
        {
            Order order = null;
            foreach (var o in mInput.Orders)
            {
                if (o.ID == id)
                {
                    order = o;
                    break;
                }
            }
            return order;
        }

        // Check initial data for everything is equal to 0
        // If it's not equal to 0, then there were mistakes in initial solution
        public bool IsIllegal(out Order order, out Item item)
        {
            // Any nonzero CheckUnits counts as illegal: positive means units are still unassigned,
            // negative means too many were placed. Only the first mismatch is reported.
            foreach (var o in mInput.Orders)
            {
                for (var i = 0; i < o.Items.Count; i++)
                {
                    if (o.Items[i].CheckUnits != 0)
                    {
                        order = o;
                        item = o.Items[i].Item;
                        return true;
                    }
                }
            }

            // Every ordered unit was assigned exactly once.
            order = null;
            item = null;
            return false;
        }

        public void SortItems()
        {
            for (var i = 0; i < Assignments.Count; i++)
            {
                // Sorted by Z so lower items come before the ones resting on them; the sort is
                // stable, so items at the same height keep the order they were added.
                Assignments[i] = Assignments[i].OrderBy(x => x.Location.Z).ToList();
            }
        }
    }
}
