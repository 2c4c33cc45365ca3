// Stand-in for the EasyModbus library (no package registry here serves it): a small Modbus RTU
// client over a serial port with only the members that BRIRAVAN calls. Unit 1, 8 data bits, no
// parity, one stop bit, 9600 baud; registers come back as unsigned 16-bit words, and 32- and
// 64-bit values are split into registers low word first, the same both ways.
using System;
using System.Diagnostics;
using System.IO.Ports;
using EasyModbus.Exceptions;

namespace EasyModbus
{
    public class ModbusClient
    {
        #region Alanlar
        /// <summary>
        /// Unit 1 is fixed here; EasyModbus also defaults to unit 1 but lets it be changed through
        /// UnitIdentifier.
        /// </summary>
        private const byte UnitId = 1;
        private readonly string portName;
        private SerialPort serialPort;
        private bool connected;
        #endregion

        #region Ozellikler
        /// <summary>
        /// Milliseconds to wait for a whole reply.
        /// </summary>
        public int ConnectTimeout { get; set; } = 1000;

        public bool Connected => connected;
        #endregion

        public ModbusClient(string serialPort)
        {
            portName = serialPort;
        }

        #region Baglanti
        public void Connect()
        {
            // The port opens with no parity, while EasyModbus's ModbusClient defaults to even
            // parity; the baud rate, data bits and stop bit match its defaults, and this stub has
            // no properties to change any of them.
            serialPort = new SerialPort(portName, 9600, Parity.None, 8, StopBits.One);
            serialPort.Open();
            connected = true;
        }

        public void Disconnect()
        {
            connected = false;
            serialPort?.Close();
        }
        #endregion

        #region Fonksiyonlar
        /// <summary>
        /// No range check is made; EasyModbus throws ArgumentException for an address above 65535
        /// or a quantity above 125, while this stub sends the request as given.
        /// </summary>
        public int[] ReadHoldingRegisters(int startingAddress, int quantity)
        {
            byte[] cevap = Istek(3, Kelimeler(startingAddress, quantity), 3 + 2 * quantity);
            int[] registers = new int[quantity];
            for (int i = 0; i < quantity; i++)
            {
                registers[i] = (cevap[3 + 2 * i] << 8) | cevap[4 + 2 * i];
            }
            return registers;
        }

        public void WriteSingleCoil(int startingAddress, bool value)
        {
            Istek(5, Kelimeler(startingAddress, value ? 0xFF00 : 0), 6);
        }

        public void WriteSingleRegister(int startingAddress, int value)
        {
            Istek(6, Kelimeler(startingAddress, value), 6);
        }

        public void WriteMultipleRegisters(int startingAddress, int[] values)
        {
            Istek(16, YazmaBolumu(Kelimeler(startingAddress, values.Length), values), 6);
        }

        public int[] ReadWriteMultipleRegisters(int startingAddressRead, int quantityRead, int startingAddressWrite, int[] values)
        {
            byte[] veri = YazmaBolumu(Kelimeler(startingAddressRead, quantityRead, startingAddressWrite, values.Length), values);
            byte[] cevap = Istek(23, veri, 3 + 2 * quantityRead);
            int[] registers = new int[quantityRead];
            for (int i = 0; i < quantityRead; i++)
            {
                registers[i] = (cevap[3 + 2 * i] << 8) | cevap[4 + 2 * i];
            }
            return registers;
        }
        #endregion

        #region Donusumler
        public static short ConvertRegistersToInt16(int[] registers) => unchecked((short)registers[0]);

        public static ushort ConvertRegistersToUInt16(int[] registers) => unchecked((ushort)registers[0]);

        public static int ConvertRegistersToInt(int[] registers) => unchecked((int)ConvertRegistersToUInt(registers));

        public static uint ConvertRegistersToUInt(int[] registers) => (uint)(registers[0] & 0xFFFF) | ((uint)(registers[1] & 0xFFFF) << 16);

        public static long ConvertRegistersToLong(int[] registers) => unchecked((long)ConvertRegistersToULong(registers));

        public static ulong ConvertRegistersToULong(int[] registers)
        {
            ulong sonuc = 0;
            for (int i = 3; i >= 0; i--)
            {
                sonuc = (sonuc << 16) | (uint)(registers[i] & 0xFFFF);
            }
            return sonuc;
        }

