/*
 * Picks a random package, orders its assignments by ascending discharge priority and randomly
 * re-orients each one, then chooses the area whose lowest edge comes first along the packing
 * direction. It supplies three hooks of ShufflePackageUnit: GetPackage, GetAssignments, which
 * rotates or repositions elements in place while building the list, and GetArea. IsRelevant limits
 * it to inputs where priorities are set.
 */
using Synoro.Products.PackagingManager.Model.Input;
using Synoro.Products.PackagingManager.Model.Output;
using System.Collections.Generic;
using System.Linq;

namespace Synoro.Products.PackagingManager.Optimizer.SolvingUnits
{
	public class ShuffleRotateRandomPackageByPriorityUnit : ShufflePackageUnit
	{
		public ShuffleRotateRandomPackageByPriorityUnit() : base(1, 1) { }

		public override Synoro.Core.SolvingUnit<Synoro.Products.PackagingManager.Model.Output.Solution, Synoro.Products.PackagingManager.Model.Input.InputData> Copy()
		{
			return new ShuffleRotateRandomPackageByPriorityUnit();
		}

		public static bool IsRelevant(InputData input)
		{
			return input.PrioritiesSet;
		}

		protected override Package GetPackage(Solution s)
		{
			Package[] packages = s.GetPackageArray(true);

			if (packages.Length == 0) return null;

			// Up to ten random draws; packages with more than 200 assignments are rejected, and if
			// every draw hits one, null is returned as in the empty case.
			for (int i = 0; i < 10; i++)
			{
				Package candidate = packages[mRandom.Next(0, packages.Length)];

				if (candidate.NrAssignments <= 200) return candidate;
			}

			return null;
		}

		protected override List<IAssignableElement> GetAssignments(Solution s, Package p)
		{
			List<IAssignableElement> shuffledList = new List<IAssignableElement>(p.Assignments.Count);

			Direction[] directions = new Direction[] { Direction.Length, Direction.Width, Direction.Height };

			// Shuffle rotations and directions
			for (int i = 0; i < p.Assignments.Count; ++i)
			{
				// If is empty, skip
				if (p.Assignments[i] == null) continue;

				IAssignableElement a = p.Assignments[i];

				int position = 0;
				while (position < shuffledList.Count && a.GetOrder(s).DischargePriority > shuffledList[position].GetOrder(s).DischargePriority) ++position;
				shuffledList.Insert(position, a);

				if (a.GetAvailablePositioning(s, null) == PositioningType.Rotatable)
				{
					// Boxes are already aligned, random rotate 90 degrees. Result will be two possible dimension
					if (mRandom.Next(0, 2) == 0) a.Rotate(Direction.Height);
				}
				else if (a.GetAvailablePositioning(s, null) == PositioningType.Any)
				{
					// The directions array is shared across elements and shuffled in place each
					// time.
					mRandom.RandomShuffle(directions);
					a.SetPositioning(directions);
				}
				else if (a.GetAvailablePositioning(s, null) == PositioningType.TiltableLight)
				{
					// Prioritize positioning direction
					mRandom.RandomShuffle(directions);

					// Keep the longer of Z and Y out of the last position
					int orthogonalDifference = a.GetOriginalSide(s, Direction.Length) - a.GetOriginalSide(s, Direction.Width);
					// When Length is longer than Width and lands last, it swaps with the middle
					// entry: Width, Height, Length with sides 5 and 3 becomes Width, Length,
					// Height.
					if (orthogonalDifference != 0)
					{
						Direction ascending = orthogonalDifference > 0 ? Direction.Length : Direction.Width;
						if (directions[2] == ascending)
						{
							directions[2] = directions[1];
							directions[1] = ascending;
						}
					}

					a.SetPositioning(directions);
				}
			}

			return shuffledList;
		}

		protected override int GetArea(List<Rectangle> area, List<int> zList, Package p)
		{

			int infFace = 0;

			// Returns the index of the first rectangle with the smallest Y1 for Width packing,
			// else the smallest X1; area must not be empty.
			if (p.PackageType.PackingDirection == Direction.Width)
			{
				Rectangle prior = area[0];
				for (int i = 1; i < area.Count; i++)
				{
					var p1 = area[i];
					if (prior.Y1 > p1.Y1)
					{
						prior = p1;
						infFace = i;
					}
				}
			}
			else
			{
				Rectangle prior = area[0];
				for (int i = 1; i < area.Count; i++)
				{
					var p1 = area[i];
					if (prior.X1 > p1.X1)
					{
						prior = p1;
						infFace = i;
					}
				}
			}

			return infFace;
		}
	}
}
