using System;
using System.Collections.Generic;

namespace atlas.Glot
{
    public class Event
    {
        #region member variables
        int type;
        Dictionary<string, EventValue> eventParams;

        #endregion

        #region constructors
        public Event()
        {
            this.type = 0;
            this.eventParams = new Dictionary<string, EventValue>();
        }

        /// <summary>
        /// Constructor, recieves predefined event's type
        /// </summary>
        /// <param name="newType"> one of types in class EventType </param>
        public Event(int newType)
        {
            this.type = newType;
            this.eventParams = new Dictionary<string, EventValue>();
        }
        #endregion

        #region member methods
        /// <summary>
        /// Set event's type
        /// </summary>
        /// <param name="newType"> one of the types in class EventType </param>
        public void SetType(int newType)
        {
            this.type = newType;
        }

        /// <summary>
        /// Add parameter to event's parameters list
        /// </summary>
        /// <param name="paramKey"> string with param key </param>
        /// <param name="paramValue"> EventValue that will be param's value </param>
        public void AddParameter(string paramKey, EventValue paramValue)
        {
            eventParams.Add(paramKey, paramValue);
        }

        /// <summary>
        /// This method formats event to a string in json style
        /// </summary>
        /// <returns> string with jsoned event </returns>
        public string ToJsonString()
        {

            string jsonedEvent = "{\"type\":" + this.type.ToString()+ ",";
            jsonedEvent+= "\"data\":{";

            foreach (KeyValuePair<string, EventValue> entry in this.eventParams)
            {
                jsonedEvent = jsonedEvent + "\"" + Escape(entry.Key) + "\":" ;
                if (entry.Value.GetValueType() == EventValue.ValueType.V_STR)
                {
                   jsonedEvent = jsonedEvent + "\"" + Escape(entry.Value.toString()) + "\",";
                }
                else
                {
                    jsonedEvent = jsonedEvent + entry.Value.toString() + ",";
                }
           }
           if (this.eventParams.Count > 0)
               jsonedEvent = jsonedEvent.Remove(jsonedEvent.Length - 1,1);
           jsonedEvent = jsonedEvent+ "}}";
           return (jsonedEvent) ;
        }

        /// <summary>
        /// Escapes a text for a json string: quote, backslash and control characters
        /// </summary>
        static string Escape(string text)
        {
            System.Text.StringBuilder escaped = new System.Text.StringBuilder();
            foreach (char c in text)
            {
                if (c == '"' || c == '\\')
                    escaped.Append('\\').Append(c);
                else if (c < ' ')
                    escaped.Append("\\u").Append(((int)c).ToString("x4"));
                else
                    escaped.Append(c);
            }
            return escaped.ToString();
        }
        #endregion
    }
}
