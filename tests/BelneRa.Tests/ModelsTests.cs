/*
 * Checks behaviour built into the model classes: derived amounts, mutually exclusive discount
 * fields, search and expansion on a Location tree, and validation messages given through
 * IDataErrorInfo and subLedger.IsValid. Each test builds its models directly, with no database or
 * view.
 */
using System.Collections.Generic;
using System.ComponentModel;
using BelneRa.Models;
using Xunit;

namespace BelneRa.Tests
{
    public class ModelsTests
    {
        [Fact]
        public void Denomination_amount_follows_quantity()
        {
            // AMOUNT tracks QTY times BASEVALUE: 3 × 500 = 1500.
            var d = new Denomination { BASEVALUE = 500 };
            d.QTY = 3;
            Assert.Equal(1500, d.AMOUNT);
        }

        [Fact]
        public void Discount_rate_and_amount_exclude_each_other()
        {
            // Setting the rate zeroes the amount and setting the amount zeroes the rate, so only
            // the last one set stays non-zero.
            var d = new Discount { DiscountAmount = 20 };
            d.DiscountRate = 10;
            Assert.Equal(0, d.DiscountAmount);
            d.DiscountAmount = 5;
            Assert.Equal(0, d.DiscountRate);
        }

        // Main > Floor > Store A, and Main > Office.
        private static (Location root, Location floor, Location store, Location office) LocationTree()
        {
            var root = new Location { NAME = "Main" };
            var floor = new Location { NAME = "Floor", Parent = root };
            var store = new Location { NAME = "Store A", Parent = floor };
            var office = new Location { NAME = "Office", Parent = root };
            root.Children.Add(floor);
            floor.Children.Add(store);
            root.Children.Add(office);
            return (root, floor, store, office);
        }

        [Fact]
        public void Location_ApplyCriteria_marks_matches_and_their_ancestors()
        {
            var (root, floor, store, office) = LocationTree();

            // Matching ignores case, so "store" finds "Store A"; Floor and Main above it are
            // marked and expanded, while Office stays unmatched.
            root.ApplyCriteria("store", new Stack<ITreeNode>());
            Assert.True(store.IsMatch);
            Assert.True(floor.IsMatch && floor.IsExpanded);
            Assert.True(root.IsMatch && root.IsExpanded);
            Assert.False(office.IsMatch);

            // An empty criterion matches every node and leaves the nodes the previous search
            // expanded collapsed.
            root.ApplyCriteria("", new Stack<ITreeNode>());
            Assert.True(office.IsMatch);
            Assert.False(root.IsExpanded || floor.IsExpanded);
        }

        [Fact]
        public void Location_Search_marks_the_match_and_expands_its_ancestors()
        {
            var (root, floor, store, office) = LocationTree();

            // Search from the root with upper-case text reaches the same nodes as ApplyCriteria
            // did.
            root.Search("STORE");

            Assert.True(store.IsMatch);
            Assert.True(floor.IsMatch && floor.IsExpanded);
            Assert.True(root.IsMatch && root.IsExpanded);
            Assert.False(office.IsMatch);
        }

        [Fact]
        public void Forms_report_missing_required_fields_through_IDataErrorInfo()
        {
            // Error gives the first-name message for an empty customer, the indexer checks one
            // property by name, and PANNo gives an empty string.
            IDataErrorInfo customer = new Customer();
            Assert.Equal("First name cannot be empty", customer.Error);
            Assert.Equal("Mobile No cannot be empty", customer["MobileNo"]);
            Assert.Equal("", customer["PANNo"]);

            IDataErrorInfo location = new Location { NAME = "Main" };
            Assert.Equal("", location["NAME"]);
            Assert.Equal("Address is required", location["ADDRESS"]);

            // With IsinRow set, Error reports a duplicate description while the indexer still
            // reports the empty DESCRIPTION.
            IDataErrorInfo matrixValue = new MartixCollection { IsinRow = true };
            Assert.Equal("DESCRIPTION is required", matrixValue["DESCRIPTION"]);
            Assert.Equal("Description already Exist", matrixValue.Error);
        }

        [Fact]
        public void SubLedger_IsValid_rejects_an_empty_name_without_a_bound_view()
        {
            // IsValid works without a bound view, fills Errors by property name, and IsValidating
            // is false once the check returns.
            var ledger = new subLedger { ACNAME = "" };
            Assert.False(ledger.IsValid());
            Assert.Equal("Name is required!", ledger.Errors["ACNAME"]);

            ledger.ACNAME = "Sundry debtors";
            Assert.True(ledger.IsValid());
            Assert.False(ledger.IsValidating);
        }
    }
}
