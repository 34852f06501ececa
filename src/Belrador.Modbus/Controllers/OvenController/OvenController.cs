/*
 * Drives one temperature controller over Modbus and mirrors its readings into change-notifying
 * properties. Communicate is the polling cycle: it writes the local Setpoint, reads the
 * temperature, reads temperature with power, and for Tempco also reads the job status, storing
 * each step's result in _Modbus.IsCommunicating. When a value changes, the property setters raise
 * IsOvenChanged and publish an OvenChangedEvent on the aggregator, tagged with Id and the property
 * name. Watlow setpoints and temperatures are floats, while Tempco values are scaled 16-bit words
 * converted through TempcoHelper. Subclasses supply ControllerType, Registers, Parity and
 * SendDeviceDefaults.
 */
using Belrador.Modbus.Constants;
using Belrador.Modbus.Controllers.OvenController.OvenRegisters;
using Belrador.Modbus.Enums;
using Belrador.Modbus.Events;
using Belrador.Modbus.Utils;
using Prism.Events;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO.Ports;
using System.Runtime.CompilerServices;

namespace Belrador.Modbus.Controllers.OvenController
{
    public abstract class OvenController : ModbusController
    {
        private IOvenRegisters _Registers;
        private bool _Working;
        private bool _AlarmStatus;
        private double _Setpoint;
        private double _Value;
        private double _ErrorValue;
        private uint _JobStatus;
        private string _JobStatusString;
        private double _HeaterPower;
        /// <summary>
        /// Upper bound the Setpoint setter clamps to; the constructor sets it to double.MaxValue.
        /// </summary>
        private double _MaxSetpoint;
        private double _ProportionalBand;
        private double _IntegralTime;
        private double _DerivativeTime;

        public abstract OvenControllerType ControllerType { get; }

        public abstract IOvenRegisters Registers { get; }

        /// <summary>
        /// Writes model-specific start-up settings and returns false if any of its writes fail.
        /// </summary>
        public abstract bool SendDeviceDefaults();

        /// <summary>
        /// Calls the abstract ControllerType from the base constructor, which works because both
        /// subclasses return a constant without using their own fields; any other type leaves
        /// _Registers null.
        /// </summary>
        public OvenController(IEventAggregator eventAggregator, byte comport, int id = 0) : base(eventAggregator, comport)
        {
            switch (ControllerType)
            {
                case OvenControllerType.Watlow:
                    _Registers = new WatlowRegisters();
                    break;
                case OvenControllerType.Tempco:
                    _Registers = new TempcoRegisters();
                    break;
                default:
                    _Registers = null;
                    break;
            }
            Id = id;
            _MaxSetpoint = double.MaxValue;
            // Forwards each IsCommunicatingChanged notification to the aggregator as an
            // OvenCommunicationEvent carrying this oven's Id.
            _Modbus.IsCommunicatingChanged += (sender, value) => RaiseCommunicationChanged(value);
        }

        /// <summary>
        /// A comport of 0 marks the oven as disabled.
        /// </summary>
        public bool IsDisabled => Comport == 0;

        public bool IsCommunicating => _Modbus.IsCommunicating;

        /// <summary>
        /// Id tags every published event so subscribers can tell ovens apart.
        /// </summary>
        public int Id { get; private set; }

        public double Setpoint
        {
            get => _Setpoint;
            private set
            {
                // A value above _MaxSetpoint is replaced by it before it is stored.
                if (value > _MaxSetpoint) value = _MaxSetpoint;

                // SetProperty's result gates the notification, so assigning the same setpoint
                // again raises nothing.
                if (SetProperty(ref _Setpoint, value))
                {
                    RaiseOvenChanged(value);
                }
            }
        }

        public double Value
        {
            get => _Value;
            private set
            {
                if (SetProperty(ref _Value, value))
                {
                    RaiseOvenChanged(value);

                }
                // Recomputed on every assignment of Value, changed or not, using the current
                // Setpoint: Setpoint 200 and Value 198.456 give 1.544, rounded to 1.54. A Setpoint
                // change alone does not refresh it.
                ErrorValue = Math.Round(Setpoint - Value, 2);
            }
        }

