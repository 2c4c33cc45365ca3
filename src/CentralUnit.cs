using System;
using System.Collections.Generic;
using System.IO;

namespace BRIRAVAN
{
	/// <summary>
	/// Interprets the processor's instruction set against an AddressSpace. It counts cycles per
	/// instruction and skips the rest of a time slice when the code is found waiting in a loop.
	/// </summary>
	public class CentralUnit
	{
		ushort ProgramCounter = 0;
		ushort StackPointer = 0x1FF;

		byte Accumulator = 0;
		byte IndexX = 0;
		byte IndexY = 0;

		bool CarryFlag = false;
		bool ZeroFlag = false;
		bool DecimalFlag = false;
		bool IntDisabled = false;
		bool BreakCommand = false;
		bool OverflowFlag = false;
		bool NegFlag = false;

		const ushort NMIVector = 0xFFFA;
		const ushort ResetVector = 0xFFFC;
		const ushort BRKVector = 0xFFFE;

		AddressSpace m_Space;

		public int CyclesSlept = 0;
		int CyclesLeft = 0;
		int cyclesDone = 0;

		public CentralUnit(AddressSpace NewSpace)
		{
			if (NewSpace == null) throw new Exception("NULL AddressSpace object passed to CentralUnit object.");
			m_Space = NewSpace;

			// The reset vector is read through the address space, so the cartridge must already be
			// mapped when this runs.
			ProgramCounter = GetWord(ResetVector);
		}

		public int CyclesDone
		{
			get { return cyclesDone; }
		}

		public ushort CurrentPC
		{
			get { return ProgramCounter; }
		}

		public ushort CurrentSP
		{
			get { return StackPointer; }
		}

		public byte CurrentA
		{
			get { return Accumulator; }
		}

		public byte CurrentX
		{
			get { return IndexX; }
		}

		public byte CurrentY
		{
			get { return IndexY; }
		}

		public byte CurrentStatusByte
		{
			get { return GetStatusByte(); }
		}

		int InsWidth;

		/// <summary>
		/// Determines if the CPU is perpetually at the same address.
		/// This function attempts to catch infinite loops.
		/// </summary>
		/// <returns>True if it is likely sleeping</returns>
		private bool DetectSleep()
		{
			byte opCode = m_Space[ProgramCounter];
			ushort targetAddr = GetWord((ushort)(ProgramCounter + 1));

			return VSyncCodeMatch ||
				(opCode == 0x4C && targetAddr == ProgramCounter) ||
				(LoopSenseCheck && LoopSenseBranch == ProgramCounter);
		}

		/// <summary>
		/// Runs for the given budget of cycles. Nonpositive counts do nothing. An instruction can
		/// carry leftover cycles into the next call through CyclesLeft.
		/// </summary>
		public void RunCycles(int CycleCount)
		{
			while (CycleCount > 0)
			{
				// While sleeping, the whole remaining budget is counted as spent and the loop
				// flags are cleared. The next call then fetches again and detection starts over.
				if (DetectSleep())
				{
					cyclesDone += CycleCount;
					CyclesSlept += CycleCount;
					CyclesLeft = 0;
					LoopSenseCheck = false;
					VSyncCodeMatch = false;
					return;
				}

				// Start a new instruction once the last one has used up its cycles
				if (CyclesLeft == 0)
				{
					// Fetching takes one cycle here, and the opcode sets CyclesLeft to its
					// remaining cycles. A two-cycle immediate load therefore sets 1.
					StartInstruction();
					CycleCount--;
					cyclesDone++;
				}

				// Spend the remaining cycles of the current instruction
				int currentCount = (CyclesLeft < CycleCount) ? CyclesLeft : CycleCount;
				CycleCount -= currentCount;
				cyclesDone += currentCount;
				CyclesLeft -= currentCount;
			}
		}

		StreamWriter f;

		private void StartInstruction()
		{
			if (f != null)
				f.WriteLine("{0:X}", ProgramCounter);
			
			byte opCode = m_Space[ProgramCounter];

			DoOpcode(opCode);

			UpdateProgramCounter();
		}

		private void UpdateProgramCounter()
		{
			if (Branching)
				ProgramCounter = BranchAddress;
			else ProgramCounter += (ushort)InsWidth;
		}

