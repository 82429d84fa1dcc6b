/*
 * Rebuilds the layout of one package in a solution by placing its items again, from scratch, in an
 * empty package of the same type, and writes the new layout back only if enough items fit. Work
 * asks the subclass for a package and an ordered list of its items. It then places them either
 * through the package's own insert routine (battery mode) or through a greedy loop over free-space
 * layers. That loop keeps one obstacle list per layer and opens a new layer on top of each placed
 * item. mLocationing picks the point inside a chosen rectangle, mChooseArea picks which rectangle,
 * and both draw on the shared mRandom.
 */
namespace Synoro.Products.PackagingManager.Optimizer.SolvingUnits
{
    using System.Collections.Generic;
    using Synoro.Core;
    using Synoro.Products.PackagingManager.Model.Input;
    using InputData = Synoro.Products.PackagingManager.Model.Input.InputData;
    using Synoro.Products.PackagingManager.Model.Output;
    using Synoro.Util;

    public abstract class ShufflePackageUnit : SolvingUnit<Solution, InputData>
    {
        /// <summary>
        /// Placement modes held in mLocationing: battery hands placement to
        /// Package.CanInsertAnyItems, while the others place through the greedy loop and differ
        /// only in the point GetLocation picks inside the chosen rectangle.
        /// </summary>
        protected const int battery = 0;
        protected const int corner = 1;
        protected const int bold = 2;
        protected const int timid = 3;
        protected const int boldTimid = 4;

        /// <summary>
        /// Rectangle choice modes held in mChooseArea and read only by GetArea.
        /// </summary>
        protected const int randomArea = 0;
        protected const int smallestArea = 1;
        protected const int largestArea = 2;

        /// <summary>
        /// Both modes are set once by the constructor, passed on by the subclasses' Copy methods,
        /// and appear in the unit's name.
        /// </summary>
        protected int mLocationing;
        protected int mChooseArea;
        /// <summary>
        /// Per-instance generator used for rectangle choice, tie breaks, corner choice, and by
        /// subclasses for package choice and shuffling.
        /// </summary>
        protected readonly Randomizer mRandom = new Randomizer();

        protected ShufflePackageUnit(int loc, int area)
            :base(ParallelizationType.Parallel)
        {
            this.mLocationing = loc;
            this.mChooseArea = area;
        }

        /// <summary>
        /// Returns false and leaves the solution untouched when there is no package, no item, or
        /// too few items placed; the live package changes only inside DoChanges.
        /// </summary>
        public override bool Work(Solution s)
        {
            Package p = this.GetPackage(s);

            if (p == null)
            {
                return false;
            }

            InputData input = s.Input;

            List<IAssignableElement> assignments = this.GetAssignments(s, p);

            if (assignments == null || assignments.Count == 0)
            {
                return false;
            }

            // A null entry marks an item that is not yet placed, and locations[i] always belongs
            // to assignments[i].
            List<Location> locations = new List<Location>(assignments.Count);
            for (int i = 0; i < assignments.Count; i++)
            {
                locations.Add(null);
            }

            // An empty scratch package of the same type, so trial placements never disturb the
            // package held by the solution.
            Package package = new Package(p.PackageType);
            List<int> orderList = new List<int>();

            // The placed count must reach the original package's assignment count, so a partial
            // layout never replaces the existing one.
            if (this.CanInsertAnyItems(package, assignments, ref locations, ref orderList, s) >= p.Assignments.Count)
            {
                this.DoChanges(s, p, assignments, locations, orderList);

                s.Update(false, false);

                return true;
            }

            return false;
        }

        /// <summary>
        /// orderList holds indexes into assignments and locations in the order the items were
        /// placed, so the cleared package is refilled in that same sequence with the new locations.
        /// </summary>
        protected virtual void DoChanges(Solution s, Package p, List<IAssignableElement> assignments, List<Location> locations, List<int> orderList)
        {
            p.Clear(s, true);

            for (int i = 0; i < assignments.Count; i++)
            {
                IAssignableElement ass = assignments[orderList[i]];
                ass.Location = locations[orderList[i]];
                p.AddAssignment(ass, s, false);
            }
        }

        protected int CanInsertAnyItems(Package package, List<IAssignableElement> assignedItems, ref List<Location> locations, ref List<int> orderList, Solution s)
        {
            if (this.mLocationing == battery)
            {
                return package.CanInsertAnyItems(assignedItems, ref locations, ref orderList, s, false);
            }

            // Every mode other than battery runs the greedy layer loop below.
            return this.CanInsertAnyItemsInChoosenArea(s, package, assignedItems, ref locations, ref orderList);
        }