        public double ErrorValue
        {
            get => _ErrorValue;
            private set
            {
                if (SetProperty(ref _ErrorValue, value))
                {
                    RaiseOvenChanged(value);
                }
            }
        }

        public bool AlarmStatus
        {
            get => _AlarmStatus;
            private set => SetProperty(ref _AlarmStatus, value);
        }
        public uint JobStatus
        {
            get => _JobStatus;
            private set
            {
                if (SetProperty(ref _JobStatus, value))
                {
                    RaiseOvenChanged(value);
                }
                // An odd status word sets the alarm, e.g. 0x0301 (769) gives true and 0x0300 gives
                // false.
                AlarmStatus = value % 2 != 0;

                // The text is recomputed on every assignment, even when SetProperty saw no change.
                JobStatusString = ParseTempcoStatus((int)value);
            }
        }

        public string JobStatusString { get => _JobStatusString; private set => SetProperty(ref _JobStatusString, value); }


        public double HeaterPower
        {
            get => _HeaterPower;
            private set
            {
                if (SetProperty(ref _HeaterPower, value))
                {
                    RaiseOvenChanged(value);
                }
            }
        }

        public double ProportionalBand
        {
            get => _ProportionalBand;
            private set => SetProperty(ref _ProportionalBand, value);
        }

        public double IntegralTime
        {
            get => _IntegralTime;
            private set => SetProperty(ref _IntegralTime, value);
        }

        public double DerivativeTime
        {
            get => _DerivativeTime;
            private set => SetProperty(ref _DerivativeTime, value);
        }




        //========================================================================================

        public override void Communicate()
        {
            // A call that finds _Working already set returns at once without sending anything.
            if (_Working) return;

            _Working = true;

            try
            {
                // The setpoint is written before the reads; for Tempco, ReadTempAndPower then
                // overwrites Setpoint with the value the device reports.
                _Modbus.IsCommunicating = SendSetpoint();
                _Modbus.IsCommunicating = ReadTemperature();
                _Modbus.IsCommunicating = ReadTempAndPower();
                // Status is polled only for Tempco; ReadJobStatus returns false for any other
                // type.
                if (ControllerType == OvenControllerType.Tempco)
                    _Modbus.IsCommunicating = ReadJobStatus();
            }
            catch (Exception e)
            {
                // Any exception, including a failed cast of a null conversion result, skips the
                // remaining steps and marks the link as not communicating; _Working is still
                // cleared below because every exception is caught.
                _Modbus.IsCommunicating = false;
                Trace.WriteLine(e.Message);
                Trace.WriteLine(e.StackTrace);
            }

            _Working = false;
        }

        /// <summary>
        /// Only stores and clamps the value; it reaches the device on the next Communicate or an
        /// explicit SendSetpoint.
        /// </summary>
        public void SetSetpoint(double setpoint)
        {
            Setpoint = setpoint;
        }

        //========================================================================================


        public event EventHandler<double> IsOvenChanged;
        public event EventHandler IsPIDChanged;

        private void RaiseCommunicationChanged(bool value)
        {
            // Communication changes are published only through the aggregator, and nothing is sent
            // when EventAggregator is null.
            EventAggregator?.GetEvent<OvenCommunicationEvent>().Publish(new OvenCommunicationEventArgs(Id, value));
        }

        /// <summary>
        /// The compiler fills propertyName with the calling property's name, so setters pass only
        /// the value; the published args carry Id, the value and that name.
        /// </summary>
        private void RaiseOvenChanged(double value, [CallerMemberName] string propertyName = null)
        {
            IsOvenChanged?.Invoke(this, value);
            EventAggregator?.GetEvent<OvenChangedEvent>().Publish(new OvenChangedEventArgs(Id,value,propertyName));
        }
        
