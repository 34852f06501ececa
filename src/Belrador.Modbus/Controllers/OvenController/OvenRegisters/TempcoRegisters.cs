/*
 * Tempco register addresses in decimal, matching the hex values in TempcoConstants: 64 is 0x40, 70
 * is 0x46, 72 is 0x48 and 14 is 0xE.
 */
namespace Belrador.Modbus.Controllers.OvenController.OvenRegisters
{
    public class TempcoRegisters : IOvenRegisters
    {
        public int ActualTemperatureFormat => 5;

        /// <summary>
        /// Both formats share register 5, so SendTemperatureFormat writes it only once for Tempco.
        /// </summary>
        public int SetpointTemperatureFormat => ActualTemperatureFormat;

        public int CurrentTemperatureValue => 64;

        public int SetpointTemperatureValue => 0;

        public int HeaterPower => -1;

        public int CurrentOperation => 70;

        public int Command => 72;

        public int PID => 14;

        public int InputType => 4;
    }
}
