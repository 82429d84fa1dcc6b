/*
 * Moves an item whose top reaches high in a spread package to another spot in that same package
 * where, possibly after tilting, its top ends no higher than before. GetItem shuffles the packages
 * and takes the first spread package holding an item with nothing on it whose top could come down
 * in some free-space layer, preferring the highest such top. GetNewLocationItem then tries the
 * orientation triples from GetDirectionCombinations and finds the lowest insertion point for each
 * below the old top. It either places the item there directly or, for nonzero locationing, picks
 * among the insert areas of the chosen orientation.
 */
using Synoro.Core;
using Synoro.Products.PackagingManager.Model.Input;
using Synoro.Products.PackagingManager.Model.Output;
using System.Collections.Generic;

namespace Synoro.Products.PackagingManager.Optimizer.SolvingUnits {
    public class MoveHighItemInSpreadPackageUnit : MoveItemUnit {
        public MoveHighItemInSpreadPackageUnit(int loc, int area)
            : base(loc, area, true, false) { }

        /// <summary>
        /// Creates a separate unit with the same locationing and area-choice settings.
        /// </summary>
        public override SolvingUnit<Solution, InputData> Copy() {
            return new MoveHighItemInSpreadPackageUnit(this.mLocationing, this.mChooseArea);
        }