        private void RaisePIDChanged([CallerMemberName] string propertyName = null)
        {
            IsPIDChanged?.Invoke(this, new EventArgs());
        }
        //========================================================================================

        private string ParseTempcoStatus(int value)
        {
            // The high byte selects the mode: 769 / 256 is 3, giving "Manual"; the low byte, whose
            // lowest bit drives AlarmStatus, is ignored here.
            switch (value / 256)
            {
                case 00:
                    return "Normal";
                case 01:
                    return "Calibration";
                case 02:
                    return "Auto-Calibration";
                case 03:
                    return "Manual";
                case 04:
                    return "Failure";
            }

            // A high byte above 4 shows the raw decimal word, e.g. "Unknown (1280)" for 0x0500.
            return $"Unknown ({value})";
        }


        #region DEBUGGER FUNCTIONS
        public bool WriteIntDebug(int address, int value)
        {
            // Passes straight through to WriteInt for any address, with no controller-type check.
            return WriteInt(address, value);
        }
        #endregion
        #region GET, SEND, READ FUNCTIONS
        //========================================================================================

        public bool SendCommand(int command)
        {
            // Commands exist only on Tempco; for other types this returns false without sending.
            if (ControllerType != OvenControllerType.Tempco)
                return false;

            // Writes a single 16-bit register at COMMAND_REGISTER (0x48).
            return _Modbus.SendWriteRequest(TempcoConstants.COMMAND_REGISTER, 1, ModbusHelper.ConvertIntToByteArray(command));
        }

        public bool SendSetpoint()
        {
            switch (ControllerType)
            {
                case OvenControllerType.Watlow:
                    float watlowSetpoint = Convert.ToSingle(Setpoint);
                    // Watlow takes the setpoint as a float spanning two registers, so the double
                    // is first narrowed to float.
                    return _Modbus.SendWriteRequest(WatlowConstants.SETPOINT_TEMPERATURE_REGISTER, 2, ModbusHelper.ConvertFloatToByteArray(watlowSetpoint));
                case OvenControllerType.Tempco:
                    float temperature = Convert.ToSingle(Setpoint);
                    // Scaled against -19999..45536 with factor 10; the nullable result is cast to
                    // int, and that cast throws if the helper returned null.
                    uint? setpointUint = TempcoHelper.GenerateTempcoMessage(temperature, TempcoConstants.TEMP_SCALE_LOW, TempcoConstants.TEMP_SCALE_HIGH, 10);
                    return _Modbus.SendWriteRequest(TempcoConstants.SETPOINT_TEMPERATURE_REGISTER, 1, ModbusHelper.ConvertIntToByteArray((int)setpointUint));

            }

            // Reached only for a controller type that neither case covers.
            return false;
        }

        //========================================================================================

        public bool SendPID(double proportionalBand, double integralTime, double derivativeTime)
        {
            // The local PID properties are updated before the write, so they hold the new values
            // even if the write fails.
            ProportionalBand = proportionalBand;
            IntegralTime = integralTime;
            DerivativeTime = derivativeTime;

            // The order is fixed: proportional band, integral time and derivative time go to three
            // consecutive registers starting at PID_REGISTER (0xE); only the proportional band
            // uses factor 10.
            List<uint?> list = new List<uint?>
            {
                TempcoHelper.GenerateTempcoMessage(Convert.ToSingle(ProportionalBand), TempcoConstants.PROPORTIONAL_SCALE_LOW, TempcoConstants.PROPORTIONAL_SCALE_HIGH, 10),
                TempcoHelper.GenerateTempcoMessage(Convert.ToSingle(IntegralTime), TempcoConstants.INTEGRAL_SCALE_LOW, TempcoConstants.INTEGRAL_SCALE_HIGH, 0),
                TempcoHelper.GenerateTempcoMessage(Convert.ToSingle(DerivativeTime), TempcoConstants.DERIVITIVE_SCALE_LOW, TempcoConstants.DERIVITIVE_SCALE_HIGH, 0)
            };

            var array = TempcoHelper.ConvertListToByteArray(list);

            return _Modbus.SendWriteRequest(TempcoConstants.PID_REGISTER, 3, array);
        }

