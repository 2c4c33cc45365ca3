using System;
using System.Collections;

namespace BRIRAVAN
{
	/// <summary>
	/// Holds information for sprite memory
	/// </summary>
	public class SpriteRam
	{
		private const int SCANLINE_COUNT = 256;
		private SpriteElem[] sprList = new SpriteElem[64];
		/// <summary>
		/// Each sprite sits in the list for the line given by its stored Y, which is always a byte
		/// below 256.
		/// </summary>
		ArrayList[] scanlines = new ArrayList[SCANLINE_COUNT];
		private byte[] ram = new byte[256];

		/// <summary>
		/// Creates a new instance of the SpriteMemory data type
		/// </summary>
		public SpriteRam()
		{
			for (int i = 0; i < SCANLINE_COUNT; i++)
				scanlines[i] = new ArrayList();

			// initialize to all empty y value - these sprites will never be displayed
			for (int i = 0; i < 64; i++)
			{
				sprList[i] = new SpriteElem();
				// All 64 sprites start on line 0 so every sprite is in exactly one list, which
				// keeps Remove in the Y setter consistent.
				scanlines[0].Add(sprList[i]);
			}
		}

		public SpriteElem[] GetSpriteList(int scanline)
		{
			SpriteElem[] retval = new SpriteElem[8];
			int spriteCount = 0;

			// An 8-pixel-tall sprite covers this line if its top is 0 to 7 lines above.
			int start = scanline - 7;
			if (start < 0) start = 0;

			for (int i = start; i <= scanline; i++)
			{
				ArrayList currList = scanlines[i];
				for (int j = 0; j < currList.Count; j++)
				{
					if (spriteCount < 8)
					{
						retval[spriteCount] = (SpriteElem)currList[j];
						spriteCount++;
					}
					else if (((SpriteElem)currList[j]).xPos < retval[7].xPos)
						retval[7] = (SpriteElem)currList[j];
					// sort the list
					for (int q = spriteCount - 1; q > 0; q--)
						if (retval[q].xPos < retval[q - 1].xPos)
						{
							SpriteElem tmp = retval[q];
							retval[q] = retval[q - 1];
							retval[q - 1] = tmp;
						}
						else break;
				}
			}
			return retval;
		}
		/// <summary>
		/// Sets or retrieves a specified byte at given index
		/// </summary>
		public byte this[ushort index]
		{
			get { return ram[index]; }
			set
			{
				ram[index] = value;
				int sprIndex = index >> 2;
				int byteIndex = index & 0x03;
				if (byteIndex == 0)
				{ // Y Pos
					// The sprite must leave its old line list before yPos changes, or it would be
					// left stale in that list.
					scanlines[sprList[sprIndex].yPos].Remove(sprList[sprIndex]);
					// Adding 1 wraps at 255, so stored 255 becomes 0.
					sprList[sprIndex].yPos = (byte)(value + 1); // offset sprites down 1 pixel
					scanlines[sprList[sprIndex].yPos].Add(sprList[sprIndex]);
				}
				else if (byteIndex == 1)
				{ // Tile Index
					sprList[sprIndex].tileIndex = value;
				}
				else if (byteIndex == 2)
				{ // Attributes
					sprList[sprIndex].attribute = (byte)(value & 0x03);
					sprList[sprIndex].priority = (value & 0x20) == 0x20;
					sprList[sprIndex].horizontalFlip = (value & 0x40) == 0x40;
					sprList[sprIndex].verticalFlip = (value & 0x80) == 0x80;
				}
				else if (byteIndex == 3)
				{// X Pos
					sprList[sprIndex].xPos = value;
				}
			}
		}
		/// <summary>
		/// Copies a block from memory to sprite memory
		/// </summary>
		/// <param name="src">Memory to copy from</param>
		/// <param name="address">Index to copy from</param>
		public void CopyBlock(byte[] src, uint address)
		{
			// The whole list set is rebuilt from the copied block, so all 256 source bytes from
			// address onward must exist.
			Buffer.BlockCopy(src, (int)address, ram, 0, 256);
			int cindex = 0;
			for (int i = 0; i < SCANLINE_COUNT; i++)
				scanlines[i].Clear();
			for (uint index = 0; index < 0x100; index += 4)
			{
				sprList[cindex].SetFromByteList(src, index + address);
				scanlines[sprList[cindex].yPos].Add(sprList[cindex]);
				cindex++;
			}
		}
		public SpriteElem SpriteZero()
		{
			return sprList[0];
		}
	}

	public class SpriteElem
	{
		public byte xPos;
		public byte yPos;
		public bool verticalFlip;
		public bool horizontalFlip;
		public bool priority;
		public byte attribute;
		public byte tileIndex;

		/// <summary>
		/// Create an instance of the sprite class
		/// </summary>
		public SpriteElem()
		{
			xPos = 0;
			yPos = 0;
			verticalFlip = false;
			horizontalFlip = false;
			priority = false;
			attribute = 0;
			tileIndex = 0;
		}

		/// <summary>
		/// Sets the values of sprite according to the current byte array
		/// The "index" parameter is used as an offset into the memory
		/// 0, 1, 2, 3 = sprite (y, tile, attribute, x)
		/// </summary>
		/// <param name="mem">Memory to pull sprite data from</param>
		public void SetFromByteList(byte[] mem, uint index)
		{
			// The byte addition wraps, so 0xFF becomes line 0.
			yPos = (byte)(mem[index] + 1); // offset sprites down 1 pixel
			tileIndex = mem[index + 1];
			attribute = (byte)(mem[index + 2] & 0x03);
			priority = (mem[index + 2] & 0x20) == 0x20;
			horizontalFlip = (mem[index + 2] & 0x40) == 0x40;
			verticalFlip = (mem[index + 2] & 0x80) == 0x80;
			xPos = mem[index + 3];
		}
	}
}
