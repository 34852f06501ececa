/*
 * Defines Prism pub-sub events for oven updates. OvenChangedEvent carries a double and
 * OvenCommunicationEvent carries a bool. Both argument types add the Id of the oven the value
 * belongs to, on top of the value, property name and sender kept by the base arguments. The
 * parameterless constructors leave Id at 0.
 */
using Belrador.MVVM.Events;
using Prism.Events;
using System.Runtime.CompilerServices;

namespace Belrador.Modbus.Events
{
    public class OvenChangedEvent : PubSubEvent<OvenChangedEventArgs> { }

    public class OvenChangedEventArgs : OvenEventArgsBase<double>
    {
        #region Public Constructors
        public OvenChangedEventArgs() { }

        public OvenChangedEventArgs(int id, double value, string propertyName = null, object sender = null)
            :base(id, value, propertyName, sender) { }
        #endregion Public Constructors
    }

    public class OvenCommunicationEvent : PubSubEvent<OvenCommunicationEventArgs> { }

    public class OvenCommunicationEventArgs : OvenEventArgsBase<bool>
    {
        #region Public Constructors
        public OvenCommunicationEventArgs() { }

        public OvenCommunicationEventArgs(int id, bool value, string propertyName = null, object sender = null)
            :base(id, value, propertyName, sender) { }
        #endregion Public Constructors
    }

    public class OvenEventArgsBase<TValue> : GenericChangedEventArgs<TValue>
    {
        public int Id { get; }

        #region Public Constructors

        public OvenEventArgsBase() { }

        /// <summary>
        /// The derived constructors pass propertyName explicitly, so the caller member name is
        /// filled in here only when this constructor is called directly with that argument left
        /// out.
        /// </summary>
        public OvenEventArgsBase(int id, TValue value, [CallerMemberName] string propertyName = null, object sender = null)
            :base(value, propertyName, sender)
        {
            Id = id;
        }

        #endregion Public Constructors
    }
}
