/*
 * Runs the oven controllers against two live bench ovens: a Tempco on port 9 with id 1 and a
 * Watlow on port 10 with id 2. The factory builds each controller fresh. Every controller
 * publishes through one shared EventAggregator, and the constructor collects its change and
 * communication events into lists for the asserts. Several tests write raw registers and then put
 * the earlier values back. Later tests read the same device registers and expect 25.0 °C, zero
 * heater power and a status of 0.
 */
using Belrador.Modbus.Constants;
using Belrador.Modbus.Controllers.OvenController;
using Belrador.Modbus.DropDownOptions.OvenControllerType;
using Belrador.Modbus.Enums;
using Belrador.Modbus.Events;
using Prism.Events;
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace Belrador.Tests
{
    // One class: the bench's two ovens keep their registers for the whole test run, so these run one at a time.
    public class OvenTests
    {
        private const byte TEMPCO_PORT = 9;
        private const byte WATLOW_PORT = 10;

        /// <summary>
        /// xUnit builds a new OvenTests instance for each test, so the aggregator and both lists
        /// start empty and hold only what that test's controllers publish.
        /// </summary>
        private readonly EventAggregator _EventAggregator = new EventAggregator();
        private readonly List<OvenChangedEventArgs> _Changes = new List<OvenChangedEventArgs>();
        private readonly List<OvenCommunicationEventArgs> _Communication = new List<OvenCommunicationEventArgs>();

        public OvenTests()
        {
            // Subscribing Add directly records every published args object in order. Prism
            // delivers on the publishing thread by default, so the lists are filled by the time
            // the controller call returns.
            _EventAggregator.GetEvent<OvenChangedEvent>().Subscribe(_Changes.Add);
            _EventAggregator.GetEvent<OvenCommunicationEvent>().Subscribe(_Communication.Add);
        }

        /// <summary>
        /// The factory takes the aggregator, the controller type, the comport and the id that comes
        /// back in each event's Id. The optional comport lets the no-oven theory point a Tempco at
        /// port 0 or at an empty port.
        /// </summary>
        private OvenController Tempco(byte comport = TEMPCO_PORT) => OvenControllerFactory.GenerateOvenController(_EventAggregator, OvenControllerType.Tempco, comport, 1);

        private OvenController Watlow() => OvenControllerFactory.GenerateOvenController(_EventAggregator, OvenControllerType.Watlow, WATLOW_PORT, 2);

        [Fact]
        public void Factory_MakesEachControllerType_AndTheDropDownOffersBoth()
        {
            Assert.Equal(OvenControllerType.Tempco, Tempco().ControllerType);
            Assert.Equal(OvenControllerType.Watlow, Watlow().ControllerType);

            var options = OvenControllerTypeOptionCollection.OvenControllerTypeOptions;
            // The drop-down lists Watlow before Tempco, and display names and values stay in
            // matching order.
            Assert.Equal(new[] { "Watlow", "Tempco" }, options.Select(o => o.DisplayName));
            Assert.Equal(new[] { OvenControllerType.Watlow, OvenControllerType.Tempco }, options.Select(o => o.Value));
        }

        [Fact]
        public void Communicate_Tempco_SendsSetpointAndReadsTemperaturePowerAndStatus()
        {
            var oven = Tempco();
            // Communicate is expected to send this setpoint and to read the bench's 25.0 °C, so
            // the change list gets both a Setpoint 60 entry and a Value 25 entry.
            oven.SetSetpoint(60);

            oven.Communicate();

            Assert.True(oven.IsCommunicating);
            Assert.Equal(25.0, oven.Value, 3);
            Assert.Equal(60.0, oven.Setpoint, 3);
            // ErrorValue is setpoint minus temperature: 60 − 25 = 35.
            Assert.Equal(35.0, oven.ErrorValue, 3);
            Assert.Equal(0, oven.HeaterPower);
            Assert.Equal("Normal", oven.JobStatusString);
            // The first successful poll publishes exactly one communication event, with Value true
            // and Id 1.
            var communication = Assert.Single(_Communication);
            Assert.True(communication.Value);
            Assert.Equal(1, communication.Id);
            Assert.Contains(_Changes, c => c.Id == 1 && c.PropertyName == "Setpoint" && c.Value == 60);
            Assert.Contains(_Changes, c => c.Id == 1 && c.PropertyName == "Value" && c.Value == 25);
        }

        [Fact]
        public void Communicate_Watlow_StaysCommunicatingAcrossPolls()
        {
            var oven = Watlow();
            oven.SetSetpoint(45.5);

            oven.Communicate();
            // There are two polls, yet _Communication holds just one true: the communication event
            // is expected only when the communicating state changes, not on every poll.
            oven.Communicate();

            Assert.True(oven.IsCommunicating);
            Assert.Equal(25.0, oven.Value);
            Assert.Equal(new[] { true }, _Communication.Select(c => c.Value));
        }

        [Fact]
        public void Setpoint_IsWrittenScaled_ReadBack_AndTurnedOff()
        {
            var tempco = Tempco();
            tempco.SetSetpoint(80);
            Assert.True(tempco.SendSetpoint());
            // Tempco setpoint register 0 holds 19999 plus ten times the temperature, so 80 gives
            // 19999 + 800 = 20799, and 0 (heater off) gives 19999.
            Assert.Equal(20799, tempco.ReadIntDebug(0));

            // A second controller with no setpoint of its own reads 80 from the device, which
            // shows the value lives in the oven rather than in the first controller object.
            var readBack = Tempco();
            Assert.True(readBack.ReadSetpoint());
            Assert.Equal(80.0, readBack.Setpoint, 3);

            tempco.TurnOffHeater();
            Assert.Equal(0, tempco.Setpoint);
            // TurnOffHeater drops the setpoint to 0 both on the controller and in the device
            // register.
            Assert.Equal(19999, tempco.ReadIntDebug(0));

            var watlow = Watlow();
            watlow.SetSetpoint(60);
            Assert.True(watlow.SendSetpoint());
            Assert.Equal(0x0000, watlow.ReadIntDebug(2160));   // 60.0f = 0x42700000, low word first
            Assert.Equal(0x4270, watlow.ReadIntDebug(2161));
            // A fresh controller again rebuilds the float from the two words, which shows the
            // value is held in the oven.
            var watlowReadBack = Watlow();
            Assert.True(watlowReadBack.ReadSetpoint());
            Assert.Equal(60.0, watlowReadBack.Setpoint);
        }

        [Fact]
        public void TemperatureAndHeaterPower_AreReadBack()
        {
            var oven = Tempco();
            // Register 64 uses the same offset-and-tenths coding as the setpoint, so 20499 = 19999
            // + 500 gives 50.0. Register 66 holds hundredths, so 5000 gives 50.0.
            Assert.True(oven.WriteIntDebug(64, 20499));
            Assert.True(oven.WriteIntDebug(66, 5000));

            Assert.True(oven.ReadTempAndPower());

            Assert.Equal(50.0, oven.Value, 3);
            Assert.Equal(50.0, oven.HeaterPower, 3);
            // Writes back 20249 (25.0) and zero power, the readings the Communicate tests assert.
            Assert.True(oven.WriteIntDebug(64, 20249));
            Assert.True(oven.WriteIntDebug(66, 0));

            var watlow = Watlow();
            Assert.True(watlow.WriteIntDebug(1905, 0x4216)); // 37.5f, low word 1904 stays 0

            Assert.True(watlow.ReadTempAndPower());

            // Only the power word was changed, so the Watlow temperature still reads the bench's
            // 25.0.
            Assert.Equal(25.0, watlow.Value);
            Assert.Equal(37.5, watlow.HeaterPower);
            Assert.True(watlow.WriteIntDebug(1905, 0));
        }

        [Theory]
        [InlineData(0x0201, "Auto-Calibration", true)]
        [InlineData(0x0500, "Unknown (1280)", false)]
        public void Tempco_JobStatus_GivesTextAndAlarmBit(int status, string text, bool alarm)
        {
            var oven = Tempco();
            // Register 70 is the status word. An unknown code is shown as its decimal value
            // (0x0500 = 1280) with no alarm, while 0x0201 maps to Auto-Calibration with the alarm
            // set.
            Assert.True(oven.WriteIntDebug(70, status));

            Assert.True(oven.ReadJobStatus());

            Assert.Equal(text, oven.JobStatusString);
            Assert.Equal(alarm, oven.AlarmStatus);
            // Restores status 0, which the Communicate test reads as Normal.
            Assert.True(oven.WriteIntDebug(70, 0));
        }

        [Fact]
        public void PID_IsSentReadBackAndAnnounced()
        {
            // One controller writes the PID values and a separate one reads them, so the read-back
            // comes from the device.
            Assert.True(Tempco().SendPID(5.5, 120, 30.5));

            var oven = Tempco();
            var announced = 0;
            oven.IsPIDChanged += (sender, e) => announced++;
            Assert.True(oven.ReadPID());

            Assert.Equal(5.5, oven.ProportionalBand, 3);
            Assert.Equal(120, oven.IntegralTime, 3);
            Assert.Equal(30.5, oven.DerivativeTime, 3);
            // One ReadPID that changes all three terms raises IsPIDChanged exactly once.
            Assert.Equal(1, announced);
        }

        [Fact]
        public void Commands_GoToTheTempcoCommandRegister()
        {
            var oven = Tempco();

            Assert.True(oven.SendAutoCalibrateCommand());
            // Register 72 is the Tempco command register; writing command 0 afterwards leaves it
            // cleared for later runs.
            Assert.Equal(TempcoConstants.AUTOTUNING_COMMAND, oven.ReadIntDebug(72));
            Assert.True(oven.SendCommand(0));
            Assert.Equal(0, oven.ReadIntDebug(72));
        }

        [Fact]
        public void Watlow_RefusesTheTempcoOnlyCommands()
        {
            var oven = Watlow();

            // Commands, PID and job status exist only for the Tempco; the Watlow answers false
            // instead of throwing.
            Assert.False(oven.SendCommand(1));
            Assert.False(oven.SendAutoCalibrateCommand());
            Assert.False(oven.ReadPID());
            Assert.False(oven.ReadJobStatus());
        }

        [Fact]
        public void TemperatureFormat_IsWrittenInEachControllersCode()
        {
            var tempco = Tempco();
            // Passing false writes a different code for each controller: 1 in Tempco register 5,
            // and 30 in both Watlow registers 1838 and 2510.
            Assert.True(tempco.SendTemperatureFormat(false));
            Assert.Equal(1, tempco.ReadIntDebug(5));

            var watlow = Watlow();
            Assert.True(watlow.SendTemperatureFormat(false));
            Assert.Equal(30, watlow.ReadIntDebug(1838));
            Assert.Equal(30, watlow.ReadIntDebug(2510));
        }

        [Fact]
        public void DeviceDefaults_AreCelsiusAndForTheTempcoAJTypeThermocouple()
        {
            var tempco = Tempco();
            Assert.True(tempco.SendTemperatureFormat(false));
            // The format is first set away from the default so the defaults write shows as a
            // change: Tempco register 5 goes back to 0 and register 4 is set to 1, and both Watlow
            // registers go back to 15.
            Assert.True(tempco.SendDeviceDefaults());
            Assert.Equal(0, tempco.ReadIntDebug(5));
            Assert.Equal(1, tempco.ReadIntDebug(4));

            var watlow = Watlow();
            Assert.True(watlow.SendTemperatureFormat(false));
            Assert.True(watlow.SendDeviceDefaults());
            Assert.Equal(15, watlow.ReadIntDebug(1838));
            Assert.Equal(15, watlow.ReadIntDebug(2510));
        }

        [Fact]
        public void DebugRegisterAccess_WritesAndReadsAnyRegister()
        {
            var oven = Tempco();

            // Register 100 is not one the other hardware tests read, so this scratch write leaves
            // their expectations alone.
            Assert.True(oven.WriteIntDebug(100, 1234));
            Assert.Equal(1234, oven.ReadIntDebug(100));
        }

        [Theory]
        [InlineData(0)]   // disabled
        [InlineData(5)]   // nothing attached
        public void Controller_WithoutAnOven_AnswersFalseWithoutThrowing(byte comport)
        {
            // Port 0 marks the controller disabled and port 5 has no oven. Either way Communicate
            // publishes nothing and the controller stays not communicating.
            var oven = Tempco(comport);

            oven.Communicate();

            Assert.Equal(comport == 0, oven.IsDisabled);
            Assert.False(oven.IsCommunicating);
            Assert.Empty(_Communication);
            Assert.False(oven.SendSetpoint());
            Assert.False(oven.ReadPID());
            Assert.False(oven.SendDeviceDefaults());
            Assert.False(oven.WriteIntDebug(100, 1));
            // A failed raw read gives -1 rather than an exception, and every write and send gives
            // false.
            Assert.Equal(-1, oven.ReadIntDebug(100));
        }
    }
}