		/// <summary>
		/// Any opcode not in the switch throws, so unofficial instructions stop the emulation.
		/// </summary>
		private void DoOpcode(byte OpCode)
		{
			Branching = false;

			// Imply the address mode, throwing away the unneeded return value.
			Implied();

			switch (OpCode)
			{	// Do whatever we need for each opcode and address mode.
				case 0x69:	// ADC immediate
					ADC(Immediate());
					CyclesLeft = 1;
					break;

				case 0x65:	// ADC ZeroPage
					ADC(ZeroPage());
					CyclesLeft = 2;
					break;

				case 0x75:	// ADC ZeroPageX
					ADC(ZeroPageX());
					CyclesLeft = 3;
				break;

				case 0x6D:	// ADC Absolute
					ADC(Absolute());
					CyclesLeft = 3;
					break;

				case 0x7D:	// ADC AbsoluteX
					ADC(AbsoluteX());
					CyclesLeft = 3;
					break;

				case 0x79:	// ADC AbsoluteY
					ADC(AbsoluteY());
					CyclesLeft = 3;
					break;

				case 0x61:	// ADC IndirectX
					ADC(IndirectX());
					CyclesLeft = 5;
					break;

				case 0x71:	// ADC IndirectY
					ADC(IndirectY());
					CyclesLeft = 4;
					break;

				case 0x29:	// AND immediate
					AND(Immediate());
					CyclesLeft = 1;
					break;

				case 0x25:	// AND ZeroPage
					AND(ZeroPage());
					CyclesLeft = 2;
					break;

				case 0x35:	// AND ZeroPageX
					AND(ZeroPageX());
					CyclesLeft = 3;
					break;

				case 0x2D:	// AND absolute
					AND(Absolute());
					CyclesLeft = 3;
					break;

				case 0x3D:	// AND absoluteX
					AND(AbsoluteX());
					CyclesLeft = 3;
					break;

				case 0x39:	// AND AbsoluteY
					AND(AbsoluteY());
					CyclesLeft = 3;
					break;

				case 0x21:	// AND IndirectX
					AND(IndirectX());
					CyclesLeft = 5;
					break;

				case 0x31:	// AND IndirectY
					AND(IndirectY());
					CyclesLeft = 4;
					break;

				case 0x0A:	// ASL accumulator
					ASL(Implied(), true);
					CyclesLeft = 1;
					break;

				case 0x06:	// ASL ZeroPage
					ASL(ZeroPage(), false);
					CyclesLeft = 4;
					break;

				case 0x16:	// ASL ZeroPageX
					ASL(ZeroPageX(), false);
					CyclesLeft = 5;
					break;

				case 0x0E:	// ASL Absolute
					ASL(Absolute(), false);
					CyclesLeft = 5;
					break;

				case 0x1E:	// ASL AbsoluteX
					ASL(AbsoluteX(), false);
					CyclesLeft = 6;
					break;

				case 0x90:	// BCC Relative
					B(!CarryFlag, Immediate());
					// A taken branch costs one extra cycle. The page-crossing penalty is not
					// counted.
					CyclesLeft = Branching ? 2 : 1;
					break;

				case 0xB0:	// BCS Relative
					B(CarryFlag, Immediate());
					CyclesLeft = Branching ? 2 : 1;
					break;

				case 0xF0:	// BEQ Relative
					B(ZeroFlag, Immediate());
					CyclesLeft = Branching ? 2 : 1;
					break;

				case 0x24:	// BIT ZeroPage
					BitTest(ZeroPage());
					CyclesLeft = 2;
					break;

				case 0x2C:	// BIT Absolute
					BitTest(Absolute());
					CyclesLeft = 3;
					break;

				case 0x30:	// BMI Relative
					B(NegFlag, Immediate());
					CyclesLeft = Branching ? 2 : 1;
					break;

				case 0xD0:	// BNE Relative
					B(!ZeroFlag, Immediate());
					CyclesLeft = Branching ? 2 : 1;
					break;

				case 0x10:	// BPL Relative
					B(!NegFlag, Immediate());
					CyclesLeft = Branching ? 2 : 1;
					break;

				case 0x00:	// BRK
					// Offset 2 makes the pushed return address the BRK address plus 2, past its
					// padding byte; the width is not added, since the interrupt branches.
					HandleInterrupt(BRKVector, 2);
					Implied();
					BreakCommand = true;
					CyclesLeft = 6;
					break;

				case 0x50:	// BVC Relative
					B(!OverflowFlag, Immediate());
					CyclesLeft = Branching ? 2 : 1;
					break;

				case 0x70:	// BVS Relative
					B(OverflowFlag, Immediate());
					CyclesLeft = Branching ? 2 : 1;
					break;

				case 0x18:	// CLC implied
					CarryFlag = false;
					Implied();
					CyclesLeft = 1;
					break;

				case 0xD8:	// CLD implied
					DecimalFlag = false;
					Implied();
					CyclesLeft = 1;
					break;

				case 0x58:	// CLI implied
					IntDisabled = false;
					Implied();
					CyclesLeft = 1;
					break;

				case 0xB8:	// CLV implied
					OverflowFlag = false;
					Implied();
					CyclesLeft = 1;
					break;

				case 0xC9:	// CMP Immediate
					CP(Accumulator, Immediate());
					CyclesLeft = 1;
					break;

				case 0xC5:	// CMP ZeroPage
					CP(Accumulator, ZeroPage());
					CyclesLeft = 2;
					break;

				case 0xD5:	// CMP ZeroPageX
					CP(Accumulator, ZeroPageX());
					CyclesLeft = 3;
					break;

				case 0xCD:	// CMP Absolute
					CP(Accumulator, Absolute());
					CyclesLeft = 3;
					break;

				case 0xDD:	// CMP AbsoluteX
					CP(Accumulator, AbsoluteX());
					CyclesLeft = 3;
					break;

				case 0xD9:	// CMP AbsoluteY
					CP(Accumulator, AbsoluteY());
					CyclesLeft = 3;
					break;

				case 0xC1:	// CMP IndirectX
					CP(Accumulator, IndirectX());
					CyclesLeft = 5;
					break;

				case 0xD1:	// CMP IndirectY
					CP(Accumulator, IndirectY());
					CyclesLeft = 4;
					break;

				case 0xE0:	// CPX Immediate
					CP(IndexX, Immediate());
					CyclesLeft = 1;
					break;

				case 0xE4:	// CPX ZeroPage
					CP(IndexX, ZeroPage());
					CyclesLeft = 2;
					break;

				case 0xEC:	// CPX Absolute
					CP(IndexX, Absolute());
					CyclesLeft = 3;
					break;

				case 0xC0:	// CPY Immediate
					CP(IndexY, Immediate());
					CyclesLeft = 1;
					break;

				case 0xC4:	// CPY ZeroPage
					CP(IndexY, ZeroPage());
					CyclesLeft = 2;
					break;

				case 0xCC:	// CPY Absolute
					CP(IndexY, Absolute());
					CyclesLeft = 3;
					break;

				case 0xC6:	// DEC ZeroPage
					DEC(ZeroPage());
					CyclesLeft = 4;
					break;

				case 0xD6:	// DEC ZeroPageX
					DEC(ZeroPageX());
					CyclesLeft = 5;
					break;

				case 0xCE:	// DEC Absolute
					DEC(Absolute());
					CyclesLeft = 5;
					break;

				case 0xDE:	// DEC AbsoluteX
					DEC(AbsoluteX());
					CyclesLeft = 6;
					break;

				case 0xCA:	// DEX
					DE(ref IndexX);
					Implied();
					CyclesLeft = 1;
					break;

				case 0x88:	// DEY
					DE(ref IndexY);
					Implied();
					CyclesLeft = 1;
					break;

				case 0x49:	// EOR Immediate
					XOR(Immediate());
					CyclesLeft = 1;
					break;

				case 0x45:	// EOR ZeroPage
					XOR(ZeroPage());
					CyclesLeft = 2;
					break;

				case 0x55:	// EOR ZeroPageX
					XOR(ZeroPageX());
					CyclesLeft = 3;
					break;

				case 0x4D:	// EOR Absolute
					XOR(Absolute());
					CyclesLeft = 3;
					break;

				case 0x5D:	// EOR AbsoluteX
					XOR(AbsoluteX());
					CyclesLeft = 3;
					break;

				case 0x59:	// EOR AbsoluteY
					XOR(AbsoluteY());
					CyclesLeft = 3;
					break;

				case 0x41:	// EOR IndirectX
					XOR(IndirectX());
					CyclesLeft = 5;
					break;

				case 0x51:	// EOR IndirectY
					XOR(IndirectY());
					CyclesLeft = 4;
					break;

				case 0xE6:	// INC ZeroPage
					INC(ZeroPage());
					CyclesLeft = 4;
					break;

				case 0xF6:	// INC ZeroPageX
					INC(ZeroPageX());
					CyclesLeft = 5;
					break;

				case 0xEE:	// INC Absolute
					INC(Absolute());
					CyclesLeft = 5;
					break;

				case 0xFE:	// INC AbsoluteX
					INC(AbsoluteX());
					CyclesLeft = 6;
					break;

				case 0xE8:	// INX
					IN(ref IndexX);
					Implied();
					CyclesLeft = 1;
					break;

				case 0xC8:	// INY
					IN(ref IndexY);
					Implied();
					CyclesLeft = 1;
					break;

				case 0x4C:	// JMP Absolute
					Jump(Absolute(), false);
					CyclesLeft = 2;
					break;

				case 0x6C:	// JMP Indirect
					Jump(Indirect(), false);
					CyclesLeft = 4;
					break;

				case 0x20:	// JSR Absolute
					Jump(Absolute(), true);
					CyclesLeft = 5;
					break;

				case 0xA9:	// LD A immediate
					LD(ref Accumulator, Immediate());
					CyclesLeft = 1;
					break;

				case 0xA5:	// LD A ZeroPage
					LD(ref Accumulator, ZeroPage());
					CyclesLeft = 2;
					break;

				case 0xB5:	// LD A ZeroPageX
					LD(ref Accumulator, ZeroPageX());
					CyclesLeft = 3;
					break;

				case 0xAD:	// LD A Absolute
					LD(ref Accumulator, Absolute());
					CyclesLeft = 3;
					break;

				case 0xBD:	// LD A AbsoluteX
					LD(ref Accumulator, AbsoluteX());
					CyclesLeft = 3;
					break;

				case 0xB9:	// LD A AbsoluteY
					LD(ref Accumulator, AbsoluteY());
					CyclesLeft = 3;
					break;

				case 0xA1:	// LD A IndirectX
					LD(ref Accumulator, IndirectX());
					CyclesLeft = 5;
					break;

				case 0xB1:	// LD A IndirectY
					LD(ref Accumulator, IndirectY());
					CyclesLeft = 4;
					break;

				case 0xA2:	// LD X immediate
					LD(ref IndexX, Immediate());
					// Any register load with no memory effects breaks a pending loop pattern. The
					// A loads are treated specially in LD.
					LoopSenseCheck = false;
					CyclesLeft = 1;
					break;

				case 0xA6:	// LD X ZeroPage
					LD(ref IndexX, ZeroPage());
					LoopSenseCheck = false;
					CyclesLeft = 2;
					break;

				case 0xB6:	// LD X ZeroPageY
					LD(ref IndexX, ZeroPageY());
					LoopSenseCheck = false;
					CyclesLeft = 3;
					break;

				case 0xAE:	// LD X Absolute
					LD(ref IndexX, Absolute());
					LoopSenseCheck = false;
					CyclesLeft = 3;
					break;

				case 0xBE:	// LD X AbsoluteY
					LD(ref IndexX, AbsoluteY());
					LoopSenseCheck = false;
					CyclesLeft = 3;
					break;

				case 0xA0:	// LD Y immediate
					LD(ref IndexY, Immediate());
					LoopSenseCheck = false;
					CyclesLeft = 1;
					break;

				case 0xA4:	// LD Y ZeroPage
					LD(ref IndexY, ZeroPage());
					LoopSenseCheck = false;
					CyclesLeft = 2;
					break;

				case 0xB4:	// LD Y ZeroPageX
					LD(ref IndexY, ZeroPageX());
					LoopSenseCheck = false;
					CyclesLeft = 3;
					break;

				case 0xAC:	// LD Y Absolute
					LD(ref IndexY, Absolute());
					LoopSenseCheck = false;
					CyclesLeft = 3;
					break;

				case 0xBC:	// LD Y AbsoluteX
					LD(ref IndexY, AbsoluteX());
					LoopSenseCheck = false;
					CyclesLeft = 3;
					break;

				case 0x4A:	// LSR (accumulator)
					LSR(Implied(), true);
					CyclesLeft = 1;
					break;

				case 0x46:	// LSR ZeroPage
					LSR(ZeroPage(), false);
					CyclesLeft = 4;
					break;

				case 0x56:	// LSR ZeroPageX
					LSR(ZeroPageX(), false);
					CyclesLeft = 5;
					break;

				case 0x4E:	// LSR Absolute
					LSR(Absolute(), false);
					CyclesLeft = 5;
					break;

				case 0x5E:	// LSR AbsoluteX
					LSR(AbsoluteX(), false);
					CyclesLeft = 6;
					break;

				case 0xEA:	// NOP implied
					Implied();
					CyclesLeft = 1;
					break;

				case 0x09:	// OR Immediate
					OR(Immediate());
					CyclesLeft = 1;
					break;

				case 0x05:	// OR ZeroPage
					OR(ZeroPage());
					CyclesLeft = 2;
					break;

				case 0x15:	// OR ZeroPageX
					OR(ZeroPageX());
					CyclesLeft = 3;
					break;

				case 0x0D:	// OR Absolute
					OR(Absolute());
					CyclesLeft = 3;
					break;

				case 0x1D:	// OR AbsoluteX
					OR(AbsoluteX());
					CyclesLeft = 3;
					break;

				case 0x19:	// OR AbsoluteY
					OR(AbsoluteY());
					CyclesLeft = 3;
					break;

				case 0x01:	// OR IndirectX
					OR(IndirectX());
					CyclesLeft = 5;
					break;

				case 0x11:	// OR IndirectY
					OR(IndirectY());
					CyclesLeft = 4;
					break;

				case 0x48:	// PHA
					Push(Accumulator);
					CyclesLeft = 2;
					break;

				case 0x08:	// PHP
					Push(GetStatusByte());
					CyclesLeft = 2;
					break;

				case 0x68:	// PLA
					Accumulator = Pull();
					HandleZNFlags(Accumulator);
					CyclesLeft = 3;
					break;

				case 0x28:	// PLP
					SetStatusByte(Pull());
					CyclesLeft = 3;
					break;

				case 0x2A:	// ROL accumulator
					ROL(Implied(), true);
					CyclesLeft = 1;
					break;

				case 0x26:	// ROL ZeroPage
					ROL(ZeroPage(), false);
					CyclesLeft = 4;
					break;

				case 0x36:	// ROL ZeroPageX
					ROL(ZeroPageX(), false);
					CyclesLeft = 5;
					break;

				case 0x2E:	// ROL Absolute
					ROL(Absolute(), false);
					CyclesLeft = 5;
					break;

				case 0x3E:	// ROL AbsoluteX
					ROL(AbsoluteX(), false);
					CyclesLeft = 6;
					break;

				case 0x6A:	// ROR accumulator
					ROR(Implied(), true);
					CyclesLeft = 1;
					break;

				case 0x66:	// ROR ZeroPage
					ROR(ZeroPage(), false);
					CyclesLeft = 4;
					break;

				case 0x76:	// ROR ZeroPageX
					ROR(ZeroPageX(), false);
					CyclesLeft = 5;
					break;

				case 0x6E:	// ROR Absolute
					ROR(Absolute(), false);
					CyclesLeft = 5;
					break;

				case 0x7E:	// ROR AbsoluteX
					ROR(AbsoluteX(), false);
					CyclesLeft = 6;
					break;

				case 0x40:	// RTI
					SetStatusByte(Pull());
					Return(0);
					Implied();
					CyclesLeft = 5;
					break;

				case 0x60:	// RTS
					Return(1);
					Implied();
					CyclesLeft = 5;
					break;

				case 0xE9:	// SBC Immediate
					SBC(Immediate());
					CyclesLeft = 1;
					break;

				case 0xE5:	// SBC ZeroPage
					SBC(ZeroPage());
					CyclesLeft = 2;
					break;

				case 0xF5:	// SBC ZeroPageX
					SBC(ZeroPageX());
					CyclesLeft = 3;
					break;

				case 0xED:	// SBC Absolute
					SBC(Absolute());
					CyclesLeft = 3;
					break;

				case 0xFD:	// SBC AbsoluteX
					SBC(AbsoluteX());
					CyclesLeft = 3;
					break;

				case 0xF9:	// SBC AbsoluteY
					SBC(AbsoluteY());
					CyclesLeft = 3;
					break;

				case 0xE1:	// SBC IndirectX
					SBC(IndirectX());
					CyclesLeft = 5;
					break;

				case 0xF1:	// SBC IndirectY
					SBC(IndirectY());
					CyclesLeft = 4;
					break;

				case 0x38:	// SEC
					CarryFlag = true;
					Implied();
					CyclesLeft = 1;
					break;

				case 0xF8:	// SED
					DecimalFlag = true;
					Implied();
					CyclesLeft = 1;
					break;

				case 0x78:	// SEI
					IntDisabled = true;
					Implied();
					CyclesLeft = 1;
					break;

				case 0x85:	// STA ZeroPage
					ST(Accumulator, ZeroPage());
					CyclesLeft = 2;
					break;

				case 0x95:	// STA ZeroPageX
					ST(Accumulator, ZeroPageX());
					CyclesLeft = 3;
					break;

				case 0x8D:	// STA Absolute
					ST(Accumulator, Absolute());
					CyclesLeft = 3;
					break;

				case 0x9D:	// STA AbsoluteX
					ST(Accumulator, AbsoluteX());
					CyclesLeft = 4;
					break;

				case 0x99:	// STA AbsoluteY
					ST(Accumulator, AbsoluteY());
					CyclesLeft = 4;
					break;

				case 0x81:	// STA IndirectX
					ST(Accumulator, IndirectX());
					CyclesLeft = 5;
					break;

				case 0x91:	// STA IndirectY
					ST(Accumulator, IndirectY());
					CyclesLeft = 5;
					break;

				case 0x86:	// STX ZeroPage
					ST(IndexX, ZeroPage());
					CyclesLeft = 2;
					break;

				case 0x96:	// STX ZeroPageY
					ST(IndexX, ZeroPageY());
					CyclesLeft = 3;
					break;

				case 0x8E:	// STX Absolute
					ST(IndexX, Absolute());
					CyclesLeft = 3;
					break;

				case 0x84:	// STY ZeroPage
					ST(IndexY, ZeroPage());
					CyclesLeft = 2;
					break;

				case 0x94:	// STY ZeroPageX
					ST(IndexY, ZeroPageX());
					CyclesLeft = 3;
					break;

				case 0x8C:	// STY Absolute
					ST(IndexY, Absolute());
					CyclesLeft = 3;
					break;

				case 0xAA:	// TAX
					T(Accumulator, ref IndexX, true);
					Implied();
					CyclesLeft = 1;
					break;

				case 0xA8:	// TAY
					T(Accumulator, ref IndexY, true);
					Implied();
					CyclesLeft = 1;
					break;

				case 0xBA:	// TSX
					T((byte)(StackPointer & 0xFF), ref IndexX, true);
					Implied();
					CyclesLeft = 1;
					break;

				case 0x8A:	// TXA
					T(IndexX, ref Accumulator, true);
					Implied();
					CyclesLeft = 1;
					break;

				case 0x9A:	// TXS
					byte throwaway = 0;
					T(IndexX, ref throwaway, false);
					// The stack always stays in page 1, so X=0xFD gives a stack pointer of 0x1FD.
					StackPointer = (ushort)(((int)throwaway) + 0x100);
					Implied();
					CyclesLeft = 1;
					break;

				case 0x98:	// TYA
					T(IndexY, ref Accumulator, true);
					Implied();
					CyclesLeft = 1;
					break;

				default:
					throw new Exception("Illegal instruction encountered at " + ProgramCounter.ToString());
			}
		}

