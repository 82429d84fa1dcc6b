/*
 * Moves an invisible assignment to the nearest spot where it can be inserted within its own
 * package. GetItem picks a random package and a random entry from its non-null invisible
 * assignments. GetNewLocationItem asks that same package for insert areas. GetNextValidLocation
 * then clamps the item's X and Y into each rectangle through GetNearestLocation and keeps the
 * candidate closest to the current location by GetQDistance.
 */
using System.Collections.Generic;
using Synoro.Core;
using Synoro.Products.PackagingManager.Model.Input;
using Synoro.Products.PackagingManager.Model.Output;

namespace Synoro.Products.PackagingManager.Optimizer.SolvingUnits
{
    public class MoveInvisibleItemToNextValidLocationUnit : MoveItemUnit
    {
        public MoveInvisibleItemToNextValidLocationUnit() : base(0, 0, false, false) { }

        public override SolvingUnit<Solution, InputData> Copy()
        {
            return new MoveInvisibleItemToNextValidLocationUnit();
        }

        protected override IAssignableElement GetItem(Solution s, Package[] packages, out List<IAssignableElement> itemsAbove, out Package package)
        {
            itemsAbove = null;

            if(packages.Length == 0 )
            {
                package = null;
                return null;
            }
            package = packages[mRandom.Next(0, packages.Length)];
            // The array is sized by NrInvisibleAssignments and filled from the non-null entries of
            // InvisibleAssignments, and filling stops once the array is full.
            IAssignableElement[] InvItems = new IAssignableElement[package.NrInvisibleAssignments];
            for(int i = 0, j = 0; j < package.InvisibleAssignments.Count && i < package.NrInvisibleAssignments; j++)
            {
                IAssignableElement ai = package.InvisibleAssignments[j];
                if (ai != null)
                {
                    InvItems[i++] = ai;
                }
            }
            return InvItems[mRandom.Next(0, InvItems.Length)];
        }

        protected override IAssignableElement GetNewLocationItem(Solution s, Package[] packages, IAssignableElement ae, Package removePackage, out Package insertPackage)
        {
            mRandom.RandomShuffle(packages);
            Order order = ae.GetOrder(s).MultiOrderPackagingAllowed.Value ? null : ae.GetOrder(s);

            IAssignableElement newAe = ae.Copy();
            // Only removePackage is searched, so the item stays in the package it was taken from;
            // if that package has no insert area, no move is offered.
            List<Rectangle> possibleArea = removePackage.GetInsertArea(s, newAe, out List<int> zList, false);
            if (possibleArea.Count > 0)
            {
                insertPackage = removePackage;

                GetNextValidLocation(possibleArea, zList, newAe);

                return newAe;
            }
            insertPackage = null;
            return null;
        }

        private void GetNextValidLocation(List<Rectangle> possibleArea, List<int> zList, IAssignableElement ai)
        {
            int minDistance = int.MaxValue;
            Location newLocation = null;
            for(int i = 0; i < possibleArea.Count; i++)
            {
                Rectangle rec = possibleArea[i];
                Location l = GetNearestLocation(rec, zList[i], ai);
                int dx = ai.Location.GetQDistance(l);
                // Strict less-than means that on equal distances the earlier rectangle wins.
                if(dx < minDistance)
                {
                    minDistance = dx;
                    newLocation = l;
                }
            }
            ai.Location = newLocation;
        }

        private Location GetNearestLocation(Rectangle area, int z, IAssignableElement ai)
        {
            // Each coordinate is clamped into the rectangle. For a location at (5, 12) and a
            // rectangle with X from 0 to 10 and Y from 0 to 8, the result is (5, 8, z). The z
            // value comes from the area's entry in zList, not from the item.
            Location newLocation = new Location(ai.Location.X, ai.Location.Y, z);
            if(area.X1 > newLocation.X)
            {
                newLocation.X = area.X1;
            }
            else if(area.X2 < newLocation.X)
            {
                newLocation.X = area.X2;
            }
            if (area.Y1 > newLocation.Y)
            {
                newLocation.Y = area.Y1;
            }
            else if (area.Y2 < newLocation.Y)
            {
                newLocation.Y = area.Y2;
            }
            return newLocation;
        }

       
    }
}
