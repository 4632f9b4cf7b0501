/*
 * Holds one billing method's price data as public serializable fields, so Unity's serializer can
 * fill it from JSON whose keys match the field names.
 */
using System;
using UnityEngine;

namespace atlas.IAP
{
    [Serializable]
    public class BillingMethod
    {
        public string content_id;
        public string currency;
        public string currency_symbol;
        public string display_price;
        public string replaced_display_price;
        public string name;
        public double price;
        public double replaced_price;
        public string type;
    }
}
