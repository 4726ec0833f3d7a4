/*
 * Checks the CSV parser on its own and against the exporter: quoted fields that hold the
 * separator, doubled quotes and line breaks, text read with no header row, and a row written by
 * the export service and parsed back. Each test sets the parser's options and raw text, awaits
 * Parse and reads rows by column name or by position.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Obleza.Helpers;
using Obleza.Helpers.CSV;
using Xunit;

namespace Obleza.Tests
{
    public class CsvTests
    {
        [Fact]
        public async Task ParserReadsQuotedFieldsWithSeparatorsQuotesAndLineBreaks()
        {
            var parser = new CSVParser
            {
                HasHeaderRow = true,
                Delimiter = ';',
                Quote = '\'',
                RawText = "Date;Amount;Remarks\r\n01/02/2026;12,5;'Rent; flat ''A'''\n02/02/2026;-3;'two\nlines'\n"
            };

            // The text has a CRLF after the header and bare LFs after that, and the second
            // record's quoted remark spans a line break, so three physical data lines make two
            // rows.
            var rows = (await parser.Parse()).ToList();

            Assert.Equal(2, rows.Count);
            Assert.Equal("12,5", rows[0]["Amount"]);
            // Inside quotes the semicolon stays text and each doubled quote reads back as one, so
            // 'Rent; flat ''A''' becomes Rent; flat 'A'.
            Assert.Equal("Rent; flat 'A'", rows[0]["Remarks"]);
            Assert.Equal("two\nlines", rows[1]["Remarks"]);
        }

        [Fact]
        public async Task ParserWithoutHeaderRowKeepsTheFirstLineAsData()
        {
            var parser = new CSVParser { HasHeaderRow = false, Delimiter = ',', Quote = '"', RawText = "a,b\nc,d" };

            var rows = (await parser.Parse()).ToList();

            Assert.Equal(2, rows.Count);
            // With no header row the first line is a record, and its values come back in column
            // order.
            Assert.Equal(new[] { "a", "b" }, rows[0].Values);
        }

        [Fact]
        public async Task ExportedCsvReadsBackThroughTheParser()
        {
            var items = new[]
            {
                new ExportTransaction { Date = new DateTime(2026, 3, 4), AccountName = "Main", TransactionType = "Expense", CategoryName = "Food", Amount = 10, Remarks = "say \"hi\", twice" }
            };

            var csv = new CsvExportService<ExportTransaction>(items, ",", "\"").Export(true);
            var rows = (await new CSVParser { HasHeaderRow = true, Delimiter = ',', Quote = '"', RawText = csv }.Parse()).ToList();

            // Export(true) writes a header row and wraps every field, names included, in the given
            // quote.
            Assert.StartsWith("\"Date\",\"AccountName\"", csv);
            Assert.Single(rows);
            // The remark holds both the quote and the separator, so reading it back unchanged
            // shows that the exporter's escaping matches the parser's.
            Assert.Equal("say \"hi\", twice", rows[0]["Remarks"]);
            Assert.Equal("Food", rows[0]["CategoryName"]);
        }
    }
}