        /// <summary>
        /// Makes repeated passes over the unplaced items in index order and puts each into the
        /// first rectangle GetArea picks. A pass that places anything triggers another pass,
        /// because a placed item can open a new layer on its top where an earlier skipped item may
        /// now fit. It returns the number placed, and stops early once every item has a location.
        /// </summary>
        private int CanInsertAnyItemsInChoosenArea(Solution s, Package package, List<IAssignableElement> assignedItems, ref List<Location> locations, ref List<int> orderList)
        {
            int nrPositioned = 0;

            int nrFreeSpaces = package.FreeSpaces.Count;

            // obstacles[j] belongs to package.FreeSpaces[j] for j below nrFreeSpaces, and to
            // addFreeSpaces[j - nrFreeSpaces] after that; the two lists grow together in
            // SetObstacles.
            List<List<Rectangle>> obstacles = new List<List<Rectangle>>(nrFreeSpaces);
            List<FreeSpaceLayer> addFreeSpaces = new List<FreeSpaceLayer>();

            bool test = true;

            for (int i = 0; i < nrFreeSpaces; i++)
            {
                obstacles.Add(package.FreeSpaces[i].OccupiedOrEmpty);
            }

            while (test == true)
            {
                test = false;

                FreeSpaceLayer layer = null;

                for (int i = 0; i < assignedItems.Count; i++)
                {
                    if (locations[i] == null)
                    {
                        IAssignableElement item = assignedItems[i];

                        List<Rectangle> insertArea = new List<Rectangle>();

                        List<int> zList = new List<int>();

                        for (int j = 0; j < obstacles.Count; j++)
                        {
                            if (j < nrFreeSpaces)
                            {
                                layer = package.FreeSpaces[j];
                            }
                            else
                            {
                                layer = addFreeSpaces[j - nrFreeSpaces];
                            }

                            // Layers above the floor are skipped for items whose AllowsStacking is
                            // false, so such items can only stand at Z 0.
                            if (layer.Z != 0)
                            {
                                if (item.AllowsStacking(s).Value == false)
                                {
                                    continue;
                                }
                            }

                            // Candidate rectangles from all layers are pooled into one list.
                            insertArea.AddRange(layer.GetInsertArea(item.GetLength(s), item.GetWidth(s), item.GetHeight(s), obstacles[j]));

                            // Pads zList so zList[k] is the Z of the layer that produced
                            // insertArea[k]; for example, two rectangles from Z 0 and one from Z
                            // 50 give [0, 0, 50].
                            while (zList.Count < insertArea.Count)
                            {
                                zList.Add(layer.Z);
                            }
                        }

                        if (insertArea.Count > 0)
                        {
                            test = true;

                            orderList.Add(i);
                            nrPositioned++;

                            int areaIndex = this.GetArea(insertArea, zList, package);

                            Location loc = this.GetLocation(insertArea[areaIndex], zList[areaIndex]);

                            locations[i] = loc;

                            // Returns before SetObstacles because no item is left that would need
                            // the updated obstacles.
                            if (nrPositioned == assignedItems.Count)
                            {
                                return nrPositioned;
                            }

                            this.SetObstacles(s, package, item, loc, ref obstacles, ref addFreeSpaces);
                        }
                    }
                }
            }

            return nrPositioned;
        }

