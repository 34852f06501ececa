/*
 * Checks the SLX event argument types by publishing them through a Prism EventAggregator and
 * inspecting what a subscriber receives, and builds a few arguments directly. PublishAndReceive
 * subscribes, publishes and returns the captured args in one call. This works because Prism's
 * default subscription runs the handler on the publishing thread before Publish returns.
 */
using Belrador.SLX.Events;
using Prism.Events;
using System.Collections.Generic;
using Xunit;

namespace Belrador.Tests
{
    public class SlxEventTests
    {
        private readonly EventAggregator _EventAggregator = new EventAggregator();

        /// <summary>
        /// TEvent must be the PubSubEvent for TArgs and have a parameterless constructor so
        /// GetEvent can create it. If nothing is delivered, the result stays default(TArgs).
        /// </summary>
        private TArgs PublishAndReceive<TEvent, TArgs>(TArgs args) where TEvent : PubSubEvent<TArgs>, new()
        {
            TArgs received = default;
            _EventAggregator.GetEvent<TEvent>().Subscribe(a => received = a);
            _EventAggregator.GetEvent<TEvent>().Publish(args);
            return received;
        }

        [Fact]
        public void ComponentEvent_CarriesValueBoardNumberPropertyNameAndSender()
        {
            var received = PublishAndReceive<HeaterEvent, HeaterEventArgs>(new HeaterEventArgs(150.5, 2, "Setpoint", this));

            Assert.Equal(150.5, received.Value);
            Assert.Equal(2, received.BoardNumber);
            Assert.Equal("Setpoint", received.PropertyName);
            Assert.Same(this, received.Sender);
        }

        [Fact]
        public void ComponentEventArgs_NameTheCallingMember_AndKeepTheSender()
        {
            // Without a name argument, PropertyName falls back to the calling member's name, here
            // this test method's.
            Assert.Equal(nameof(ComponentEventArgs_NameTheCallingMember_AndKeepTheSender), new RawValueEventArgs(1.0, 1).PropertyName);
            Assert.Same(this, PublishAndReceive<GainSetpointChangedEvent, GainSetpointChangedEventArgs>(new GainSetpointChangedEventArgs(7, 1, "Gain", this)).Sender);
        }

        [Fact]
        public void SafetyEvent_DescribesTheTrip()
        {
            var received = PublishAndReceive<SafetyEvent, SafetyEventArgs>(new SafetyEventArgs(true, "Over temperature", 2, "Heater1"));

            Assert.Equal("Over temperature", received.Message);
            // ToString puts the source name in brackets, then the board number, then the message.
            Assert.Equal("Heater Safety Tripped [Heater1] Board 2: Over temperature", received.ToString());
        }

        [Fact]
        public void MultiUnicardEvents_CarryEveryBoard()
        {
            var boards = new List<UnicardCommunicationEventArgs> { new UnicardCommunicationEventArgs(true, 1), new UnicardCommunicationEventArgs(false, 2) };
            var communication = PublishAndReceive<MultiUnicardCommunicationEvent, MultiUnicardCommunicationEventArgs>(new MultiUnicardCommunicationEventArgs(false, boards));
            // Clearing the caller's list after publishing checks that the received args still
            // report both boards.
            boards.Clear();

            Assert.False(communication.Value);
            // The multi-board args set their own PropertyName: IsCommunicating, DataReceived or
            // DataProcessed.
            Assert.Equal("IsCommunicating", communication.PropertyName);
            Assert.Equal(new byte[] { 1, 2 }, new List<UnicardCommunicationEventArgs>(communication.Unicards).ConvertAll(u => u.BoardNumber));

            var received = new MultiUnicardDataReceivedEventArgs(true, new List<DataReceivedEventArgs> { new DataReceivedEventArgs(true, 1) });
            var processed = new MultiUnicardDataProcessedEventArgs(true, new List<DataProcessedEventArgs> { new DataProcessedEventArgs(true, 1) });
            Assert.Equal("DataReceived", received.PropertyName);
            Assert.Single(received.Unicards);
            Assert.Equal("DataProcessed", processed.PropertyName);
            Assert.Single(processed.Unicards);
        }
    }
}
