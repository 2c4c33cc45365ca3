using System;
using System.Drawing;

namespace BRIRAVAN
{
	/// <summary>
	/// The Nintendo BRIRAVAN Picture Processing Unit (PPU)
	/// This class is responsible for emulation of the Nintendo BRIRAVAN Picture Processing Unit (PPU)
	/// </summary>
	public class PictureUnit
	{
		/// <summary>
		/// True when a non-maskable interrupt (NMI) is to be executed
		/// on vertical blank
		/// </summary>
		public bool ExecuteNMIOnVBlank
		{
			get { return (PPUControlRegister1 & 0x80) != 0x0; } // Bit 7
		}

		/// <summary>
		/// 0 = sprites are 8 x 8
		/// 1 = sprites are 8 x 16
		/// </summary>
		public int SpriteSize
		{
			// Bit 5
			get { return PPUControlRegister1 >> 5 & 0x1; }
		}

		/// <summary>
		/// Pattern table address for background or sprites
		/// </summary>
		public ushort PatternTableAddress(PatternType Type)
		{
			return Type == PatternType.Background ? BackgroundPatternTableAddress : SpritePatternTableAddress;
		}

		public ushort BackgroundPatternTableAddress
		{
			// Bit 4
			get { return (PPUControlRegister1 & 0x10) != 0x0 ? (ushort)0x1000 : (ushort)0x0; }
		}

		public ushort SpritePatternTableAddress
		{
			// Bit 3
			get { return (PPUControlRegister1 & 0x08) != 0x0 ? (ushort)0x1000 : (ushort)0x0; }
		}

		/// <summary>
		/// VRAM address increment after CPU read/write
		/// 0 => increment by 1 (single bytes)
		/// 1 => incrememnt by 32 (whole row)
		/// </summary>
		public ushort VRamIncrement
		{
			get { return (PPUControlRegister1 & 0x04) != 0x0 ? (ushort)0x20 : (ushort)0x1; }
		}

		/// <summary>
		/// Address of name table
		/// The number of the nametable multiplied by 0x400 and added to 0x2000
		/// </summary>
		public ushort NameTableAddress
		{
			// Bits 0 and 1
			get { return (ushort)(8192 + (PPUControlRegister1 & 0x3) * 1024); }
		}

		/// <summary>
		/// Background color
		/// </summary>
		public Color BackgroundColor
		{
			get
			{
				switch (PPUControlRegister2 >> 5)
				{
					case 0:
						return Color.Black;
					case 1:
						return Color.Red;
					case 2:
						return Color.Blue;
					case 4:
						return Color.Green;
					default:
						return Color.Black;
				}
			}
		}

		/// <summary>
		/// Are sprites visible?
		/// </summary>
		public bool SpritesVisible
		{
			get { return (PPUControlRegister2 & 0x10) != 0x0; }
		}

		/// <summary>
		/// Is the background visible?
		/// </summary>
		public bool BackgroundVisible
		{
			get { return (PPUControlRegister2 & 0x08) != 0x0; }
		}

		/// <summary>
		/// Sprite clipping?
		/// </summary>
		public bool SpriteClipping
		{
			get { return (PPUControlRegister2 & 0x04) == 0x0; }
		}

		/// <summary>
		/// Background clipping?
		/// </summary>
		public bool BackgroundClipping
		{
			get { return (PPUControlRegister2 & 0x02) == 0x0; }
		}
		public bool ColorDisplay
		{
			get { return (PPUControlRegister2 & 0x01) == 0x0; }
		}
		/// <summary>
		/// Control register 0, 1 0x2000
		/// </summary>
		public byte PPUControlRegister1 = 0x00;
		/// <summary>
		/// Control register 1, 1 0x2001
		/// </summary>
		public byte PPUControlRegister2 = 0x00;
		/// <summary>
		/// Horizontal scroll value;  0x2005
		/// </summary>
		public byte HorizontalScroll = 0x00;
		/// <summary>
		/// Vertical scroll value;  0x2005
		/// </summary>
		public byte VerticalScroll = 0x00;
		/// <summary>
		/// Set to true when VBlank is true.  Used to determine whether
		/// or not we are in vertical blank for writing to memory
		/// </summary>
		public bool VBlank = false;
		/// <summary>
		/// Set to true when a sprite encounters a non-transparent pixel
		/// over sprite zero.  This is used for frame synchronization in
		/// some games (such as exite bike)
		/// </summary>
		public bool HitZero = false;
		/// <summary>
		/// Set to true once per frame during vblank
		/// </summary>
		public bool VSync = false;