		private int Intify(byte ByteVal)
		{
			// Reads a byte as signed two's complement, so 0xFB becomes -5.
			if (ByteVal > 127) return (ByteVal - 256);
			return ByteVal;
		}

		private byte Bytify(int IntVal)
		{
			if (IntVal < 0) return (byte)(256 + IntVal);
			return (byte) IntVal;
		}

		/// <summary>
		/// This function pushes the specified byte value onto the stack, and 
		/// decrements the stack pointer.
		/// </summary>
		/// <param name="PushVal">Byte value to push to the stack</param>
		/// <exception cref="System.Exception">Thrown if pushing a value
		/// produces a stack pointer that is invalid.</exception>
		private void Push(byte PushVal)
		{
			// The pointer holds the full page-1 address, so it drops below 0x100 only after 256
			// pushes.
			if (StackPointer < 0x100) throw new Exception("Stack overflow at " + ProgramCounter.ToString());

			m_Space[StackPointer] = PushVal;
			StackPointer--;
			LoopSenseCheck = false;
		}

		/// <summary>
		/// This function increments the stack pointer, and then pulls the next byte
		/// off the stack
		/// </summary>
		/// <returns>Byte read from the stack</returns>
		private byte Pull()
		{
			StackPointer++;
			LoopSenseCheck = false;
			return m_Space[StackPointer];
		}