        /// <summary>
        /// True only when the input has spread packages, the only packages GetItem looks at.
        /// </summary>
        public static bool IsRelevant(InputData input) {
            return input.ExistSpreadPackages;
        }
        
        
        /// <summary>
        /// Returns the candidate with the highest top from the first spread package, in shuffled
        /// order, that has any candidate, and sets package to it; itemsAbove is always null, and
        /// the result is null when no spread package offers a lower fit.
        /// </summary>
        protected override IAssignableElement GetItem(Solution s, Package[] packages, out List<IAssignableElement> itemsAbove, out Package package) {
            itemsAbove = null;
            package = null;
            // Shuffling makes the package tried first vary between calls.
            mRandom.RandomShuffle(packages);
            foreach (Package p in packages) {
                if (p.PackageType.PackSpreaded.Value) {
                    int z = 0;
                    IAssignableElement retAe = null;
                    // Null slots and items carrying others are not candidates.
                    for (int i = p.Assignments.Count - 1; i >= 0; i--) {
                        IAssignableElement ae = p.Assignments[i];
                        if (ae == null || ae.NrItemsAbove > 0)
                            continue;
                        int aeTopLevel = ae.Location.Z + ae.GetHeight(s);
                        // Only an item whose top exceeds the best so far is tested; on a tie a
                        // coin flip decides, so equal tops are not chosen by list order.
                        if (aeTopLevel > z || (aeTopLevel == z && mRandom.Next(0, 2) == 1)) {
                            List<Direction> drns = GetDirections(s, ae);
                            // drns is sorted by side length ascending, so d starts at the longest
                            // side and walks down to shorter ones.
                            int d = drns.Count - 1;
                            // d only ever decreases across layers, so an upright side rejected for
                            // one layer is not retried for the layers that follow.
                            for (int j = p.FreeSpaces.Count - 1; j >= 0; j--) {
                                FreeSpaceLayer fs = p.FreeSpaces[j];
                                if (fs.Area == 0)
                                    continue;
                                // Drops each upright side that, standing on this layer, would
                                // reach the current top or higher. Example: top 50, sides 10, 20
                                // and 30, layer at Z 20: side 30 gives 50 and is dropped, side 20
                                // gives 40 and is kept.
                                while (d >= 0 && fs.Z + ae.GetSide(s, drns[d]) >= aeTopLevel)
                                    d--;
                                // No side lowers the top on this layer, and none can on later
                                // layers since d cannot grow again.
                                if (d < 0)
                                    break;
                                // A layer above the item's base gets the item's own footprint
                                // added to its free area; a layer at or below the base gets
                                // nothing extra.
                                long groundArea = fs.Z > ae.Location.Z ? ae.GetGroundArea(s) : 0;
                                // The fit test is by area only; the exact position is found later
                                // in GetNewLocationItem, and any later matching layer records the
                                // same item again.
                                if (fs.Area + groundArea >= ae.GetArea(s, drns[d])) {
                                    z = aeTopLevel;
                                    retAe = ae;
                                    package = p;
                                } 
                            }
                        }
                    }
                    // Returns from the first spread package that yields a candidate; later
                    // packages are not examined.
                    if(retAe != null) {
                        return retAe;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Searches only the package the item came from; insertPackage is set to it even when null
        /// is returned.
        /// </summary>
        protected override IAssignableElement GetNewLocationItem(Solution s, Package[] packages, IAssignableElement ae, Package removePackage, out Package insertPackage) {
            insertPackage = removePackage;
            IAssignableElement retItem = null;
            int aeTopLevel = ae.Location.Z + ae.GetHeight(s);

            // The item's current footprint, built from its two corners, handed to the obstacle
            // lookup of the layers at its base and top.
            List<Rectangle> aeRectangle = new List<Rectangle>();
            aeRectangle.Add(new Rectangle(ae.Location.X, ae.Location.Y, ae.Location.X + ae.GetLength(s), ae.Location.Y + ae.GetWidth(s)));
            List<Direction[]> dCos = GetDirectionCombinations(s, ae);
            Location[] minLocsForDirs = new Location[dCos.Count];
            int bestDirComboIndex = -1;
            int minZ = int.MaxValue;
            for (int dIdx = 0; dIdx < dCos.Count; dIdx++) {
                // upperBound is the old top minus the new upright side, so no layer is searched on
                // which the item would end higher than before.
                Location minLoc = GetLowestInsertLocation(s, ae.GetOriginalSide(s, dCos[dIdx][0]), ae.GetOriginalSide(s, dCos[dIdx][1]), ae.GetOriginalSide(s, dCos[dIdx][2]), insertPackage, ae, aeRectangle, aeTopLevel - ae.GetOriginalSide(s, dCos[dIdx][2]));
                minLocsForDirs[dIdx] = minLoc;
                if (minLoc != null) {
                    // rz is the top the item would reach in this orientation.
                    int rz = minLoc.Z + ae.GetOriginalSide(s, dCos[dIdx][2]);
                    // A spot on the floor cannot be beaten, so the search stops at once.
                    if (minLoc.Z == 0) {
                        bestDirComboIndex = dIdx;
                        break;
                    }
                    // Keeps the orientation with the lowest resulting top; on ties the earlier
                    // orientation stays.
                    if (bestDirComboIndex == -1 || rz < minZ) {
                        bestDirComboIndex = dIdx;
                        minZ = rz;
                    }

                    int h = ae.GetOriginalSide(s, dCos[dIdx][0]);
                    int w = ae.GetOriginalSide(s, dCos[dIdx][1]);
                    // Stops trying further orientations once each horizontal side of this one is
                    // either at most the found base Z or at least the resulting top.
                    if ((h <= minLoc.Z || h >= rz) && (w <= minLoc.Z || w >= rz))
                        break;
                } 
            }
            // No orientation found room below the old top, so the move is abandoned.
            if (bestDirComboIndex == -1)
                return null;

            // Locationing 0 uses the exact lowest point found above; other values leave placement
            // to GetLocation within an insert area.
            if (mLocationing == 0) {
                retItem = ae.Copy();
                retItem.Location = minLocsForDirs[bestDirComboIndex];
                retItem.SetPositioning(dCos[bestDirComboIndex]);
                return retItem;
            } else {
                int z;
                // This area search uses the chosen orientation but no upper bound; z receives the
                // Z of the layer that supplied the areas.
                List<Rectangle> rts = GetLowestInsertArea(s, ae.GetOriginalSide(s, dCos[bestDirComboIndex][0]), ae.GetOriginalSide(s, dCos[bestDirComboIndex][1]), ae.GetOriginalSide(s, dCos[bestDirComboIndex][2]), insertPackage, out z, ae, aeRectangle);
                if (rts.Count > 0) {
                    // GetArea picks one candidate area by index, and GetLocation sets the copy's
                    // location inside it at height z.
                    int idx = GetArea(rts);
                    retItem = ae.Copy();
                    GetLocation(s, rts[idx], z, retItem, insertPackage);
                    retItem.SetPositioning(dCos[bestDirComboIndex]);
                    return retItem;
                } else {
                    return null;
                }
            }
        }

        /// <summary>
        /// Scans layers from the last index down and returns the first location where the given
        /// size fits; null once a layer's Z exceeds upperBound or when no layer fits.
        /// </summary>
        public Location GetLowestInsertLocation(Solution s, int length, int width, int height, Package p, IAssignableElement removeItem, List<Rectangle> addObstacle, int upperBound) {
            for (int i = p.FreeSpaces.Count -1; i >= 0; i--) {
                FreeSpaceLayer fs = p.FreeSpaces[i];
                if (fs.Z > upperBound)
                    return null;
                List<Rectangle> obstacles = fs.OccupiedOrEmpty;
                // The item's own footprint enters GetObstacles as the third argument on the layer
                // at its base and as the second on the layer at its top; other layers keep their
                // stored obstacle list.
                if (fs.Z == removeItem.Location.Z) {
                    fs.GetObstacles(ref obstacles, null, addObstacle);
                } else if (fs.Z == removeItem.Location.Z + removeItem.GetHeight(s)) {
                    fs.GetObstacles(ref obstacles, addObstacle, null);
                }
                Location retItem;
                // Stacking permission comes from the item being moved.
                if (fs.CanInsertItem(length, width, height, removeItem.AllowsStacking(s).Value, out retItem, obstacles)) {
                    return retItem;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns every insert area of the first layer, from the last index down, that has any,
        /// with z set to that layer's Z; with no fit the list is empty and z stays -1.
        /// </summary>
        private List<Rectangle> GetLowestInsertArea(Solution s, int length, int width, int height, Package p, out int z, IAssignableElement removeItem, List<Rectangle> addObstacle) {
            List<Rectangle> retRect = new List<Rectangle>();
            z = -1;
            for (int i = p.FreeSpaces.Count - 1; i >= 0; i--) {
                FreeSpaceLayer fs = p.FreeSpaces[i];
                List<Rectangle> obstacles = fs.OccupiedOrEmpty;
                if (fs.Z == removeItem.Location.Z) {
                    fs.GetObstacles(ref obstacles, null, addObstacle);
                } else if (fs.Z == removeItem.Location.Z + removeItem.GetHeight(s)) {
                    fs.GetObstacles(ref obstacles, addObstacle, null);
                }

                retRect.AddRange(fs.GetInsertArea(length, width, height, obstacles));
                if (retRect.Count != 0) {
                    z = fs.Z;
                    return retRect;
                }
            }
            return retRect;
        }

        /// <summary>
        /// Builds the orientation triples (length, width and upright axis), placing lower resulting
        /// heights first. Cubes and Fix items keep only the current pose.
        /// Rotatable allows only the length/width swap.
        /// </summary>
        private List<Direction[]> GetDirectionCombinations(Solution s, IAssignableElement ae) {
            List<Direction[]> ret = new List<Direction[]>();
            // The current pose always comes first, so it wins ties in GetNewLocationItem.
            ret.Add(new Direction[] { Direction.Length, Direction.Width, Direction.Height });

            if (ae.GetAvailablePositioning(s, null) == PositioningType.Fix || (ae.GetLength(s) == ae.GetWidth(s) && ae.GetLength(s) == ae.GetHeight(s))) 
                return ret; /* Kein Abkippen nötig */

            if(ae.GetLength(s) != ae.GetWidth(s)) {
                ret.Add(new Direction[] { Direction.Width, Direction.Length, Direction.Height });
            }
            if (ae.GetAvailablePositioning(s, null) == PositioningType.Rotatable) 
                return ret; /* Kein Drehen mehr möglich, nur abkippen */
            // For TiltableLight, length may stand upright only when it is at most the width, and
            // width only when it is at most the length.
            bool drehen = ae.GetAvailablePositioning(s, null) != PositioningType.TiltableLight || ae.GetLength(s) <= ae.GetWidth(s);
            bool drehenWH = ae.GetAvailablePositioning(s, null) != PositioningType.TiltableLight || ae.GetWidth(s) <= ae.GetLength(s);
            if (drehen && ae.GetLength(s) != ae.GetHeight(s)) {
                // The length-upright pair goes to the end when length exceeds height, otherwise to
                // the front.
                int lth = ae.GetLength(s) > ae.GetHeight(s) ? ret.Count : 0;
                ret.Insert(lth, new Direction[] { Direction.Height, Direction.Width, Direction.Length });
                if (ae.GetHeight(s) != ae.GetWidth(s)) {
                    ret.Insert(lth + 1, new Direction[] { Direction.Width, Direction.Height, Direction.Length });
                }
            }
            if (drehenWH && ae.GetLength(s) != ae.GetWidth(s) && ae.GetHeight(s) != ae.GetWidth(s)) {
                int wth = 0;
                // The width-upright pair goes before the first triple whose upright side is at
                // least the width. Example: 30 by 20 by 10, tiltable: the upright sides end up 10,
                // 10, 20, 20, 30, 30.
                while (wth < ret.Count && ae.GetWidth(s) > ae.GetSide(s, ret[wth][2])) {
                    wth++;
                }
                ret.Insert(wth, new Direction[] { Direction.Length, Direction.Height, Direction.Width });
                if (ae.GetLength(s) != ae.GetHeight(s)) {
                    ret.Insert(wth + 1, new Direction[] { Direction.Height, Direction.Length, Direction.Width });
                }
            }
            return ret;
        }
        
        /// <summary>
        /// Single-axis counterpart used by GetItem: lists each side that may stand upright, sorted
        /// by side length ascending; Fix, Rotatable and cubic items keep only Height. Example: 30
        /// by 20 by 10, tiltable, gives Height, Width, Length.
        /// </summary>
        private List<Direction> GetDirections(Solution s, IAssignableElement ae) {
            List<Direction> ret =  new List<Direction>();
            ret.Add(Direction.Height);

            if (ae.GetAvailablePositioning(s, null) == PositioningType.Fix || ae.GetAvailablePositioning(s, null) == PositioningType.Rotatable || (ae.GetLength(s) == ae.GetWidth(s) && ae.GetLength(s) == ae.GetHeight(s)))
                return ret; /* Kein Abkippen nötig */

            bool drehen = ae.GetAvailablePositioning(s, null) != PositioningType.TiltableLight || ae.GetLength(s) <= ae.GetWidth(s);
            // Here width may stand upright for TiltableLight only when it is strictly less than
            // the length.
            bool drehenWH = ae.GetAvailablePositioning(s, null) != PositioningType.TiltableLight || ae.GetWidth(s) < ae.GetLength(s);
            if (drehen && ae.GetLength(s) != ae.GetHeight(s)) {
                int lth = ae.GetLength(s) > ae.GetHeight(s) ? 1 : 0;
                ret.Insert(lth, Direction.Length);  
            }
            if (drehenWH && ae.GetHeight(s) != ae.GetWidth(s)) {
                int wth = 0;
                while (wth < ret.Count && ae.GetWidth(s) > ae.GetSide(s, ret[wth])) {
                    wth++;
                }
                ret.Insert(wth, Direction.Width);
            }
            return ret;
        }

        /// <summary>
        /// Yields 16 units: locationing 0 with area choice 0, then locationing 1 to 5 each with
        /// area choice 0, 1 and 2; input is not consulted.
        /// </summary>
        public static List<SolvingUnit<Solution, InputData>> CreateParameterized(InputData input) {
            List<SolvingUnit<Solution, InputData>> ret = new List<SolvingUnit<Solution, InputData>>();
            ret.Add(new MoveHighItemInSpreadPackageUnit(0, 0));
            ret.Add(new MoveHighItemInSpreadPackageUnit(1, 0));
            ret.Add(new MoveHighItemInSpreadPackageUnit(1, 1));
            ret.Add(new MoveHighItemInSpreadPackageUnit(1, 2));
            ret.Add(new MoveHighItemInSpreadPackageUnit(2, 0));
            ret.Add(new MoveHighItemInSpreadPackageUnit(2, 1));
            ret.Add(new MoveHighItemInSpreadPackageUnit(2, 2));
            ret.Add(new MoveHighItemInSpreadPackageUnit(3, 0));
            ret.Add(new MoveHighItemInSpreadPackageUnit(3, 1));
            ret.Add(new MoveHighItemInSpreadPackageUnit(3, 2));
            ret.Add(new MoveHighItemInSpreadPackageUnit(4, 0));
            ret.Add(new MoveHighItemInSpreadPackageUnit(4, 1));
            ret.Add(new MoveHighItemInSpreadPackageUnit(4, 2));
            ret.Add(new MoveHighItemInSpreadPackageUnit(5, 0));
            ret.Add(new MoveHighItemInSpreadPackageUnit(5, 1));
            ret.Add(new MoveHighItemInSpreadPackageUnit(5, 2));
            return ret;
        }
        
    }
}
