/*
 * Keeps a two-dimensional grid of integers addressed by x and y, where each cell stores its value
 * plus one so that a zero cell, whether fresh, cleared or newly inserted, reads back as -1. Reads
 * outside the grid also give -1, and writes outside it are dropped. InsertX and InsertY grow the
 * grid by one row or column, shifting later entries up so that existing values stay with their
 * data.
 */
namespace BelneLia.Hydraulics.PropertyUtilities
{
	internal class ConvertXY2Item
	{
		/// <summary>
		/// Holds each value offset by one, so zero marks a cell with no value.
		/// </summary>
		private int[,] lclTable;

		internal ConvertXY2Item (int xSize,int ySize)
		{
			this.lclTable = new int[xSize,ySize];
		}

		internal void Clear ()
		{

			long NXSize;
			long NYSize;
			int i;
			int j;

			NXSize = this.XLength ();
			NYSize = this.YLength ();
			for (i = 0; i < NXSize; i++) {
				for (j = 0; j < NYSize; j++) {
					// Zero is the stored form of -1, so after clearing, every read returns -1.
					this.lclTable[i,j] = 0;
				}
			}

		}

		internal int GetValue (long xIndex,long yIndex)
		{
			int GetValue;


			if ((xIndex < 0) || (xIndex >= this.XLength ())) {
				GetValue = -1;
			} else if ((yIndex < 0) || (yIndex >= this.YLength ())) {
				GetValue = -1;
			} else {
				// Undoes the offset: SetValue with 5 stores 6, which reads back here as 5.
				GetValue = this.lclTable[xIndex,yIndex] - 1;
			}

			return GetValue;
		}

		internal void InsertX (long index)
		{

			long NXSize;
			long NYSize;
			int i;
			int j;
			int[,] tmpTable;

			// An index of -1 leaves the grid unchanged.
			if (index == -1) {
				return;
			}

			NXSize = this.XLength ();
			NYSize = this.YLength ();
			tmpTable = new int[NXSize,NYSize];
			for (i = 0; i < NXSize; i++) {

				for (j = 0; j < NYSize; j++) {
					if (j < index) {
						tmpTable[i,j] = this.lclTable[i,j];
					}
					if (j >= index) {
						tmpTable[i,j] = this.lclTable[i,j];
					}
				}
			}

			// The array grows by one in x. Entries at x index or beyond move to x+1, leaving the
			// row at index all zero, which reads as -1. An index past the end appends the row.
			this.lclTable = new int[NXSize + 1,NYSize];
			for (i = 0; i < NXSize; i++) {
				for (j = 0; j < NYSize; j++) {
					if (i < index) {
						this.lclTable[i,j] = tmpTable[i,j];
					}
					if (i >= index) {
						this.lclTable[i + 1,j] = tmpTable[i,j];
					}
				}
			}
		}

		internal void InsertY (long index)
		{

			long NXSize;
			long NYSize;
			int i;
			int j;
			int[,] tmpTable;

			if (index == -1) {
				return;
			}

			NXSize = this.XLength ();
			NYSize = this.YLength ();
			tmpTable = new int[NXSize,NYSize];
			for (i = 0; i < NXSize; i++) {
				for (j = 0; j < NYSize; j++) {
					if (j < index) {
						tmpTable[i,j] = this.lclTable[i,j];
					}
					if (j >= index) {
						tmpTable[i,j] = this.lclTable[i,j];
					}
				}
			}

			// Same as InsertX but along y: the column at index is left zero.
			this.lclTable = new int[NXSize,NYSize + 1];
			for (i = 0; i < NXSize; i++) {
				for (j = 0; j < NYSize; j++) {
					if (j < index) {
						this.lclTable[i,j] = tmpTable[i,j];
					}
					if (j >= index) {
						this.lclTable[i,j + 1] = tmpTable[i,j];
					}
				}
			}
		}

		internal void SetValue (long xIndex,long yIndex,int value)
		{
			if ((xIndex < 0) || (xIndex >= this.XLength ())) {
				return;
			} else if ((yIndex < 0) || (yIndex >= this.YLength ())) {
				return;
			} else {
				this.lclTable[xIndex,yIndex] = value + 1;
			}

		}

		internal long XLength ()
		{
			return this.lclTable.GetUpperBound (0) + 1;
		}

		internal long YLength ()
		{
			return this.lclTable.GetUpperBound (1) + 1;
		}

		/// <summary>
		/// Uses the same bounds checks and offset as GetValue and SetValue.
		/// </summary>
		internal int this[long xIndex,long yIndex]
		{
			get {
				int GetValue;


				if ((xIndex < 0) || (xIndex >= this.XLength ())) {
					GetValue = -1;
				} else if ((yIndex < 0) || (yIndex >= this.YLength ())) {
					GetValue = -1;
				} else {
					GetValue = this.lclTable[xIndex,yIndex] - 1;
				}

				return GetValue;
			}

			set {


				if ((xIndex < 0) || (xIndex >= this.XLength ())) {
					return;
				} else if ((yIndex < 0) || (yIndex >= this.YLength ())) {
					return;
				} else {
					this.lclTable[xIndex,yIndex] = value + 1;
				}

			}
		}


	}

}