		/// <summary>
		/// This packs the flags into the processor's bit layout, N V - B D I Z C from bit 7 down.
		/// PHP, PLP, RTI and interrupts all go through this pair.
		/// </summary>
		private byte GetStatusByte()
		{
			return (byte)(((CarryFlag) ? 0x01 : 0) +
						  ((ZeroFlag) ? 0x02 : 0) +
						  ((IntDisabled) ? 0x04 : 0) +
						  ((DecimalFlag) ? 0x08 : 0) +
						  ((BreakCommand) ? 0x10 : 0) +
						  ((OverflowFlag) ? 0x40 : 0) +
						  ((NegFlag) ? 0x80 : 0));
		}

		private void SetStatusByte(byte NewByte)
		{
			CarryFlag = ((NewByte & 0x01) > 0);
			ZeroFlag = ((NewByte & 0x02) > 0);
			IntDisabled = ((NewByte & 0x04) > 0);
			DecimalFlag = ((NewByte & 0x08) > 0);
			BreakCommand = ((NewByte & 0x10) > 0);
			OverflowFlag = ((NewByte & 0x40) > 0);
			NegFlag = ((NewByte & 0x80) > 0);
		}

		/// <summary>
		/// Pushes the high byte first, so Return reads the low byte first. JSR pushes PC+2, the
		/// last byte of the instruction, and RTS adds 1 back.
		/// </summary>
		private void PushProgramCounter(int Offset)
		{
			Push((byte)((ProgramCounter + Offset) >> 8));
			Push((byte)((ProgramCounter + Offset) & 0xFF));
		}

