/*
 * Checks the receipt text builder, the two id-based equality comparers, recursive tree flattening
 * and the error-log writer against fixed expected results. Each receipt test fills a
 * TextPrinting's header, table and footer, calls generatePrintText and compares the output line by
 * line, so the expected arrays encode the exact column arithmetic. The log test works in a
 * throwaway folder of its own and removes it afterwards.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BelneRa.Helper;
using BelneRa.Models;
using Newtonsoft.Json.Linq;
using Xunit;

namespace BelneRa.Tests
{
    public class HelperTests
    {
        /// <summary>
        /// Splits on Environment.NewLine and drops the final piece, the text after the last line
        /// break, so expected arrays list only printed lines; a null result fails here before the
        /// split.
        /// </summary>
        private static string[] Lines(string text)
        {
            Assert.NotNull(text);
            return text.Split(Environment.NewLine).SkipLast(1).ToArray();
        }

        [Fact]
        public void Receipt_lays_out_header_table_and_footer()
        {
            // At width 32 the centred title gets (32 - 4) / 2 = 14 leading spaces, the right text
            // "Date: 01/01" gets 32 - 11 = 21, and "Counter 1" gets 11 from 11.5 rounded down.
            var receipt = new TextPrinting { paperwidth = 32 };
            receipt.header.titles.Add(new SingleText("SHOP", 0, 1));
            receipt.header.multiTextLines.Add(new MultiText { leftText = "Bill: 12" });
            receipt.header.multiTextLines.Add(new MultiText { rightText = "Date: 01/01" });
            receipt.header.multiTextLines.Add(new MultiText { centerText = "Counter 1" });
            receipt.header.multiTextLines.Add(new MultiText { leftText = "L1", centerText = "MID", rightText = "R1" });
            // Header cells are centred in their width minus one and closed with "|": for width 20,
            // "Item" has 8 spaces before and 7 after, then the bar. The last argument names the
            // grid-row property read for the column.
            receipt.table.headercolumns.Add(new SingleText("Item", 20, 0, false, "item"));
            receipt.table.headercolumns.Add(new SingleText("Amt", 12, 2, false, "amt"));
            receipt.table.gridData = new List<object>
            {
                JObject.Parse("{ item: 'Tea', amt: '10.00' }"),
                JObject.Parse("{ item: 'Coffee', amt: '12.50' }")
            };
            // underLine = 1 makes a full-width dashed line follow the total row in the expected
            // output.
            var total = new TextRow { underLine = 1 };
            total.cols.Add(new SingleText("Total", 20));
            total.cols.Add(new SingleText("22.50", 12, 2));
            receipt.footer.multiColumnLines.Add(total);
            receipt.footer.multiTextLines.Add(new MultiText { centerText = "Thank you" });

            Assert.Equal(new[]
            {
                "              SHOP",
                "Bill: 12",
                "                     Date: 01/01",
                "           Counter 1",
                "L1            MID             R1",
                "--------------------------------",
                "        Item       |    Amt    |",
                "--------------------------------",
                "Tea                        10.00",
                "Coffee                     12.50",
                "Total                      22.50",
                "--------------------------------",
                "           Thank you",
            }, Lines(receipt.generatePrintText()));
        }

        [Fact]
        public void Receipt_aligns_short_multiline_titles_and_wraps_cells_without_blank_lines()
        {
            // At width 16 the 10-character multiline title is centred with 3 leading spaces.
            var receipt = new TextPrinting { paperwidth = 16 };
            receipt.header.titles.Add(new SingleText { text = "Short fits", alignment = 1, multiline = true });
            receipt.table.headercolumns.Add(new SingleText("Item", 8, 0, false, "item"));
            receipt.table.headercolumns.Add(new SingleText("Amt", 8, 2, false, "amt"));
            // "Chocolates" is cut to the 8-character column and "box" moves to its own line padded
            // to 16; the second row, one long word, must add no empty continuation line.
            receipt.table.gridData = new List<object>
            {
                JObject.Parse("{ item: 'Chocolates box', amt: '9.00' }"),
                JObject.Parse("{ item: 'Chocolates', amt: '9.00' }")
            };
            var total = new TextRow();
            // Here the cell's last argument 1 takes the place of the row's underLine, and the
            // dashed line still follows the total.
            total.cols.Add(new SingleText("Total", 8, 0, false, "", 1));
            total.cols.Add(new SingleText("18.00", 8, 2, false, "", 1));
            receipt.footer.multiColumnLines.Add(total);

            Assert.Equal(new[]
            {
                "   Short fits",
                "----------------",
                "  Item |  Amt  |",
                "----------------",
                "Chocolat    9.00",
                "box             ",
                "Chocolat    9.00",
                "Total      18.00",
                "----------------",
            }, Lines(receipt.generatePrintText()));
        }

        [Fact]
        public void Receipt_prints_a_null_property_of_a_grid_row_as_an_empty_cell()
        {
            var receipt = new TextPrinting { paperwidth = 16 };
            receipt.table.headercolumns.Add(new SingleText("Item", 8, 0, false, "item"));
            receipt.table.headercolumns.Add(new SingleText("Amt", 8, 2, false, "amt"));
            // An anonymous object serves as a row too; with no titles, index 3 is the first row
            // after dash, header and dash lines, and the null item prints as 8 blanks.
            receipt.table.gridData = new List<object> { new { item = (string)null, amt = "9.00" } };

            Assert.Equal("            9.00", Lines(receipt.generatePrintText())[3]);
        }

        [Fact]
        public void Equality_comparers_match_by_id()
        {
            var cash = new Account { ACID = "A1", ACNAME = "Cash" };
            var cashCopy = new Account { ACID = "A1", ACNAME = "Cash in hand" };
            var bank = new Account { ACID = "A2", ACNAME = "Bank" };
            // cashCopy differs only in ACNAME, so Distinct keeping just the first A1 shows the
            // comparer looks at ACID alone.
            var accounts = new AcidEqualityComparer();
            Assert.Equal(new[] { cash, bank }, new[] { cash, cashCopy, bank }.Distinct(accounts));
            Assert.True(accounts.Equals(null, null));
            Assert.False(accounts.Equals(cash, null));

            // Locations compare by NAME, and a null node hashes to 0 instead of throwing.
            var nodes = new TreeNodeEqualityComparer();
            Assert.True(nodes.Equals(new Location { NAME = "Store" }, new Location { NAME = "Store" }));
            Assert.False(nodes.Equals(new Location { NAME = "Store" }, new Location { NAME = "Shop" }));
            Assert.Equal(0, nodes.GetHashCode(null));
        }

        [Fact]
        public void SelectRecursive_flattens_a_tree_depth_first()
        {
            var root = new Location { NAME = "Main" };
            var floor = new Location { NAME = "Floor" };
            floor.Children.Add(new Location { NAME = "Store A" });
            root.Children.Add(floor);
            root.Children.Add(new Location { NAME = "Office" });

            // The expected order puts each parent before its children and Floor's whole subtree
            // before its sibling Office.
            var names = new ITreeNode[] { root }.SelectRecursive(n => ((Location)n).Children).Select(n => n.NodeID);

            Assert.Equal(new[] { "Main", "Floor", "Store A", "Office" }, names);
        }

        [Fact]
        public void Error_log_appends_lines_and_reports_failures()
        {
            // A Guid-named temp folder keeps runs apart, and the finally block deletes it even
            // when an assertion fails.
            string folder = Path.Combine(Path.GetTempPath(), "belnera-log-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            try
            {
                string path = Path.Combine(folder, "app.log");
                // The two-argument form appends one line per call ending in " : " and the message,
                // and reports a missing directory by returning false.
                Assert.True(LogError.appendText(path, "first"));
                Assert.True(LogError.appendText(path, "second"));
                string[] lines = File.ReadAllLines(path);
                Assert.Equal(2, lines.Length);
                Assert.EndsWith(" : second", lines[1]);
                Assert.False(LogError.appendText(Path.Combine(folder, "missing", "app.log"), "lost"));

                // The three-argument form writes error.log inside the given folder; on failure it
                // throws VellenoExcecption with VellenoMethod "LogError" and Message equal to
                // VellenoMessage.
                Assert.True(LogError.appendText(folder, "Save", "boom"));
                Assert.EndsWith(" : Save : boom", File.ReadAllText(Path.Combine(folder, "error.log")).TrimEnd());
                var ex = Assert.Throws<VellenoExcecption>(() => LogError.appendText(Path.Combine(folder, "missing"), "Save", "boom"));
                Assert.Equal("LogError", ex.VellenoMethod);
                Assert.Equal(ex.VellenoMessage, ex.Message);
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }
    }
}