        /// <summary>
        /// Records a placed item in every layer. Layers whose Z lies in the half-open span [z,
        /// nextZ) receive its full footprint, the layer exactly at nextZ receives only its
        /// stackable footprint, and a new layer is made at nextZ when none exists.
        /// </summary>
        private void SetObstacles(Solution s, Package package, IAssignableElement item, Location location, ref List<List<Rectangle>> obstacles, ref List<FreeSpaceLayer> addFreeSpaces)
        {
            List<Rectangle> itemSpace = new List<Rectangle>();

            int z = location.Z;

            itemSpace.Add(new Rectangle(location.X, location.Y, location.X + item.GetLength(s), location.Y + item.GetWidth(s)));

            // The stackable footprint is centred on the item: length 100 with stackable length 80
            // gives lengthDif 10, so X+10 to X+90; an odd difference is truncated by integer
            // division.
            int lengthDif = (item.GetLength(s) - item.GetStackableLength(s)) / 2;
            int widthDif = (item.GetWidth(s) - item.GetStackableWidth(s)) / 2;

            List<Rectangle> stackableItemSpace = new List<Rectangle>();
            stackableItemSpace.Add(new Rectangle(location.X + lengthDif, location.Y + widthDif, location.X + item.GetLength(s) - lengthDif,
                                                location.Y + item.GetWidth(s) - widthDif));

            // An item that allows stacking above opens a layer at its top, for example z 0 and
            // height 30 give nextZ 30; otherwise nextZ is the package height, which leaves no room
            // above.
            int nextZ = item.AllowsStackingAbove(s).Value ? z + item.GetHeight(s) : package.PackageType.Height;

            FreeSpaceLayer layer = null;
            int nrFreeSpaces = package.FreeSpaces.Count;

            bool stackFreeSpaceExists = false;

            for (int i = 0; i < obstacles.Count; i++)
            {
                if (i < nrFreeSpaces)
                {
                    layer = package.FreeSpaces[i];
                }
                else
                {
                    layer = addFreeSpaces[i - nrFreeSpaces];
                }

                // With z 0 and nextZ 30, layers at 0 to 29 get the full footprint, while the layer
                // at 30 falls to the branch below.
                if (layer.Z >= z && layer.Z < nextZ)
                {
                    List<Rectangle> array = obstacles[i];
                    layer.GetObstacles(ref array, itemSpace, null);
                    obstacles[i] = array;
                }
                else if (layer.Z == nextZ)
                {
                    List<Rectangle> array = obstacles[i];
                    layer.GetObstacles(ref array, null, stackableItemSpace);
                    obstacles[i] = array;
                    stackFreeSpaceExists = true;
                }
            }

            // The new layer starts with the whole package area as its obstacle list, and
            // RemoveItemFromArea takes the stackable rectangle out of it, so only the item's top
            // surface is left open.
            if (stackFreeSpaceExists == false)
            {
                layer = new FreeSpaceLayer(package.PackageType);
                layer.Z = nextZ;
                layer.Height = package.PackageType.Height - nextZ;

                List<Rectangle> newObstacle = new List<Rectangle>() { new Rectangle(layer.PackageArea) };
                layer.RemoveItemFromArea(stackableItemSpace[0], newObstacle, false);

                obstacles.Add(newObstacle);
                addFreeSpaces.Add(layer);
            }
        }

        /// <summary>
        /// Returns an index into area. Random mode draws it uniformly; otherwise a linear scan
        /// keeps the smallest or largest rectangle and flips a coin on equal areas. For example,
        /// largest mode on areas [20, 50, 50] moves to index 1 and then to index 2 with probability
        /// one half.
        /// </summary>
        protected virtual int GetArea(List<Rectangle> area, List<int> zList, Package p)
        {
            if (this.mChooseArea == randomArea)
            {
                return this.mRandom.Next(0, area.Count);
            }

            int foundIndex = 0;
            Rectangle bestYet = area[0];
            for (int i = 1; i < area.Count; i++)
            {
                Rectangle current = area[i];

                if ((this.mChooseArea == smallestArea && bestYet.Area > current.Area)
                    || (this.mChooseArea == largestArea && bestYet.Area < current.Area)
                    || (bestYet.Area == current.Area && this.mRandom.Next(0, 2) == 0))
                {
                    bestYet = current;
                    foundIndex = i;
                }
            }

            return foundIndex;
        }

        /// <summary>
        /// corner mode returns (X1, Y1) and bold returns the integer midpoint, so (10, 20)-(50, 60)
        /// gives (30, 40). timid draws among the four corners, and boldTimid draws among those four
        /// plus the midpoint. locOption stays -1 unless the mode is timid or boldTimid.
        /// </summary>
        protected Location GetLocation(Rectangle area, int z)
        {
            int locOption = -1;

            if (this.mLocationing == timid)
            {
                locOption = this.mRandom.Next(0, 4);
            }

            if (this.mLocationing == boldTimid)
            {
                locOption = this.mRandom.Next(0, 5);
            }

            if (this.mLocationing == corner || locOption == 0)
            {
                return new Location(area.X1, area.Y1, z);
            }
            else if (this.mLocationing == bold || locOption == 4)
            {
                return new Location((area.X1 + area.X2) / 2, (area.Y1 + area.Y2) / 2, z);
            }
            else if (locOption == 1)
            {
                return new Location(area.X1, area.Y2, z);
            }
            else if (locOption == 2)
            {
                return new Location(area.X2, area.Y1, z);
            }
            else
            {
                return new Location(area.X2, area.Y2, z);
            }
        }

        protected override string CreateName()
        {
            // Appends both mode numbers, for example "(1,2)" for corner with largestArea.
            return base.CreateName() + "(" + this.mLocationing.ToString() + "," + this.mChooseArea.ToString() + ")";
        }

        /// <summary>
        /// Returning null makes Work give up for this call.
        /// </summary>
        protected abstract Package GetPackage(Solution s);

        /// <summary>
        /// The order of this list is the order the greedy loop tries items in, since it walks
        /// indexes from zero.
        /// </summary>
        protected abstract List<IAssignableElement> GetAssignments(Solution s, Package p);
    }
}