		private void HandleZeroFlag(byte Result) { ZeroFlag = (Result == 0); }

		private void HandleNegFlag(byte Result) { NegFlag = (Result >= 0x80); }

		private void HandleZNFlags(byte Result)
		{
			HandleNegFlag(Result);
			HandleZeroFlag(Result);
		}


		private void AND(ushort MAddress)
		{
			Accumulator = (byte)(m_Space[MAddress] & Accumulator);
			HandleZNFlags(Accumulator);
			LoopSenseCheck = false;
		}

		private void OR(ushort MAddress)
		{
			Accumulator = (byte)(m_Space[MAddress] | Accumulator);
			HandleZNFlags(Accumulator);
			LoopSenseCheck = false;
		}

		private void XOR(ushort MAddress)
		{
			Accumulator = (byte)(m_Space[MAddress] ^ Accumulator);
			HandleZNFlags(Accumulator);
			LoopSenseCheck = false;
		}

		private void BitTest(ushort MAddress)
		{
			byte operand = m_Space[MAddress];
			HandleZeroFlag((byte)(operand & Accumulator));
			LoopSenseCheck = false;
			OverflowFlag = ((operand & 0x40) > 0);
			NegFlag = ((operand & 0x80) > 0);
		}

		/// <summary>
		/// Carry is bit 8 of the sum. Overflow is the carry into bit 7 XOR the carry out of it, so
		/// 0x50+0x50 gives 0xA0 with overflow set and carry clear.
		/// </summary>
		private byte DoAddOp(int LVal, int RVal, int Carry)
		{
			int iResult = LVal + RVal + Carry;
			CarryFlag = (iResult >= 0x0100);
			iResult &= 0xFF;
			HandleZNFlags((byte) iResult);
			bool HighOverflow = (((LVal & 0x7F) + (RVal & 0x7F) + Carry) >= 0x80);	// Overflow on bit 6 ?
			OverflowFlag = (CarryFlag ^ HighOverflow);
			return (byte) (iResult);
		}

