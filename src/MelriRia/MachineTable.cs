/*
 * Maps each table type to its reel lengths and builds its paylines from fixed row patterns.
 * MachineTableDimensions turns a type into per-reel lengths, with numOfRows as the tallest reel.
 * LineDefinitions picks the pattern set for the type and clamps each row to the reel's last row,
 * so uneven layouts keep every line on the grid. MachineSettings takes the count of these lines as
 * NUMBER_OF_LINES.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
	/// <summary>
	/// Rows x reels, or the rows of each reel.
	/// </summary>
	public enum MachineTableType
	{
		TABLE_3X5,
		TABLE_4X5,
		TABLE_3X3,
		TABLE_1X3,
		TABLE_4X4X4X3X2,
		TABLE_3X4X4X4X3
	}

	public enum MachineType
	{
		CLASSIC,
		CASCADE
	}

	public class MachineTableDimensions
	{
		public int numOfColumns;

		/// <summary>
		/// The tallest reel.
		/// </summary>
		public int numOfRows;

		public int[] reelLengths;

		public MachineTableDimensions(MachineTableType tableType)
		{
			switch (tableType)
			{
			case MachineTableType.TABLE_4X5:	reelLengths = new int[] { 4, 4, 4, 4, 4 };	break;
			case MachineTableType.TABLE_3X3:	reelLengths = new int[] { 3, 3, 3 };	break;
			case MachineTableType.TABLE_1X3:	reelLengths = new int[] { 1, 1, 1 };	break;
			case MachineTableType.TABLE_4X4X4X3X2:	reelLengths = new int[] { 4, 4, 4, 3, 2 };	break;
			case MachineTableType.TABLE_3X4X4X4X3:	reelLengths = new int[] { 3, 4, 4, 4, 3 };	break;
			// TABLE_3X5 and any unlisted value fall here: five reels of three rows.
			default:	reelLengths = new int[] { 3, 3, 3, 3, 3 };	break;
			}
			numOfColumns = reelLengths.Length;
			foreach (int reelLength in reelLengths)
			{
				// numOfRows starts at zero, so it ends as the largest length; for 4,4,4,3,2 that
				// is 4.
				numOfRows = Math.Max(numOfRows, reelLength);
			}
		}
	}

	/// <summary>
	/// The paylines of a layout: one Vector2 per reel, x the reel and y the row, row 0 at the top.
	/// A row past the end of a shorter reel is moved onto its last row.
	/// </summary>
	public class LineDefinitions
	{
		static readonly int[][] THREE_ROW_LINES = {
			new int[] { 1, 1, 1, 1, 1 }, new int[] { 0, 0, 0, 0, 0 }, new int[] { 2, 2, 2, 2, 2 },
			new int[] { 0, 1, 2, 1, 0 }, new int[] { 2, 1, 0, 1, 2 }, new int[] { 0, 0, 1, 0, 0 },
			new int[] { 2, 2, 1, 2, 2 }, new int[] { 1, 2, 2, 2, 1 }, new int[] { 1, 0, 0, 0, 1 },
			new int[] { 1, 0, 1, 0, 1 }, new int[] { 1, 2, 1, 2, 1 }, new int[] { 0, 1, 0, 1, 0 },
			new int[] { 2, 1, 2, 1, 2 }, new int[] { 1, 1, 0, 1, 1 }, new int[] { 1, 1, 2, 1, 1 },
			new int[] { 0, 1, 1, 1, 0 }, new int[] { 2, 1, 1, 1, 2 }, new int[] { 0, 2, 0, 2, 0 },
			new int[] { 2, 0, 2, 0, 2 }, new int[] { 0, 2, 2, 2, 0 }
		};

		static readonly int[][] FOUR_ROW_LINES = {
			new int[] { 1, 1, 1, 1, 1 }, new int[] { 2, 2, 2, 2, 2 }, new int[] { 0, 0, 0, 0, 0 },
			new int[] { 3, 3, 3, 3, 3 }, new int[] { 0, 1, 2, 1, 0 }, new int[] { 3, 2, 1, 2, 3 },
			new int[] { 1, 2, 3, 2, 1 }, new int[] { 2, 1, 0, 1, 2 }, new int[] { 0, 0, 1, 0, 0 },
			new int[] { 3, 3, 2, 3, 3 }, new int[] { 1, 0, 0, 0, 1 }, new int[] { 2, 3, 3, 3, 2 },
			new int[] { 0, 1, 1, 1, 0 }, new int[] { 3, 2, 2, 2, 3 }, new int[] { 1, 1, 0, 1, 1 },
			new int[] { 2, 2, 3, 2, 2 }, new int[] { 1, 2, 1, 2, 1 }, new int[] { 2, 1, 2, 1, 2 },
			new int[] { 0, 1, 0, 1, 0 }, new int[] { 3, 2, 3, 2, 3 }
		};

		static readonly int[][] THREE_REEL_LINES = {
			new int[] { 1, 1, 1 }, new int[] { 0, 0, 0 }, new int[] { 2, 2, 2 }, new int[] { 0, 1, 2 }, new int[] { 2, 1, 0 }
		};

		public List<Vector2[]> lines = new List<Vector2[]>();

		public LineDefinitions(MachineTableType tableType)
		{
			MachineTableDimensions dimensions = new MachineTableDimensions(tableType);
			// Three-row patterns serve TABLE_3X5 and both uneven layouts, all five reels wide.
			// Each pattern needs at least numOfColumns entries, since it is indexed per reel.
			int[][] rows = THREE_ROW_LINES;
			if (tableType == MachineTableType.TABLE_4X5)
			{
				rows = FOUR_ROW_LINES;
			}
			else if (tableType == MachineTableType.TABLE_3X3)
			{
				rows = THREE_REEL_LINES;
			}
			else if (tableType == MachineTableType.TABLE_1X3)
			{
				// A 1X3 table has one row, so its only line runs across row 0.
				rows = new int[][] { new int[] { 0, 0, 0 } };
			}
			foreach (int[] lineRows in rows)
			{
				Vector2[] line = new Vector2[dimensions.numOfColumns];
				for (int reel = 0; reel < line.Length; reel++)
				{
					// In TABLE_4X4X4X3X2 the pattern 2,2,2,2,2 becomes rows 2,2,2,2,1, because
					// reel 4 has only two rows.
					line[reel] = new Vector2(reel, Math.Min(lineRows[reel], dimensions.reelLengths[reel] - 1));
				}
				lines.Add(line);
			}
		}
	}
}