		public readonly PPURam VRam;

		public readonly Palette palette;
		public CentralUnit CPU;

		public readonly SpriteRam SpriteMemory = new SpriteRam();

		public PatternTable m_PatternTable;

		BGMetrics BGIterator;
		BriravanRom rom;

		/// <summary>
		/// Creates a new instance of the PPU class
		/// </summary>
		/// <param name="rom">
		/// Instance of the ROM that this PPU is to use
		/// for pattern and name table memory
		/// </param>
		public PictureUnit(BriravanRom rom)
		{
			VRam = new PPURam(rom, this);
			palette = new Palette(VRam);
			this.rom = rom;

			m_PatternTable = new PatternTable(this);
			VRam.SetPatternTable(m_PatternTable);
			BGIterator = new BGMetrics(this);
		}

		public void MidHBlankVRamWrite(byte val)
		{
		}

		public byte GetStatusByte()
		{
			byte tmp = 0;
			if (VSync)
			{
				VSync = false;
				tmp = 0x80;
			}
			else
				tmp = 0x00;
			if (HitZero)
				tmp |= 0x40;
			if (VBlank)
				tmp |= 0x10;
			return tmp;
		}

		/// <summary>
		/// Draws a specific line of the picture buffer
		/// </summary>
		/// <param name="line">Index into the picture buffer</param>
		public unsafe void DrawScanline(IntPtr bmp, int line)
		{
			SpriteElem[] sprList = null;
			if (SpritesVisible)
				sprList = SpriteMemory.GetSpriteList(line);

			// Fill the whole line with palette entry 0 first, so pixels that no tile or sprite
			// covers keep the backdrop color.
			DrawBGColor((uint*)bmp);

			// Layer order matters: sprites flagged behind the background go first, the background
			// then covers them with its opaque pixels, and front sprites are drawn last on top.
			if (SpritesVisible)
				DrawSpriteScanline(sprList, (int*)bmp, line, true);
			if (BackgroundVisible)
				DrawBackgroundScanline((int*)bmp, line);
			if (SpritesVisible)
				DrawSpriteScanline(sprList, (int*)bmp, line, false);
		}

		private unsafe void DrawBGColor(uint* bmp)
		{
			// The alpha byte is forced to 0xFF so the backdrop pixel is fully opaque in the 32-bit
			// bitmap.
			uint bgc = (uint)(palette.GetImageColor(0) | unchecked((int)0xff000000));
			for (int i = 0; i < 256; i++, bmp++)
				*bmp = bgc;
		}