		private void ADC(ushort MAddress)
		{
			Accumulator = DoAddOp(Accumulator, m_Space[MAddress], (CarryFlag) ? 1 : 0);
			LoopSenseCheck = false;
		}

		private void SBC(ushort MAddress)
		{
			// Subtracting adds the ones' complement plus carry. With carry set, 5-3 gives 2 with
			// carry set, meaning no borrow. The decimal flag is ignored.
			Accumulator = DoAddOp(Accumulator, (~m_Space[MAddress]) & 0xFF, (CarryFlag) ? 1 : 0);
			LoopSenseCheck = false;
		}

		/// <summary>
		/// CP always adds 1, so carry is set when the register is at least the operand. The
		/// register itself is never written, and the overflow flag is kept.
		/// </summary>
		private void CP(byte LVal, ushort MAddress) { bool overflow = OverflowFlag; DoAddOp(LVal, (~m_Space[MAddress]) & 0xFF, 1); OverflowFlag = overflow; }

		private void DEC(ushort MAddress)
		{
			byte result = (byte)((m_Space[MAddress] - 1) & 0xFF);
			HandleZNFlags(result);
			m_Space[MAddress] = result;
			LoopSenseCheck = false;
		}

		private void DE(ref byte Register)
		{
			byte result = (byte)((Register - 1) & 0xFF);
			HandleZNFlags(result);
			Register = result;
			LoopSenseCheck = false;
		}

