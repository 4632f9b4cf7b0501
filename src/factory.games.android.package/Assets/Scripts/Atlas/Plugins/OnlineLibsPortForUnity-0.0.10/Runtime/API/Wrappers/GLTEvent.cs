/*
 * Adapts the shared TrackingEvent interface to the Glot tracking library. Each AddParameter
 * overload wraps the value in an EventValue and adds it to the wrapped atlas.Glot.Event, and Send
 * hands that event to GlotManager. The trackingEvent field is not assigned in this class, so
 * whoever creates the object must set it before adding any parameter.
 */
using static GartaNix.LoopWrapper;
using atlas.Glot;

namespace GartaNix
{
    internal class GLTrackingEvent : TrackingEvent
    {
        internal atlas.Glot.Event trackingEvent;

        /// <summary>
        /// The C# compiler picks the overload from the argument's type: AddParameter("level", 5)
        /// lands here, while 5u goes to the uint overload and 5L to the long one.
        /// </summary>
        internal override void AddParameter(string parameterName, int value)
        {
            trackingEvent.AddParameter(parameterName, new EventValue(value));
        }

        internal override void AddParameter(string parameterName, uint value)
        {
            trackingEvent.AddParameter(parameterName, new EventValue(value));
        }

        internal override void AddParameter(string parameterName, string value)
        {
            trackingEvent.AddParameter(parameterName, new EventValue(value));
        }

        internal override void AddParameter(string parameterName, long value)
        {
            trackingEvent.AddParameter(parameterName, new EventValue(value));
        }

        internal override void AddParameter(string parameterName, ulong value)
        {
            trackingEvent.AddParameter(parameterName, new EventValue(value));
        }

        internal override void AddParameter(string parameterName, float value)
        {
            trackingEvent.AddParameter(parameterName, new EventValue(value));
        }

        internal override void AddParameter(string parameterName, double value)
        {
            trackingEvent.AddParameter(parameterName, new EventValue(value));
        }

        internal override void AddParameter(string parameterName, bool value)
        {
            trackingEvent.AddParameter(parameterName, new EventValue(value));
        }

        internal override void Send()
        {
            GlotManager.AddTrackingEvent(trackingEvent);
        }
    }
}
