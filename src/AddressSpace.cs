using System;

namespace BRIRAVAN
{
	/// <summary>
	/// Routes each 16-bit processor address to internal RAM, save RAM, the picture unit's
	/// registers, the controllers or cartridge program data. Reads of some registers change state,
	/// so a read is never free of side effects.
	/// </summary>
	public class AddressSpace
	{
		PictureUnit PPU;
		BriravanRom rom = null;

		byte[] InternalRam = new byte[2048];
		byte[] SRam = new byte[8192];
		byte SpriteIndex = 0;

		bool BackgroundScrollVertical = false;

		ushort VRamIndex = 0;
		bool VRamReadValid = false;

		byte JoyStrobe = 0;
		int JoyData1 = 0;
		int JoyData2 = 0;

		ushort brkPoint = 0x41;

		public AddressSpace(BriravanRom NewRom, PictureUnit NewPPU)
		{
			rom = NewRom;
			PPU = NewPPU;
		}

		public byte this[ushort index]
		{
			get
			{
				// Address range 0 - 0x1FFF is 2 KB of internal RAM, mirrored every 0x0800 bytes.
				if (index < 0x2000) return InternalRam[index & 0x07FF];

				// Address range 0x2000 - 0x4017
				if (index < 0x4018)
				{
					byte retVal = 0;
					switch (index)
					{
						case 0x2002:	// Read status byte
							// Reading status resets the shared write toggle, so the next 0x2005
							// write goes to horizontal scroll again.
							BackgroundScrollVertical = false;
							return PPU.GetStatusByte();

						case 0x2004:	// Read next sprite memory byte
							retVal = PPU.SpriteMemory[SpriteIndex];
							SpriteIndex++;
							return retVal;

						case 0x2007:	// Read VRAM
							VRamIndex &= 0x3FFF;
							retVal = PPU.VRam[VRamIndex];
							// The first read after an address is set returns a byte without
							// advancing. Only later reads step the address, by the step the
							// picture unit's control register selects, as writes do.
							if (VRamReadValid)
								VRamIndex += PPU.VRamIncrement;
							else
								VRamReadValid = true;
							return retVal;

						case 0x4016:	// Read JOYSTICK1 input
							retVal = (byte)(JoyData1 & 0x01);
							// Each read hands out one button bit, lowest first. Once the eight
							// button bits are gone, the marker bit set at latch time comes out as
							// a 1.
							JoyData1 >>= 1;
							return retVal;

						case 0x4017:	// Read JOYSTICK2 input
							retVal = (byte)(JoyData2 & 0x01);
							JoyData2 >>= 1;
							return retVal;

					}
					// Write-only registers and unlisted addresses in this range read as zero and
					// have no side effects.
					return 0;	// Nothing else is readable
				}

				// Undefined address space
				if (index < 0x5000) throw new Exception("Attempted read from undefined address space");

				// Expansion module
				if (index < 0x6000) throw new Exception("Attempted read from expansion module address space");

				// SRAM
				if (index < 0x8000) return SRam[index - 0x6000];

				// PRG ROM
				if (rom.PrgRomPageCount == 1)
				{
					// With a single 16 KB program page, 0xC000-0xFFFF reads the same bytes as
					// 0x8000-0xBFFF, so the reset and interrupt vectors at the top come from that
					// one page.
					if (index >= 0xc000) index -= 0x4000;	// map the second 16k to the first 16k
				}

				// map index to the space 0x0000 - 0x7FFF
				index -= 0x8000;

				return rom.PrgRom[index];
			}

			set
			{
				// Internal RAM, these addresses mirror the entire RAM for every
				// 0x0800 block, so we mask the index to keep us inside the RAM.
				if (index < 0x2000)
				{
					InternalRam[index & 0x07FF] = value;
					return;
				}

				// Writable PPU and I/O registers
				if (index < 0x4092)
				{
					switch (index)
					{
						case 0x2000:
							PPU.PPUControlRegister1 = value;
							break;

						case 0x2001:
							PPU.PPUControlRegister2 = value;
							break;

						case 0x2003:	// Index into the PPU sprite memory
							SpriteIndex = value;
							break;

						case 0x2004:	// Write sprite memory
							PPU.SpriteMemory[SpriteIndex] = value;
							SpriteIndex++;
							break;

						case 0x2005:	// Writing to scrolling variables
							if (BackgroundScrollVertical)
								PPU.VerticalScroll = value;
							else
								PPU.HorizontalScroll = value;
							BackgroundScrollVertical = !BackgroundScrollVertical;
							break;

						case 0x2006:	// Add VRAM address to reg.
							// Two writes build the address, high byte first. Shifting drops the
							// older byte, so writing 0x21 then 0x08 leaves 0x2108. The 0x3FFF mask
							// is applied at access time, not here.
							VRamIndex <<= 8;
							VRamIndex |= value;
							VRamReadValid = false;
							break;

						case 0x2007:	// Write VRAM, and increment VRAM address
							VRamIndex &= 0x3FFF;
							PPU.VRam[VRamIndex] = value;
							// The step comes from the picture unit, so it follows whatever its
							// control register currently selects.
							VRamIndex += PPU.VRamIncrement;
							break;

						case 0x4014:	// Auto transfer spite memory
							// Only the low three bits of the page number count, because internal
							// RAM is 2 KB. Page 0x0A copies from 0x200.
							ushort baseSource = (ushort)(0x100 * (value % 8));
							PPU.SpriteMemory.CopyBlock(InternalRam, baseSource);
							break;

						case 0x4016:	// Latch JoyData when the strobe is released
							// Data is latched only on a 1-to-0 change of the strobe bit. Writing 0
							// repeatedly never reloads the buttons.
							if (JoyStrobe == 1 && (value & 0x01) == 0)
							{	// Fetch the gamepad data and set a high bit, since we use it
								// as a marker to know when the data has been shifted out
								JoyData1 = (Joystick.GetJoyData1() | 0x0100);
								JoyData2 = (Joystick.GetJoyData2() | 0x0100);
							}
							JoyStrobe = (byte)(value & 0x01);
							break;
					}
					return;
				}

				// Other weird read-only PPU registers
				if (index < 0x4100) 
					return;

				// Otherwise, undefined address space
				if (index < 0x5000)
				{
					if (index == 0x4800)
					{	// Solomon's Key writes here; the write is ignored.
					}
					else throw new Exception("Attempted write to undefined address space");
					return;
				}

				// Expansion module
				if (index < 0x6000)
					throw new Exception("Attempted write to expansion module address space");

				// SRAM
				if (index < 0x8000)
				{
					SRam[index - 0x6000] = value;
					return;
				}

				// Writes to this one program address are dropped instead of raising an exception.
				if (index == 0xF800) return;	// A Sunsoft mapper writes here as well.

				throw new Exception("Attempted write to rom");
			}
		}
	}
}
