/*
 * Unit tests that fix the exact results of GlobalClass's static helpers, ProductMasterValidator's
 * rate rules, the SQL text built by BaseDataAccess and one CustomerDataAccess check. Each test
 * builds its input, calls one member and compares the whole result, so any change to wording,
 * spacing, casing or quoting in those members breaks it. The BaseDataAccess tests share one fixed
 * date field so the generated text can be predicted.
 */
using System;
using System.Collections.Generic;
using BelneRa.DataAccessLayer;
using BelneRa.DataValidationLayer;
using BelneRa.Models;
using Xunit;

namespace BelneRa.Tests
{
    public partial class DataAccessLayerTests
    {
        // GlobalClass's voucher code tables. No connection string is set, so GlobalClass's static
        // constructor gives up at once and these pure lookups still work.

        [Fact]
        public void Voucher_prefix_maps_to_its_type_and_back()
        {
            VoucherTypeEnum type = GlobalClass.GetVoucherType("SI");

            Assert.Equal(VoucherTypeEnum.Sales, type);
            Assert.Equal("SI", GlobalClass.GetVoucherDefaultPrefix(type));
            // The lookup ignores case, so "si" resolves the same as "SI".
            Assert.Equal(type, GlobalClass.GetVoucherType("si"));

            // A reverse debit note and a purchase return come back from their own prefixes.
            foreach (var other in new[] { VoucherTypeEnum.DebitNoteMatching, VoucherTypeEnum.PurchaseReturn })
                Assert.Equal(other, GlobalClass.GetVoucherType(GlobalClass.GetVoucherDefaultPrefix(other)));
        }

        [Fact]
        public void Unknown_voucher_code_gives_Default_and_no_prefix()
        {
            // An unmapped code such as "XX" falls back to Default rather than throwing, and
            // Default maps to an empty prefix.
            Assert.Equal(VoucherTypeEnum.Default, GlobalClass.GetVoucherType("XX"));
            Assert.Equal("", GlobalClass.GetVoucherDefaultPrefix(VoucherTypeEnum.Default));
        }

        [Fact]
        public void Voucher_series_gives_its_sequence_name_and_unknown_stays()
        {
            // A known series maps to its sequence name, while an unknown one such as "XY" is
            // handed back unchanged.
            Assert.Equal("Sales", GlobalClass.getVname("SI"));
            Assert.Equal("XY", GlobalClass.getVname("XY"));
        }

        [Fact]
        public void Default_voucher_name_gives_prefix_name_alias_and_reverse_type()
        {
            // The result is a four-part tuple. For Purchase the reverse type expected here is
            // PosTransfer.
            var (prefix, name, alias, reverse) = GlobalClass.GetDefaultVoucherName(VoucherTypeEnum.Purchase);
            Assert.Equal(("PI", "PURCHASE", "PI", VoucherTypeEnum.PosTransfer), (prefix, name, alias, reverse));

            // A voucher number given decides the alias by its first two letters.
            Assert.Equal("TI", GlobalClass.GetDefaultVoucherName(VoucherTypeEnum.Sales, "TI15-001-2080").Item3);

            // Default yields empty strings and Default as the reverse type, not null.
            Assert.Equal(("", "", "", VoucherTypeEnum.Default), GlobalClass.GetDefaultVoucherName(VoucherTypeEnum.Default));
        }

        [Fact]
        public void Voucher_number_joins_number_division_and_fiscal_year()
        {
            // The second item joins the number, division and fiscal year with hyphens: "SI15",
            // "001" and "2080" give "SI15-001-2080". The first and third items keep the number as
            // given.
            Assert.Equal(("SI15", "SI15-001-2080", "SI15"), GlobalClass.CreateVchrno("SI15", "001", "2080"));
        }

        // GlobalClass's object helpers.

        [Fact]
        public void CloneJson_makes_a_separate_deep_copy()
        {
            var terminal = new SalesTerminal
            {
                INITIAL = "T1",
                NAME = "Counter 1",
                CounterProductList = new List<TCounterProduct> { new TCounterProduct { COUNTER = "T1", PRODUCT = "M1", DESCA = "Tea" } }
            };

            // The copy's nested list entry is edited, so the next asserts can show whether the
            // nested objects were shared with the original.
            SalesTerminal copy = terminal.CloneJson();
            copy.CounterProductList[0].DESCA = "Coffee";

            Assert.NotSame(terminal, copy);
            Assert.Equal("Counter 1", copy.NAME);
            Assert.Single(copy.CounterProductList);
            // The original still reads "Tea" after the copy was changed to "Coffee", which proves
            // the list items were copied rather than referenced.
            Assert.Equal("Tea", terminal.CounterProductList[0].DESCA);
        }

        [Fact]
        public void CopyPropertyValues_copies_every_property_into_the_destination()
        {
            var source = new TWarehouse { NAME = "Main", ADDRESS = "Road 1", ISDEFAULT = true, ISVIRTUAL = 1 };
            var destination = new TWarehouse { NAME = "Old", REMARKS = "Old remark" };

            TWarehouse result = GlobalClass.CopyPropertyValues(source, destination);

            Assert.Same(destination, result);
            Assert.Equal("Main", destination.NAME);
            Assert.Equal("Road 1", destination.ADDRESS);
            Assert.True(destination.ISDEFAULT);
            Assert.Equal(1, destination.ISVIRTUAL);
            // REMARKS was null in the source, and that null overwrote "Old remark", so null source
            // values are copied too.
            Assert.Null(destination.REMARKS);

            // A list property is handed over as it is, not walked into.
            var profile = new UserProfile { userRights = new List<userRight> { new userRight { right = "NEW" } } };
            Assert.Same(profile.userRights, GlobalClass.CopyPropertyValues(profile, new UserProfile()).userRights);
        }

