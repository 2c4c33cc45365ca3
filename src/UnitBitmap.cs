/*
 * An 8 by 8 tile of ARGB ints indexed [x, y]; GetArray hands back the live array itself, not a
 * copy.
 */
using System.Drawing;

namespace BRIRAVAN
{
	public class UnitBitmap
	{
		const int MaxX = 8;
		const int MaxY = 8;
		int[,] Data;

		public UnitBitmap()
		{
			Data = new int[8, 8];
			for (int i = 0; i < 8; i++)
			{
				for (int j = 0; j < 8; j++)
					Data[i, j] = 0;
			}
		}

		public void SetColor(int x, int y, Color NewColor)
		{
			Data[x, y] = NewColor.ToArgb();
		}

		public int[,] GetArray()
		{
			return Data;
		}
	}
}
