namespace Belrador.Modbus.Enums
{
    /// <summary>
    /// Values 1 to 4 are the standard Modbus exception codes a slave returns; None (0) is no
    /// protocol code.
    /// </summary>
    public enum ModbusError
    {
        /// <summary>
        /// No Error
        /// </summary>
        None = 0,
        /// <summary>
        /// Function received in query is not recognised or allowed by the slave
        /// </summary>
        IllegalFunction = 0x1,
        /// <summary>
        /// Data address of some or all the required entities are not allowed or do not exist in the slave
        /// </summary>
        IllegalDataAddress = 0x2,
        /// <summary>
        /// Value is not accepted by the slave
        /// </summary>
        IllegalDataValue = 0x3,
        /// <summary>
        /// Unrecoverable Error Occured while the slave was attempting to perform the requested action
        /// </summary>
        SlaveDeviceFailure = 0x4

    }
}