		private unsafe void DrawBackgroundScanline(int* bmp, int line)
		{
			int[,] data = null;

			{
				// The vertical scroll is added to the line, so the background row comes from the
				// scrolled position. For example, scroll 16 on line 10 reads row 26, which is tile
				// row 3 at pixel row 2.
				BGIterator.SetValues(HorizontalScroll, VerticalScroll + line);
				int OY = BGIterator.OffsetY;
				int TNAddr = BGIterator.GetAddressIntoNT();
				ushort TAttrAddr = BGIterator.GetAddressIntoAT();
				byte ATGroup = VRam[TAttrAddr];
				byte TAttr = BGIterator.GetAttrFromATGroup(ATGroup);
				// OutX advances only in the inner loop. Each tile draws from OffsetX to 7, so only
				// the first tile can be partial when the horizontal scroll is not a multiple of 8.
				for (int OutX = 0; OutX < 256; )
				{
					UnitBitmap bitmap = m_PatternTable.GetBitmap(VRam[(ushort)TNAddr++], PatternType.Background, TAttr);
					data = bitmap.GetArray();
					for (int InnerX = BGIterator.OffsetX; InnerX < 8 && OutX < 256; OutX++)
					{ // This will only iterate over each tile's pixels, for the total bitmap width of 256.
						int maskedColor = data[InnerX, OY];
						// Only pixels that pass the opaque-alpha test overwrite the bitmap, so
						// back sprites and the backdrop show through transparent background
						// pixels.
						if ((maskedColor & Palette.OpaqueAlphaTest) > 0)
							*bmp = data[InnerX, OY];

						InnerX++;
						bmp++;
					}
					// Iterate tells which cached values are now stale. Crossing into the next name
					// table rereads everything, a new group of 4 tiles rereads the attribute byte,
					// and a new pair of tiles only picks new 2 bits from the same byte.
					switch (BGIterator.Iterate())
					{
						case BGMetrics.IterateStatus.InvalidateNT:
							TNAddr = BGIterator.GetAddressIntoNT();
							TAttrAddr = BGIterator.GetAddressIntoAT();
							ATGroup = VRam[TAttrAddr];
							TAttr = BGIterator.GetAttrFromATGroup(ATGroup);

							break;
						case BGMetrics.IterateStatus.InvalidateATGroup:
							TAttrAddr++;
							ATGroup = VRam[TAttrAddr];
							TAttr = BGIterator.GetAttrFromATGroup(ATGroup);

							break;
						case BGMetrics.IterateStatus.InvalidateAttr:
							TAttr = BGIterator.GetAttrFromATGroup(ATGroup);

							break;
					}

				}
			}
		}

