/*
 * Pairs a DateTime with a Miti string; nothing here converts between the two.
 */
using System;

namespace BelneRa.Models
{
    public class DateMiti
    {
        public DateTime AdDate { get; set; }
        public string Miti { get; set; }
    }
}
