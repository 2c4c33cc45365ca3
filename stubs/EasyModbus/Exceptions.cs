// Stand-in for the EasyModbus library's exceptions (see ModbusClient.cs).
using System;

namespace EasyModbus.Exceptions
{
    /// <summary>
    /// An exception reply from the device, or a reply that can't be read.
    /// </summary>
    public class ModbusException : Exception
    {
        public ModbusException(string message) : base(message) { }
    }

    /// <summary>
    /// Exception code 1.
    /// </summary>
    public class FunctionCodeNotSupportedException : ModbusException
    {
        public FunctionCodeNotSupportedException(string message) : base(message) { }
    }

    /// <summary>
    /// Exception code 2.
    /// </summary>
    public class StartingAddressInvalidException : ModbusException
    {
        public StartingAddressInvalidException(string message) : base(message) { }
    }

    /// <summary>
    /// Exception code 3.
    /// </summary>
    public class QuantityInvalidException : ModbusException
    {
        public QuantityInvalidException(string message) : base(message) { }
    }
}