		/// <summary>
		/// Only sprites whose priority flag equals the priority argument are drawn. Slots 7 down to
		/// 0 are walked so slot 0 is painted last and ends on top.
		/// </summary>
		private unsafe void DrawSpriteScanline(SpriteElem[] sprList, int* bmp, int line, bool priority)
		{
			try
			{
				// sprList always has 8 slots. Empty slots are null and are skipped.
				for (int i = 7; i >= 0; i--)
				{
					if (sprList[i] == null || sprList[i].priority != priority)
					{
						continue;
					}

					UnitBitmap bitmap = m_PatternTable.GetBitmap(sprList[i].tileIndex, PatternType.Sprite, sprList[i].attribute);
					int[,] data = bitmap.GetArray();

					for (int j = 0; j < 8; j++)
					{
						// Stop at the right edge so a sprite near x = 255 does not write past the
						// 256-pixel line.
						if (j + sprList[i].xPos >= 256)
						{
							break;
						}

						int maskedColor;
						if (sprList[i].horizontalFlip)
							if (sprList[i].verticalFlip)
								maskedColor = data[7 - j, 7 - (line - sprList[i].yPos)];
							else
								maskedColor = data[7 - j, line - sprList[i].yPos];
						else
						if (sprList[i].verticalFlip)
							maskedColor = data[j, 7 - (line - sprList[i].yPos)];
						else
							maskedColor = data[j, line - sprList[i].yPos];

						// int.MaxValue marks a transparent sprite pixel.
						if (maskedColor != int.MaxValue)
							bmp[j + sprList[i].xPos] = maskedColor;
					}
				}
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// Tracks the current background tile: its column, row and name table base, plus the pixel
		/// offset inside that tile.
		/// </summary>
		private class BGMetrics
		{
			public enum IterateStatus
			{
				Valid = 0,
				InvalidateAttr,
				InvalidateATGroup,
				InvalidateNT,
			}
			public int TileX;
			public int TileY;
			public int TileNT;
			public int OffsetX;
			public int OffsetY;


			public const int PixelsPerTileRow = 8;
			public const int PixelsPerTileCol = 8;

			public const int PixelsPerScreenRow = 256;
			public const int PixelsPerScreenCol = 240;

			public const int TilesPerScreenRow = 32;
			public const int TilesPerScreenCol = 30;

			/// <summary>
			/// Flipping bit 0x800 switches to the name table below, and flipping bit 0x400 switches
			/// to the one beside.
			/// </summary>
			const int VertNTToggle = 0x800;
			const int HorizNTToggle = 0x400;

			public void ResetValues()
			{
				TileX = -1;
				TileY = -1;
				TileNT = PPU.NameTableAddress;
				OffsetX = 0;
				OffsetY = 0;
			}

			/// <summary>
			/// Tile coordinates that run past one screen wrap into the neighbouring name table
			/// once. For example, Y = 250 gives tile row 31, which becomes row 1 of the table
			/// below.
			/// </summary>
			public void SetValues(int AbsoluteX, int AbsoluteY)
			{
				TileNT = PPU.NameTableAddress;
				TileX = AbsoluteX / 8;
				OffsetX = AbsoluteX % 8;
				if (TileX >= TilesPerScreenRow)
				{
					TileNT ^= HorizNTToggle;
					TileX -= TilesPerScreenRow;
				}
				TileY = AbsoluteY / 8;
				OffsetY = AbsoluteY % 8;
				if (TileY >= TilesPerScreenCol)
				{
					TileNT ^= VertNTToggle;
					TileY -= TilesPerScreenCol;
				}
			}

			public BGMetrics(PictureUnit newPPU, int AbsoluteX, int AbsoluteY)
			{
				PPU = newPPU;
				SetValues(AbsoluteX, AbsoluteY);
			}

			public bool EqualTile(BGMetrics rhs)
			{
				return TileX == rhs.TileX && TileY == rhs.TileY && TileNT == rhs.TileNT;
			}

			public ushort GetAddressIntoNT()
			{
				// Each name table row holds 32 tile bytes. Tile (3, 2) is at base + 3 + 64.
				return (ushort)(TileNT + TileX + TilesPerScreenRow * TileY);
			}
			public IterateStatus Iterate()
			{
				// After the first tile, every tile is drawn from its left edge.
				OffsetX = 0;
				TileX++;
				if (TileX == TilesPerScreenRow)
				{
					TileX = 0;
					TileNT ^= HorizNTToggle;
					return IterateStatus.InvalidateNT;
				}
				else if (TileX % 4 == 0)
					return IterateStatus.InvalidateATGroup;
				else if (TileX % 2 == 0)
					return IterateStatus.InvalidateAttr;
				else
					return IterateStatus.Valid;
			}
			public void CopyInto(BGMetrics Target)
			{
				Target.OffsetX = OffsetX;
				Target.OffsetY = OffsetY;
				Target.TileNT = TileNT;
				Target.TileX = TileX;
				Target.TileY = TileY;
			}

			public ushort GetAddressIntoAT()
			{
				// The attribute table follows the 960 tile bytes. Each byte covers a 4x4-tile
				// block, and there are 8 blocks per row.
				return (ushort)(TileNT + 960 + TileX / 4 + 8 * (TileY / 4));
			}

			public byte GetAttrFromATGroup(byte ATGroup)
			{
				int atX = TileX % 4 / 2;
				int atY = TileY % 4 / 2;
				// Each attribute byte holds four 2-bit fields, one per 2x2-tile quadrant. For
				// example, tile (2, 3) has atX = 1 and atY = 1, so the shift is 6 and the top 2
				// bits are used.
				return (byte)((ATGroup >> (2 * (atX + atY * 2))) & 3);
			}

			private PictureUnit PPU;
			public BGMetrics(PictureUnit newPPU)
			{
				PPU = newPPU;
				ResetValues();
			}
		}
	}

}
