/*
 * Saves a voucher's product lines, all read from Main, inside a connection and transaction that
 * the caller passes in. SaveTrnprodToDatabaseAsync stamps the lines and picks an insert statement
 * by target table. For tables other than RMD_ORDERPROD it first runs the sales stock check, writes
 * purchase product details and updates vehicle barcode rows. It then sets multi-currency rates,
 * inserts every line in one Dapper call, runs the recipe step and inserts any additional lines
 * into a table chosen by voucher type. WithVoucherAbbName adds the parameter those inserts bind to
 * the VoucherType column.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using Dapper;
using BelneRa.DataAccessLayer;
using BelneRa.Models;
using Newtonsoft.Json;

namespace BelneRa.BusinessModels;

public partial class TrnmainSaveAndLoad : BaseDataAccess
{
    /// <summary>
    /// TableProd is concatenated into the SQL text as the target table, so it must be a real table
    /// name. conUser is read for system settings in most paths.
    /// </summary>
    public virtual async Task<FunctionResponse> SaveTrnprodToDatabaseAsync(IDbConnection SaveCon, IDbTransaction SaveTran,
        string TableProd = "RMD_TRNPROD", ConnectingUser conUser = null)
    {
        string qstring;
        try
        {

            // The null-conditional lets a null list get past this line, so the check below is what
            // reports it. An empty list is stamped with nothing and then rejected there too.
            Main.ProdList?.ToList().ForEach(z => z.STAMP = Main.STAMP);
            if (Main.ProdList == null || Main.ProdList.Count == 0) throw new Exception("There is no product list found");
            // Only this table gets the short column list. Stock checks, product details and
            // vehicle handling all sit in the else branch, so order lines skip them.
            if (TableProd == "RMD_ORDERPROD")
                qstring =
                    "INSERT INTO RMD_ORDERPROD(VCHRNO, DIVISION, UNIT, QUANTITY, RATE, AMOUNT,  MCODE, SNO,  BC, EXRATE, RMKS, PhiscalID,STAMP, REALQTY, REALRATE, ALTQTY, REALQTY_IN, ALTQTY_IN, ALTRATE, ALTUNIT)\r\n" +
                    "\t\t\t\t\t\t\t\tVALUES (@VCHRNO, @DIVISION, @UNIT, @QUANTITY, @RATE, @AMOUNT, @MCODE, @SNO, @BC, @EXRATE, @REMARKS, @PhiscalID,@STAMP, @REALQTY, @REALRATE, @ALTQTY, @REALQTY_IN, @ALTQTY_IN, @ALTRATE, @ALTUNIT)";
            else
            {
                // The VoucherType column takes @VoucherAbbName, which comes from
                // WithVoucherAbbName and not from a property of the line.
                qstring = "insert into " + TableProd +
                          "(VCHRNO,CHALANNO,DIVISION,MCODE,UNIT,BASEUNIT,Quantity,RealQty,AltQty,RATE,AMOUNT,DISCOUNT," +
                          "VAT,REALRATE,EXPORT,IDIS,OPQTY,REALQTY_IN,ALTQTY_IN,WAREHOUSE,REFBILLQTY,SPRICE,EXPDATE,REFOPBILL,ALTUNIT," +
                          "TRNAC,PRATE,VRATE,ALTRATE,VPRATE,VSRATE,TAXABLE,NONTAXABLE,INVRATE,EXRATE,NCRATE,CRATE,SNO,CUSTOM,WEIGHT," +
                          "DRATE,CARTON,INVOICENO,ISSUENO,BC,GENERIC,BATCH,MFGDATE,MANUFACTURER,SERVICETAX,BCODEID,VoucherType," +
                          "SALESMANID,PhiscalID,STAMP,ITEMDESC,ADDTIONALROW,COSTCENTER,ISVAT,PROMOTION,LOYALTY,INDDISCOUNT,FLATDISCOUNT,NETAMOUNT,PRODCONDITION,PRODMODE, ITEMTYPE, RECEIVEDTYPE,"
                          +
                          " REMARKS,SCHEMESAPPLIED,CRATE)" +
                          "VALUES(@VCHRNO,@CHALANNO,@DIVISION,@MCODE,@UNIT,@BASEUNIT,@Quantity,@RealQty,@AltQty,@RATE,@AMOUNT,@DISCOUNT," +
                          "@VAT,@REALRATE,@EXPORT,@IDIS,@OPQTY,@REALQTY_IN,@ALTQTY_IN,@WAREHOUSE,@REFBILLQTY,@SPRICE,@EXPDATE,@REFOPBILL,@ALTUNIT," +
                          "@TRNAC,@PRATE,@VRATE,@ALTRATE,@VPRATE,@VSRATE,@TAXABLE,@NONTAXABLE,@INVRATE,@EXRATE,@NCRATE,@CRATE,@SNO,@CUSTOM,@WEIGHT," +
                          "@DRATE,@CARTON,@INVOICENO,@ISSUENO,@BC,@GENERIC,@BATCH,@MFGDATE,@MANUFACTURER,@SERVICETAX,@BCODEID,@VoucherAbbName," +
                          "@SALESMANID,@PhiscalID,@STAMP,@ITEMDESC,@ADDTIONALROW,@COSTCENTER,@ISVAT,@PROMOTION,@LOYALTY,@INDDISCOUNT,@FLATDISCOUNT,@NETAMOUNT,@PRODCONDITION,@PRODMODE, @ITEMTYPE,"
                          + " @RECEIVEDTYPE, @REMARKS,@SCHEMESAPPLIED,CRATE)";
                // Stock is checked only for sale invoices and KOT orders, and only when the
                // setting is exactly 1. The check result carries the offending line, whose
                // ITEMDESC names the product in the message.
                if (Main.VoucherType == VoucherTypeEnum.SaleInvoice ||
                    Main.VoucherType == VoucherTypeEnum.KotOrder)
                {
                    if (conUser.systemsettings.GblCheckStockOnSales == 1)
                    {
                        var checkstock = await checkTrnProdStockAsync(Main.ProdList, SaveTran);
                        if (checkstock.status == "error")
                            throw new Exception("Product " + checkstock.result.ITEMDESC +
                                                " is greater than balance quantity left");
                    }
                }

                // Product detail rows are written only for purchase invoices whose line has at
                // least one detail.
                foreach (var z in Main.ProdList)
                    if (z.ProductDetails != null && z.ProductDetails.Count() > 0 &&
                        Main.VoucherType == VoucherTypeEnum.PurchaseInvoice)
                    {
                        // Each detail gets its line's MCODE copied in first, so the Mcode
                        // parameter of the insert carries the parent product code.
                        foreach (var p in z.ProductDetails) p.MCODE = z.MCODE;
                        var qstringProdDetails =
                            "INSERT INTO Prod_detail(MCODE,ColorGroup,VoulumeGroup,SizeGroup) VALUES(@Mcode, @ColorGroup, @VolumeGrouop, @SizeGrouop)";
                        // The SQL's group names take the detail's colour and volume; size is the
                        // volume, as the barcode detail stores it (SIZE = Volume).
                        SaveCon.Execute(qstringProdDetails, z.ProductDetails.Select(p => new { p.MCODE, ColorGroup = p.color, VolumeGrouop = p.Volume, SizeGrouop = p.Volume }), SaveTran);
                    }

                // Vehicle bookkeeping is done per line and before the main insert, all inside the
                // same SaveTran.
                foreach (var p in Main.ProdList)
                {
                    // For vehicle sales the barcode row whose BARCODE equals the line's BC is
                    // marked sold. A BC that matches no row changes nothing and raises no error.
                    if (Main.isVehicleSales)
                        if (Main.VoucherType == VoucherTypeEnum.SaleInvoice ||
                            Main.VoucherType == VoucherTypeEnum.KotOrder)
                            SaveCon.Execute("UPDATE BARCODE_DETAIL SET ISSOLD=1 WHERE BARCODE=@BC", new { BC = p.BC }, SaveTran);
                    if (p.VehicleDetails != null && p.VehicleDetails.Count() > 0)
                    {
                        if (Main.VoucherType == VoucherTypeEnum.PurchaseInvoice ||
                            Main.VoucherType == VoucherTypeEnum.VehiclePurchaseExcel)
                        {
                            // Each vehicle is filled with keys the insert needs: the line's MCODE,
                            // the server date, the "vehicles" type tag and the line's VCHRNO as
                            // the purchase voucher.
                            foreach (var sn in p.VehicleDetails)
                            {
                                sn.Mcode = p.MCODE;
                                sn.edate = GlobalClass.GetServerDate();
                                sn.type = "vehicles";
                                sn.pvchrno = p.VCHRNO;
                            }

                            // In EDIT mode, rows already stored under this line's VCHRNO are
                            // deleted before the insert below, so that re-saving a voucher does
                            // not leave the old rows beside the new ones.
                            if (Main.Mode == "EDIT")
                                SaveCon.Execute("DELETE FROM BARCODE_DETAIL WHERE VEHICLEPURCHASEVOUCHER=@VCHRNO",
                                    new { VCHRNO = p.VCHRNO }, SaveTran);
                            var qstringVehicles =
                                "INSERT INTO BARCODE_DETAIL (VEHICLEENGINENO,VEHICLECHASISNO,VEHICLEREGISTRATIONNO,MCODE,BARCODE,EDATE,COLOR,VEHICLEMODEL,VEHICLEREMARKS,TYPE,VEHICLEPURCHASEVOUCHER) VALUES(@EngineNumber,@ChasisNumber,@RegistrationNumber,@Mcode,@Barcode,@edate,@Color,@Model,@Remarks,@type,@pvchrno)";
                            // Dapper runs the insert once for each element of VehicleDetails.
                            SaveCon.Execute(qstringVehicles, p.VehicleDetails, SaveTran);
                        }
                        else if (Main.VoucherType == VoucherTypeEnum.DeliveryChallan_Receive)
                        {
                            // On edit, all barcodes linked to this delivery voucher are unlinked
                            // first. The loop below then links only the engines now listed.
                            if (Main.Mode == "EDIT")
                                SaveCon.Execute("UPDATE BARCODE_DETAIL SET DELIVERY_VOUCHER=NULL WHERE DELIVERY_VOUCHER=@VCHRNO",
                                    new { VCHRNO = Main.VCHRNO }, SaveTran);
                            // Vehicles are matched by engine number alone. An engine number with
                            // no barcode row is skipped without error.
                            foreach (var v in p.VehicleDetails)
                                SaveCon.Execute("UPDATE BARCODE_DETAIL SET DELIVERY_VOUCHER=@VCHRNO WHERE VEHICLEENGINENO=@EngineNumber",
                                    new { VCHRNO = Main.VCHRNO, EngineNumber = v.EngineNumber }, SaveTran);
                        }
                    }
                }
            }

            // The if has no braces, so it governs only the ForEach below. It also applies to
            // RMD_ORDERPROD lines.
            if (conUser.systemsettings.ENABLEMULTICURRENCY == 1 || HasMultiCurrencyEnabled)


                Main.ProdList.ToList().ForEach(x =>
                {
                    // An exchange rate of 0 is treated as 1. For example, AMOUNT 500 with EXRATE 0
                    // gives EXRATE 1 and NCRATE 500, and with EXRATE 2.5 it gives NCRATE 200.
                    x.EXRATE = Main.EXRATE == 0 ? 1 : Main.EXRATE;
                    x.NCRATE = x.AMOUNT / (Main.EXRATE == 0 ? 1 : Main.EXRATE);
                });
            // Dapper runs the statement once per line and returns the total rows affected, so 0
            // means no line was written at all.
            var map = SaveCon.Execute(qstring, WithVoucherAbbName(Main.ProdList), SaveTran);
            if (map == 0) throw new Exception("Produst is not saved");
            // Only these three voucher types have AdditionProdList cleared ahead of the recipe
            // step. Other types keep whatever list they already held.
            if (Main.VoucherType == VoucherTypeEnum.SaleInvoice ||
                Main.VoucherType == VoucherTypeEnum.KotOrder ||
                Main.VoucherType == VoucherTypeEnum.POSKotOrder)

                Main.AdditionProdList = null;
            // CheckReceipe runs only when CheckReceipeJSON returns false.
            if (CheckReceipeJSON() == false)
                CheckReceipe();


            if (Main.AdditionProdList != null && Main.AdditionProdList.Count > 0)
            {
                if (Main.VoucherType == VoucherTypeEnum.KotOrder ||
                    Main.VoucherType == VoucherTypeEnum.SaleInvoice ||
                    Main.VoucherType == VoucherTypeEnum.SaleOrder ||
                    Main.VoucherType == VoucherTypeEnum.POSKotOrder)
                {
                    // The companion table is chosen by voucher type: KOT and POS KOT orders go to
                    // TrnConProd, and sale invoices go to AbbConProd.
                    var confoldername = "";
                    if (Main.VoucherType == VoucherTypeEnum.KotOrder || Main.VoucherType == VoucherTypeEnum.POSKotOrder)
                        confoldername = "TrnConProd";
                    else if (Main.VoucherType == VoucherTypeEnum.SaleInvoice ||
                             Main.VoucherType == VoucherTypeEnum.VatSalesInvoice) confoldername = "AbbConProd";


                    // Additional lines get the same STAMP as the main lines, which ties both sets
                    // to one save.
                    Main.AdditionProdList.ToList().ForEach(z => z.STAMP = Main.STAMP);
                    qstring = "insert into " + confoldername +
                              "(VCHRNO,CHALANNO,DIVISION,MCODE,UNIT,Quantity,RealQty,AltQty,RATE,AMOUNT,DISCOUNT,VAT,REALRATE,EXPORT,IDIS,OPQTY,REALQTY_IN,ALTQTY_IN,WAREHOUSE,REFBILLQTY,SPRICE," +
                              "EXPDATE,REFOPBILL,ALTUNIT,TRNAC,PRATE,VRATE,ALTRATE,VPRATE,VSRATE,TAXABLE,NONTAXABLE,INVRATE,EXRATE,NCRATE,CRATE,SNO,CUSTOM,WEIGHT,DRATE,CARTON,INVOICENO," +
                              "ISSUENO,BC,GENERIC,BATCH,MFGDATE,MANUFACTURER,SERVICETAX,BCODEID,VoucherType,SALESMANID,PhiscalID,STAMP,ITEMDESC,ADDTIONALROW,COSTCENTER, ITEMTYPE, RECEIVEDTYPE, NETAMOUNT, REMARKS)" +
                              "VALUES(@VCHRNO,@CHALANNO,@DIVISION,@MCODE,@UNIT,@Quantity,@RealQty,@AltQty,@RATE,@AMOUNT,@DISCOUNT,@VAT,@REALRATE,@EXPORT,@IDIS,@OPQTY,@REALQTY_IN,@ALTQTY_IN,@WAREHOUSE,@REFBILLQTY,@SPRICE," +
                              "@EXPDATE,@REFOPBILL,@ALTUNIT,@TRNAC,@PRATE,@VRATE,@ALTRATE,@VPRATE,@VSRATE,@TAXABLE,@NONTAXABLE,@INVRATE,@EXRATE,@NCRATE,@CRATE,@SNO,@CUSTOM,@WEIGHT,@DRATE,@CARTON,@INVOICENO," +
                              "@ISSUENO,@BC,@GENERIC,@BATCH,@MFGDATE,@MANUFACTURER,@SERVICETAX,@BCODEID,@VoucherAbbName" +
                              ",@SALESMANID,@PhiscalID,@STAMP,@ITEMDESC,@ADDTIONALROW,@COSTCENTER, @ITEMTYPE, @RECEIVEDTYPE, @NETAMOUNT, @REMARKS)";

                    // map is overwritten here, so the returned count is the additional-line rows
                    // rather than the main insert.
                    map = SaveCon.Execute(qstring, WithVoucherAbbName(Main.AdditionProdList), SaveTran);
                }
                else
                {
                    Main.AdditionProdList.ToList().ForEach(z => z.STAMP = Main.STAMP);
                    // For other voucher types the additional lines go into the same table as the
                    // main lines, using the shorter column list.
                    qstring = "insert into " + TableProd +
                              "(VCHRNO,CHALANNO,DIVISION,MCODE,UNIT,Quantity,RealQty,AltQty,RATE,AMOUNT,DISCOUNT,VAT,REALRATE,EXPORT,IDIS,OPQTY,REALQTY_IN,ALTQTY_IN,WAREHOUSE,REFBILLQTY,SPRICE," +
                              "EXPDATE,REFOPBILL,ALTUNIT,TRNAC,PRATE,VRATE,ALTRATE,VPRATE,VSRATE,TAXABLE,NONTAXABLE,INVRATE,EXRATE,NCRATE,CRATE,SNO,CUSTOM,WEIGHT,DRATE,CARTON,INVOICENO," +
                              "ISSUENO,BC,GENERIC,BATCH,MFGDATE,MANUFACTURER,SERVICETAX,BCODEID,VoucherType,SALESMANID,PhiscalID,STAMP,ITEMDESC,ADDTIONALROW,COSTCENTER, ITEMTYPE, RECEIVEDTYPE, NETAMOUNT, REMARKS)" +
                              "VALUES(@VCHRNO,@CHALANNO,@DIVISION,@MCODE,@UNIT,@Quantity,@RealQty,@AltQty,@RATE,@AMOUNT,@DISCOUNT,@VAT,@REALRATE,@EXPORT,@IDIS,@OPQTY,@REALQTY_IN,@ALTQTY_IN,@WAREHOUSE,@REFBILLQTY,@SPRICE," +
                              "@EXPDATE,@REFOPBILL,@ALTUNIT,@TRNAC,@PRATE,@VRATE,@ALTRATE,@VPRATE,@VSRATE,@TAXABLE,@NONTAXABLE,@INVRATE,@EXRATE,@NCRATE,@CRATE,@SNO,@CUSTOM,@WEIGHT,@DRATE,@CARTON,@INVOICENO," +
                              "@ISSUENO,@BC,@GENERIC,@BATCH,@MFGDATE,@MANUFACTURER,@SERVICETAX,@BCODEID,@VoucherAbbName" +
                              ",@SALESMANID,@PhiscalID,@STAMP,@ITEMDESC,@ADDTIONALROW,@COSTCENTER, @ITEMTYPE, @RECEIVEDTYPE, @NETAMOUNT, @REMARKS)";

                    map = SaveCon.Execute(qstring, WithVoucherAbbName(Main.AdditionProdList), SaveTran);
                }
            }

            // The count is returned as text such as "3 rows effected". Callers get "ok" whenever
            // no exception was thrown.
            return new FunctionResponse() { status = "ok", result = map + " rows effected" };
        }
        catch (Exception)
        {
            // The exception is rethrown unchanged. The transaction is passed in and is neither
            // committed nor rolled back in this method.
            throw;
        }
    }

    /// <summary>
    /// Wraps each row in DynamicParameters built from the row's own properties and adds
    /// VoucherAbbName taken from Main. This lets the inserts bind a value that the row types do not
    /// carry. ToList reads Main.VoucherAbbName once per row when the method is called, not later
    /// when Dapper enumerates the rows.
    /// </summary>
    private IEnumerable<DynamicParameters> WithVoucherAbbName<T>(IEnumerable<T> rows)
    {
        return rows.Select(row =>
        {
            var parameters = new DynamicParameters(row);
            parameters.Add("VoucherAbbName", Main.VoucherAbbName);
            return parameters;
        }).ToList();
    }
}