        //========================================================================================
        public void TurnOffHeater()
        {
            // Stores 0 through the setter so the change is raised, then writes it at once instead
            // of waiting for Communicate; the write result is discarded.
            Setpoint = ModbusConstants.OFF_SETPOINT;
            SendSetpoint();
        }

        public bool SendAutoCalibrateCommand()
        {
            // Routed through SendCommand, so this returns false on Watlow.
            return SendCommand(TempcoConstants.AUTOTUNING_COMMAND);
        }

        public bool SendTemperatureFormat(int temperatureFormatRegister, int temperatureFormat)
        {
            // Raw overload that writes the given value to any single register, with no
            // controller-type check.
            return _Modbus.SendWriteRequest(temperatureFormatRegister, 1, ModbusHelper.ConvertIntToByteArray(temperatureFormat));
        }

        public bool SendTemperatureFormat(bool celcius = true)
        {
            // The format codes differ per model: Watlow uses 15 and 30, Tempco uses 0 and 1.
            // Unknown types fall back to the Watlow codes.
            var format = ControllerType switch
            {
                OvenControllerType.Watlow => celcius ? WatlowConstants.CELSIUS_FORMAT : WatlowConstants.FAHRENHEIT_FORMAT,
                OvenControllerType.Tempco => celcius ? TempcoConstants.CELSIUS_FORMAT : TempcoConstants.FAHRENHEIT_FORMAT,
                _ => celcius ? WatlowConstants.CELSIUS_FORMAT : WatlowConstants.FAHRENHEIT_FORMAT,
            };

            // Only Watlow has a separate setpoint-format register; Tempco's two formats share
            // register 5, so one write covers both and this part counts as success.
            bool setpointTempFormat = (ControllerType == OvenControllerType.Watlow) ? _Modbus.SendWriteRequest(Registers.SetpointTemperatureFormat, 1, ModbusHelper.ConvertIntToByteArray(format)) : true;

            // The actual-format write runs even if the Watlow setpoint-format write failed; the
            // result is true only when both writes succeeded.
            return _Modbus.SendWriteRequest(Registers.ActualTemperatureFormat, 1, ModbusHelper.ConvertIntToByteArray(format)) &&
                setpointTempFormat;
        }

        public int ReadIntDebug(int address)
        {
            // A failed read yields null, which is returned as -1.
            uint? num = ReadInt(address);
            if (num != null)
            {
                return (int)num;
            }
            return -1;
        }

        //========================================================================================

        public bool ReadTemperature()
        {
            float? temperature;

            // Watlow reads a float from register 360; Tempco reads one word at 0x40 and converts
            // it with the same scale and factor used when sending setpoints.
            if (ControllerType == OvenControllerType.Watlow)
                temperature = ReadFloat(WatlowConstants.CURRENT_TEMPERATURE_REGISTER);
            else if (ControllerType == OvenControllerType.Tempco)
                temperature = TempcoHelper.ConvertTempcoResponse(ReadInt(TempcoConstants.CURRENT_TEMPERATURE_REGISTER), TempcoConstants.TEMP_SCALE_LOW, TempcoConstants.TEMP_SCALE_HIGH, 10);
            else
                return false;

            if (temperature == null)
                return false;

            // Assigning Value also recomputes ErrorValue.
            Value = (double)temperature;
            return true;
        }

