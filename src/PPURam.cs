/*
 * Maps picture-unit addresses onto three stores: pattern bytes below 0x2000, a 4 KB name table at
 * 0x2000–0x2FFF, and a 32-byte palette repeated across 0x3F00–0x3FFF. Any other address throws.
 * Name table writes are copied according to the ROM's mirroring layout. Palette writes tell the
 * pattern table to invalidate cached bitmaps, so SetPatternTable must be called before any palette
 * write, because the pattern table starts out null.
 */
using System;

namespace BRIRAVAN
{
    /// <summary>
    /// Video memory of the picture unit: pattern tables, name tables and palette.
    /// </summary>
    public class PPURam
    {
        private BriravanRom rom;
        private PictureUnit PPU;
        private PatternTable patterns = null;
        private byte[] paletteRam = new byte[32];
        private byte[] patternTable = new byte[0x2000];
        private byte[] nameTable = new byte[0x1000];

        public PPURam(BriravanRom rom, PictureUnit ppu)
        {
            PPU = ppu;
            this.rom = rom;
        }
        public void SetPatternTable(PatternTable table) { patterns = table; }
        /// <summary>
        /// Read or write to memory
        /// </summary>
        public byte this[ushort index]
        {
            get
            {
                // Below 0x2000, reads come from local RAM only when the ROM reports zero CHR
                // pages; otherwise they go straight to the ROM's CHR data.
                if (index < 0x2000)
                    if (rom.ChrRomPageCount == 0) return patternTable[index];
                    else return rom.ChrRom[index];
                else if (index < 0x3000)
                    return nameTable[index - 0x2000];
                else
                    if (index < 0x3F00)
                        throw new Exception("Unused VRAM address space used");
                    else if (index < 0x4000)
                        return paletteRam[index & 31]; // Palette/vblank
                    else
                        throw new Exception("Unused VRAM address space used");
            }
            set
            {
                // Outside vertical blank, with both sprites and background shown, the value goes
                // to the picture unit and this memory is left unchanged.
                if (!PPU.VBlank && PPU.SpritesVisible && PPU.BackgroundVisible)
                {
                    PPU.MidHBlankVRamWrite(value);
                }
                else
                    if (index < 0x2000)
                        if (rom.ChrRomPageCount == 0) patternTable[index] = value;
                        else throw new Exception("Attempt to write to CHR-ROM");
                    else if (index < 0x3000)
                    {
                        index -= 0x2000;
                        // Four-screen keeps every table separate. Vertical mirroring also writes
                        // the table 0x800 away, and horizontal mirroring the one 0x400 away, so
                        // offset 0x123 also lands at 0x923 or 0x523.
                        if (rom.FourScreenVRAMLayout) nameTable[index] = value;
                        else if (rom.VerticalMirroring)
                        {
                            nameTable[index] = value;
                            nameTable[index ^ 0x800] = value;
                        }
                        else
                        {
                            nameTable[index] = value;
                            nameTable[index ^ 0x400] = value;
                        }
                    }
                    else
                        if (index < 0x3F00)
                            throw new Exception("Unused VRAM address space used");
                        else if (index < 0x4000)
                        {
                            // Only the low five address bits pick the entry, so 0x3F25 writes
                            // entry 5; stored colors keep six bits.
                            paletteRam[index & 31] = (byte)(value & 0x3F); // Palette/vblank
                            // An entry whose low two bits are zero is the shared backdrop, so all
                            // eight such slots take the value.
                            if ((index & 3) == 0)
                            {
                                for (ushort i = 0; i < 8; i++)
                                    paletteRam[i << 2] = (byte)(value & 0x3F);
                                patterns.InvalidateCacheAttribute(PatternType.Background, 0);
                            }
                            // Bit 4 selects sprite or background palettes and bits 2–3 the palette
                            // number; writing 0x3F16 invalidates sprite palette 1.
                            if ((index & 0x10) == 0)
                                patterns.InvalidateCacheAttribute(PatternType.Background, (byte)((index & 12) >> 2));
                            else
                                patterns.InvalidateCacheAttribute(PatternType.Sprite, (byte)((index & 12) >> 2));
                        }
                        else
                            throw new Exception("Unused VRAM address space used");
            }
        }
    }
}