		private void INC(ushort MAddress)
		{
			byte result = (byte)((m_Space[MAddress] + 1) & 0xFF);
			HandleZNFlags(result);
			m_Space[MAddress] = result;
			LoopSenseCheck = false;
		}

		private void IN(ref byte Register)
		{
			byte result = (byte)((Register + 1) & 0xFF);
			HandleZNFlags(result);
			Register = result;
			LoopSenseCheck = false;
		}

		private void LD(ref byte Register, ushort MAddress)
		{
			byte result = m_Space[MAddress];
			HandleZNFlags(result);
			Register = result;
			// Reads of RAM below 0x2000 leave a pending loop armed. Reads from registers or
			// cartridge space may change on their own, so they disarm it.
			if (MAddress >= NonVolatileMem) LoopSenseCheck = false;
		}

		/// <summary>
		/// Stores the byte in the 'Register' parameter to the space pointed to by 'MAddress'
		/// </summary>
		/// <param name="Register">Byte to store</param>
		/// <param name="MAddress">Real address to store it to</param>
		private void ST(byte Register, ushort MAddress)
		{
			m_Space[MAddress] = Register;
			LoopSenseCheck = false;
		}


		/// <summary>
		/// Transfers the byte of one accumulator parameter into another, and optionally sets the
		/// zero and negative flags based on the parameter passed in
		/// </summary>
		/// <param name="From">Value to transfer from</param>
		/// <param name="To">Variable to store new value in</param>
		/// <param name="UpdateFlags">True if we should update the Z and N flags</param>
		private void T(byte From, ref byte To, bool UpdateFlags)
		{
			if (UpdateFlags) HandleZNFlags(From);
			To = From;
			LoopSenseCheck = false;
		}


		private void ASL(ushort MAddress, bool UsingAcc)
		{
			byte Operand = (UsingAcc) ? Accumulator : m_Space[MAddress];
			CarryFlag = (Operand >= 0x80);
			byte Result = (byte)((Operand << 1) & 0xFF);
			HandleZNFlags(Result);
			if (UsingAcc) Accumulator = Result; else m_Space[MAddress] = Result;
			LoopSenseCheck = false;
		}

		private void LSR(ushort MAddress, bool UsingAcc)
		{
			byte Operand = (UsingAcc) ? Accumulator : m_Space[MAddress];
			CarryFlag = ((Operand & 0x01) > 0);
			byte Result = (byte)((Operand >> 1) & 0xFF);
			HandleZNFlags(Result);
			if (UsingAcc) Accumulator = Result; else m_Space[MAddress] = Result;
			LoopSenseCheck = false;
		}

		private void ROL(ushort MAddress, bool UsingAcc)
		{
			byte Operand = (UsingAcc) ? Accumulator : m_Space[MAddress];
			// The result uses the old carry, so the new carry must be taken from the operand after
			// it.
			byte Result = (byte)(((Operand << 1) + ((CarryFlag) ? 1 : 0)) & 0xFF);
			CarryFlag = (Operand >= 0x80);
			HandleZNFlags(Result);
			if (UsingAcc) Accumulator = Result; else m_Space[MAddress] = Result;
			LoopSenseCheck = false;
		}

		private void ROR(ushort MAddress, bool UsingAcc)
		{
			byte Operand = (UsingAcc) ? Accumulator : m_Space[MAddress];
			byte Result = (byte)((Operand >> 1) + ((CarryFlag) ? 0x80 : 0));
			CarryFlag = ((Operand & 0x01) > 0);
			HandleZNFlags(Result);
			if (UsingAcc) Accumulator = Result; else m_Space[MAddress] = Result;
			LoopSenseCheck = false;
		}


