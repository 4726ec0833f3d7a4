/*
 * Flat row of exported transaction fields: date, account, type text, category, amount and remarks.
 */
using System;

namespace Obleza.Helpers
{
    public class ExportTransaction
    {
        public DateTime Date { get; set; }
        public string AccountName { get; set; }
        public string TransactionType { get; set; }
        public string CategoryName { get; set; }
        public double Amount { get; set; }
        public string Remarks { get; set; }
    }
}
