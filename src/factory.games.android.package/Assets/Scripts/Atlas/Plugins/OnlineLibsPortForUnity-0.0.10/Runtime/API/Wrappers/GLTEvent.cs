using static GartaNix.LoopWrapper;
using atlas.Glot;

namespace GartaNix
{
    internal class GLTrackingEvent : TrackingEvent
    {
        internal atlas.Glot.Event trackingEvent;

        internal override void AddParameter(string parameterName, int value)
        {
            EventValue eventValue = new EventValue(value);
            trackingEvent.AddParameter(parameterName, eventValue);
        }

        internal override void AddParameter(string parameterName, uint value)
        {
            EventValue eventValue = new EventValue(value);
            trackingEvent.AddParameter(parameterName, eventValue);
        }

        internal override void AddParameter(string parameterName, string value)
        {
            EventValue eventValue = new EventValue(value);
            trackingEvent.AddParameter(parameterName, eventValue);
        }

        internal override void AddParameter(string parameterName, long value)
        {
            EventValue eventValue = new EventValue(value);
            trackingEvent.AddParameter(parameterName, eventValue);
        }

        internal override void AddParameter(string parameterName, ulong value)
        {
            EventValue eventValue = new EventValue(value);
            trackingEvent.AddParameter(parameterName, eventValue);
        }

        internal override void AddParameter(string parameterName, float value)
        {
            EventValue eventValue = new EventValue(value);
            trackingEvent.AddParameter(parameterName, eventValue);
        }

        internal override void AddParameter(string parameterName, double value)
        {
            EventValue eventValue = new EventValue(value);
            trackingEvent.AddParameter(parameterName, eventValue);
        }

        internal override void AddParameter(string parameterName, bool value)
        {
            EventValue eventValue = new EventValue(value);
            trackingEvent.AddParameter(parameterName, eventValue);
        }

        internal override void Send()
        {
            GlotManager.AddTrackingEvent(trackingEvent);
        }
    }
}