		bool Branching = false;
		ushort BranchAddress = 0;
		bool VSyncCodeMatch = false;
		static byte[] VSyncCode = new byte[] { 0xAD, 0x02, 0x20, 0x10, 0xFB };

		private void B(bool Condition, ushort MAddress)
		{
			if (Condition)
			{
				Branching = true;
				// The offset counts from the address after this two-byte instruction. An offset of
				// 0xFE branches back onto the branch itself.
				BranchAddress = (ushort)(ProgramCounter + Intify(m_Space[MAddress]) + 2);
				
				// Used for detecting sleeps
				VSyncCodeMatch = true;
				// This compares the bytes at the branch target with a fixed instruction pattern. A
				// match makes the next DetectSleep report sleeping.
				for (int i = 0; i < VSyncCode.Length && VSyncCodeMatch; i++)
					VSyncCodeMatch = VSyncCodeMatch && (m_Space[(ushort)(BranchAddress + i)] == VSyncCode[i]);

				// Check for loop
				if (BranchAddress < ProgramCounter &&
					BranchAddress >= ProgramCounter - LoopSenseWindow &&
					!LoopSenseCheck)
					{
						LoopSenseCheck = true;
						LoopSenseBranch = ProgramCounter;
					}
			}
			else LoopSenseCheck = false;
		}

		private void Jump(ushort MAddress, bool Subroutine)
		{
			Branching = true;
			BranchAddress = MAddress;
			if (Subroutine) PushProgramCounter(2);
			LoopSenseCheck = false;
		}

		private void HandleInterrupt(ushort IntVector, int Offset)
		{
			PushProgramCounter(Offset);
			Push(GetStatusByte());
			IntDisabled = true;
			Branching = true;
			BranchAddress = GetWord(IntVector);
			LoopSenseCheck = false;
		}

		private void Return(int ReturnOffset)
		{
			int pcLowByte = Pull();
			int pcHighByte = Pull();
			Branching = true;
			BranchAddress = (ushort)(ReturnOffset + pcLowByte + 256 * pcHighByte);
			LoopSenseCheck = false;
		}

		/// <summary>
		/// Reads a little-endian word. Base+1 wraps at 0xFFFF.
		/// </summary>
		private ushort GetWord(ushort Base)
		{
			return (ushort)(((int)m_Space[Base]) + 256 * ((int)m_Space[(ushort)(Base + 1)]));
		}

		private ushort GetWordBuggy(ushort Base)
		{	// This emulates a bug on 6502 where the most significant byte of a vector can't 
			// be in the next page from the LSB. This causes it to wrap within the page
			if ((Base & 0xFF) == 0xFF)
				return (ushort)(((int)m_Space[Base]) + 256 * ((int)m_Space[(ushort)(Base - 0xFF)]));
			else return GetWord(Base);
		}

		#region Instruction Address Modes
		private ushort Implied()
		{
			InsWidth = 1;
			return 0;
		}
		private ushort Immediate()
		{
			InsWidth = 2;
			return (ushort)(ProgramCounter + 1);
		}
		private ushort ZeroPage()
		{
			ushort retVal = (ushort)((int)m_Space[(ushort)(ProgramCounter + 1)]);
			InsWidth = 2;
			return retVal;
		}
		/// <summary>
		/// The index wraps inside page zero, so 0xF0+X=0x20 gives 0x10.
		/// </summary>
		private ushort ZeroPageX() { return (ushort)((ZeroPage() + IndexX) & 0xff); }
		private ushort ZeroPageY() { return (ushort)((ZeroPage() + IndexY) & 0xff); }
		private ushort Absolute()
		{
			ushort retVal = GetWord((ushort)(ProgramCounter + 1));
			InsWidth = 3;
			return retVal;
		}
		private ushort AbsoluteX() { return (ushort)(Absolute() + IndexX); }
		private ushort AbsoluteY() { return (ushort)(Absolute() + IndexY); }
		private ushort Indirect() { return GetWordBuggy(Absolute()); }
		private ushort IndirectX() { return GetWord(ZeroPageX()); }
		/// <summary>
		/// The pointer's high byte comes from Base+1 without wrapping in page zero, unlike
		/// ZeroPageX.
		/// </summary>
		private ushort IndirectY() { return (ushort)(GetWord(ZeroPage()) + IndexY); }
		#endregion


		ushort LoopSenseBranch = 0;
		bool LoopSenseCheck = false;
		
		/// <summary>
		/// Runs the NMI at once, whatever IntDisabled says. The pushed address is the next
		/// instruction, and the instruction in progress is not finished first.
		/// </summary>
		public void TriggerVSync()
		{	// Hit the NMI vector
			HandleInterrupt(NMIVector, 0);
			UpdateProgramCounter();
			CyclesLeft = 6;
		}

		static ushort NonVolatileMem = 8192;	// Loads from here up may read registers that change on their own
		static ushort LoopSenseWindow = 32;

	}
}