        public static int[] ConvertIntToRegisters(int value) => ConvertUIntToRegisters(unchecked((uint)value));

        public static int[] ConvertUIntToRegisters(uint value) => new int[] { (int)(value & 0xFFFF), (int)(value >> 16) };
        #endregion

        #region RTU
        private static byte[] Kelimeler(params int[] kelimeler)
        {
            byte[] veri = new byte[2 * kelimeler.Length];
            for (int i = 0; i < kelimeler.Length; i++)
            {
                veri[2 * i] = (byte)(kelimeler[i] >> 8);
                veri[2 * i + 1] = (byte)kelimeler[i];
            }
            return veri;
        }

        /// <summary>
        /// Appends the byte count and the register values of a write request.
        /// </summary>
        private static byte[] YazmaBolumu(byte[] bas, int[] values)
        {
            byte[] degerler = Kelimeler(values);
            byte[] veri = new byte[bas.Length + 1 + degerler.Length];
            bas.CopyTo(veri, 0);
            veri[bas.Length] = (byte)degerler.Length;
            degerler.CopyTo(veri, bas.Length + 1);
            return veri;
        }

        /// <summary>
        /// Sends one request frame and returns the whole checked reply; cevapUzunlugu is the length
        /// of a normal reply without its CRC.
        /// </summary>
        private byte[] Istek(byte fonksiyon, byte[] veri, int cevapUzunlugu)
        {
            if (!connected)
            {
                throw new InvalidOperationException("Serial port is not open");
            }
            byte[] cerceve = new byte[veri.Length + 4];
            cerceve[0] = UnitId;
            cerceve[1] = fonksiyon;
            veri.CopyTo(cerceve, 2);
            CrcEkle(cerceve);

            serialPort.DiscardInBuffer();
            serialPort.Write(cerceve, 0, cerceve.Length);

            byte[] cevap = new byte[cevapUzunlugu + 2];
            int okunan = 0;
            Stopwatch sure = Stopwatch.StartNew();
            while (okunan < cevap.Length)
            {
                int kalan = ConnectTimeout - (int)sure.ElapsedMilliseconds;
                if (kalan <= 0)
                {
                    throw new TimeoutException("No reply from the device");
                }
                serialPort.ReadTimeout = kalan;
                try
                {
                    okunan += serialPort.Read(cevap, okunan, cevap.Length - okunan);
                }
                catch (TimeoutException)
                {
                    throw new TimeoutException("No reply from the device");
                }
                // An exception reply is five bytes long: unit, function | 0x80, code and CRC.
                if (okunan >= 5 && (cevap[1] & 0x80) != 0)
                {
                    Array.Resize(ref cevap, 5);
                    break;
                }
            }

            if (Crc(cevap, cevap.Length - 2) != (cevap[cevap.Length - 2] | (cevap[cevap.Length - 1] << 8)))
            {
                throw new ModbusException("Response CRC check failed");
            }
            if ((cevap[1] & 0x80) != 0)
            {
                switch (cevap[2])
                {
                    case 1:
                        throw new FunctionCodeNotSupportedException("Function code not supported by the device");
                    case 2:
                        throw new StartingAddressInvalidException("Starting address invalid or starting address + quantity invalid");
                    case 3:
                        throw new QuantityInvalidException("Quantity invalid");
                    default:
                        throw new ModbusException("Error reading: exception code " + cevap[2]);
                }
            }
            return cevap;
        }

        private static void CrcEkle(byte[] cerceve)
        {
            ushort crc = Crc(cerceve, cerceve.Length - 2);
            cerceve[cerceve.Length - 2] = (byte)crc;
            cerceve[cerceve.Length - 1] = (byte)(crc >> 8);
        }

        /// <summary>
        /// CRC-16/MODBUS: polynomial 0xA001 (reflected), start 0xFFFF, low byte sent first.
        /// </summary>
        private static ushort Crc(byte[] veri, int uzunluk)
        {
            ushort crc = 0xFFFF;
            for (int i = 0; i < uzunluk; i++)
            {
                crc ^= veri[i];
                for (int bit = 0; bit < 8; bit++)
                {
                    crc = (crc & 1) != 0 ? (ushort)((crc >> 1) ^ 0xA001) : (ushort)(crc >> 1);
                }
            }
            return crc;
        }
        #endregion
    }
}