        [Fact]
        public void RoundingValue_rounds_to_the_nearest_five_in_the_last_place()
        {
            // With 2 places, 12.33 becomes 12.35. The final 10 is the number of decimal places
            // Assert.Equal compares, which allows for floating-point error.
            Assert.Equal(12.35, GlobalClass.RoundingValue(12.33, 2, null), 10);
        }

        // ProductMasterValidator: the rate rules answer before any database check.

        [Fact]
        public void Selling_rates_may_not_be_under_the_purchase_rate()
        {
            var validator = new ProductMasterValidator(null);

            FunctionResponse retail = validator.ValidateProduct(new Product { PRATE_A = 100, RATE_A = 90 }, "add", null);
            FunctionResponse wholesale = validator.ValidateProduct(new Product { PRATE_A = 100, RATE_A = 120, RATE_B = 99 }, "add", null);
            // The rate rule applies in "edit" mode as well as "add".
            FunctionResponse interCompany = validator.ValidateProduct(new Product { PRATE_A = 100, RATE_A = 120, RATE_C = 50 }, "edit", null);
            // A retail rate of 0 still counts as under the purchase rate. The API message names
            // the product as DESCA(MCODE).
            FunctionResponse api = validator.ValidateProductApi(new Product { MCODE = "M1", DESCA = "Tea", PRATE_A = 100, RATE_A = 0 });

            Assert.Equal(("error", "Retail Rate cannot be less than Purchase Rate"), (retail.status, (string)retail.result));
            Assert.Equal(("error", "Whole Sale Rate cannot be less than Purchase Rate"), (wholesale.status, (string)wholesale.result));
            Assert.Equal(("error", "Inter Company Rate cannot be less than Purchase Rate"), (interCompany.status, (string)interCompany.result));
            Assert.Equal(("error", "Retail Rate for Tea(M1) is less than Purchase Rate"), (api.status, (string)api.result));
        }

        // BaseDataAccess: SQL text of the generic save and of the query clauses (no database).

        private static readonly DateTime SaveDate = new DateTime(2024, 1, 2);

        [Fact]
        public void Generic_insert_names_every_property_as_column_and_parameter()
        {
            var sql = new BaseDataAccess().getInsertStrings(new { NAME = "Main", QTY = 5, EDATE = SaveDate }, "RMD_WAREHOUSE");
            Assert.Equal("insert into RMD_WAREHOUSE (NAME,QTY,EDATE) values(@NAME,@QTY,@EDATE)", sql);
        }

        [Fact]
        public void Generic_update_sets_non_null_columns_and_matches_on_the_key()
        {
            var sql = new BaseDataAccess().getUpdateStrings(new { NAME = "Main", QTY = 5, EDATE = SaveDate, REMARKS = (string)null }, "name", "RMD_WAREHOUSE");
            // The key is passed as "name" yet NAME is still left out of the set list, and the
            // where part uses the key exactly as given. The null REMARKS is dropped from the set
            // list.
            Assert.Equal("update RMD_WAREHOUSE set QTY = @QTY,EDATE = @EDATE where name =@name", sql);
        }

        [Fact]
        public void Generic_update_gives_no_sql_without_a_key_value()
        {
            // A null value in the key property yields null instead of an update with no usable
            // condition.
            Assert.Null(new BaseDataAccess().getUpdateStrings(new { NAME = (string)null, QTY = 5 }, "NAME", "RMD_WAREHOUSE"));
        }

        [Fact]
        public void Where_clause_quotes_text_and_dates_but_not_numbers()
        {
            var where = new BaseDataAccess().generateWhereClause(new { NAME = "O'Neil", QTY = 5, EDATE = SaveDate });
            // The apostrophe in O'Neil is doubled inside the quotes. The date is expected as
            // SaveDate's default string form, so both sides follow the current culture.
            Assert.Equal("[NAME]= 'O''Neil' and [QTY]=5 and [EDATE]= '" + SaveDate + "'", where);
        }

        [Fact]
        public void Where_clause_of_nothing_is_an_error()
        {
            // A null argument gives the string "error", not an exception.
            Assert.Equal("error", new BaseDataAccess().generateWhereClause(null));
        }

        [Fact]
        public void Order_by_clause_sorts_descending_only_where_asked_to()
        {
            var orderBy = new BaseDataAccess().generateOrderByClause(new { NAME = "desc", QTY = 5, EDATE = SaveDate });
            // Only a string value of "desc" adds DESC, and lowercase is accepted. Numbers and
            // dates leave the column unsorted by direction. Note the two spaces before DESC.
            Assert.Equal("[NAME]  DESC , [QTY] , [EDATE]", orderBy);
        }

        [Fact]
        public void Clause_identifiers_are_bracketed_per_part()
        {
            var orderBy = new BaseDataAccess().generateOrderByClause(new Dictionary<string, object> { ["M.DES]CA"] = "DESC" });
            // The key is split on dots and each part is bracketed. The "]" inside a part is
            // doubled, so "M.DES]CA" becomes "[M].[DES]]CA]".
            Assert.Equal("[M].[DES]]CA]  DESC", orderBy);
        }

        // A customer with no mobile, PAN or member number clashes with nobody; it is checked
        // without a database.
        [Fact]
        public void Customer_without_a_member_number_is_not_linked_to_a_member()
        {
            // Only CUSTID is set, so the mobile, PAN and member fields are left empty.
            var result = new CustomerDataAccess().CheckMeberLinkedToCustomer(new TCustomerProfile { CUSTID = "C1" });

            Assert.Equal("ok", result.status);
        }
    }
}
