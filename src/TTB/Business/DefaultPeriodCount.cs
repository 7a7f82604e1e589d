/*
 * Holds one row that pairs a total payment count and a payment count with a chance; the class
 * stores data only.
 */
using UnityEngine;

namespace TTB.Business
{
    public class DefaultPeriodCount
    {
        public DefaultPeriodCount()
        {
        }

        public int DefaultPeriodCountId { get; set; }
        public int TotalPaymentCount { get; set; }
        public int PaymentCount { get; set; }
        public float Chance { get; set; }
    }
}