        public bool ReadTempAndPower()
        {
            float? temperature = null;

            // Watlow needs two separate reads; a failed power read leaves HeaterPower unchanged
            // and does not affect the return value.
            if (ControllerType == OvenControllerType.Watlow)
            {
                temperature = ReadFloat(WatlowConstants.CURRENT_TEMPERATURE_REGISTER);
                var power = ReadFloat(WatlowConstants.HEAT_POWER_REGISTER);
                if (power != null)
                    HeaterPower = (double)power;
            }
            else if (ControllerType == OvenControllerType.Tempco)
            {
                // A single request returns three consecutive words from 0x40: temperature,
                // setpoint and heater power.
                var list = ReadInt(TempcoConstants.CURRENT_TEMPERATURE_REGISTER, 3);
                if(list != null)
                {

                    temperature = TempcoHelper.ConvertTempcoResponse(list[0], TempcoConstants.TEMP_SCALE_LOW, TempcoConstants.TEMP_SCALE_HIGH, 10);
                    // The device setpoint replaces the local one through the clamping setter;
                    // these casts throw if a conversion yields null.
                    Setpoint = (double)TempcoHelper.ConvertTempcoResponse(list[1], TempcoConstants.TEMP_SCALE_LOW, TempcoConstants.TEMP_SCALE_HIGH, 10);
                    // Power is scaled over 0..0xFFFF with factor 100.
                    HeaterPower = (double)TempcoHelper.ConvertTempcoResponse(list[2], TempcoConstants.SCALE_LOW, TempcoConstants.SCALE_HIGH, 100);
                            
                }
                
            }

            // For Tempco, a null list leaves temperature null, so the method reports failure.
            if (temperature == null)
                return false;

            Value = (double)temperature;
            return true;
        }

        //========================================================================================

        public bool ReadSetpoint()
        {
            float? setpoint;
            if (ControllerType == OvenControllerType.Watlow)
                setpoint = ReadFloat(WatlowConstants.SETPOINT_TEMPERATURE_REGISTER);
            else if (ControllerType == OvenControllerType.Tempco)
                setpoint = TempcoHelper.ConvertTempcoResponse(ReadInt(TempcoConstants.SETPOINT_TEMPERATURE_REGISTER), TempcoConstants.TEMP_SCALE_LOW, TempcoConstants.TEMP_SCALE_HIGH, 10);
            else
                return false;

            if (setpoint == null)
                return false;
            
            // Replaces the local setpoint, which the next Communicate writes back to the device.
            Setpoint = (double)setpoint;
            return true;
        }
        
        //========================================================================================

        public bool ReadJobStatus()
        {
            uint? num;
            // Watlow has no status register here, so it always returns false.
            if (ControllerType == OvenControllerType.Watlow)
                return false;
            else if (ControllerType == OvenControllerType.Tempco)
                num = ReadInt(TempcoConstants.MODE_REGISTER);
            else
                return false;

            if (num == null)
                return false;

            // The assignment also refreshes AlarmStatus and JobStatusString.
            JobStatus = (uint)num;
            return true;
        }
        
        //========================================================================================

        public bool ReadPID()
        {

            switch (ControllerType)
            {
                case OvenControllerType.Watlow:
                    return false;
                case OvenControllerType.Tempco:
                    // Reads the three PID words in the same order SendPID writes them.
                    List<uint?> list = ReadInt(TempcoConstants.PID_REGISTER, 3);

                    if (list == null)
                        return false;

                    // A single null entry aborts before any property is touched, so a partial read
                    // never leaves a mix of old and new values.
                    foreach (var item in list)
                    {
                        if (item == null)
                            return false;

                    }

                    ProportionalBand = (double)TempcoHelper.ConvertTempcoResponse(list[0], TempcoConstants.PROPORTIONAL_SCALE_LOW, TempcoConstants.PROPORTIONAL_SCALE_HIGH, 10);
                    IntegralTime = (double)TempcoHelper.ConvertTempcoResponse(list[1], TempcoConstants.INTEGRAL_SCALE_LOW, TempcoConstants.INTEGRAL_SCALE_HIGH, 0);
                    DerivativeTime = (double)TempcoHelper.ConvertTempcoResponse(list[2], TempcoConstants.DERIVITIVE_SCALE_LOW, TempcoConstants.DERIVITIVE_SCALE_HIGH, 0);

                    // Raised once after all three properties are set, not once per property.
                    RaisePIDChanged();
                    return true;
            }

            // Reached for any controller type other than the two named cases.
            return false;

        }

        #endregion


    }
}
