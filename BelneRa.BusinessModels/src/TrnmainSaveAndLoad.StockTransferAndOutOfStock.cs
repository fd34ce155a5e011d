/*
 * Records free-stock rows per batch, checks stock before a stock transfer is approved, saves
 * applied DMS and primary schemes with their budget totals, and splits ordered quantities against
 * batch stock. The methods share the class's Main transaction object, whose ProdList,
 * DmsSchemesApplied and voucher keys drive the approval and scheme-saving paths. Stock is read
 * from stocksummary and joined to BATCHPRICE_MASTER, and shortfalls are written to
 * RMD_ORDERPROD_REMSTOCKDETAILS. The quantity split opens its own transaction and commits it only
 * after every product has been handled, so a failure part-way leaves no rows from that call.
 */
using Dapper;
using BelneRa.DataAccessLayer;
using BelneRa.Helper;
using BelneRa.Helper.Interface;
using BelneRa.Models;
using BelneRa.Models.Masters.Billing;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;

namespace BelneRa.BusinessModels
{
	public partial class TrnmainSaveAndLoad : BaseDataAccess
	{

		/// <summary>
		/// Creates or refreshes one tblFreeStock row per product batch. Each product uses its own
		/// new connection outside savetran, so these writes are not tied to the caller's
		/// transaction. A batch with no rows gets an insert; a batch that already has rows is
		/// updated only if one of them still has a zero ratio; otherwise the product is skipped.
		/// </summary>
		public void savePrimaryDiscount(IDbTransaction savetran, List<TrnProd> prodlist, ConnectingUser conUser)
		{
			try
			{
				// The free quantity and ratio are only assigned inside a branch that also writes
				// them, so a value carried over from an earlier product is never written.
				decimal primaryDiscount = 0.0m;
				decimal primaryPercentage = 0.0m;
				decimal primaryDiscountRate = 0.0m;
				decimal FREEqty = 0.0m;
				decimal freeQty_Ratio = 0.0m;
				foreach (var prod in prodlist)
				{
					// This line's own figures: its quantity (for the free-quantity ratio) and its
					// primary discount.
					primaryDiscount = prod?.Quantity ?? 0;
					primaryPercentage = prod?.PrimaryDiscount ?? 0;
					primaryDiscountRate = prod?.PrimaryDiscountRate ?? 0;
					using (IDbConnection bdConnection = new System.Data.SqlClient.SqlConnection(ConnStr))
					{
						// Existence is tested by BATCH alone, so a batch code already recorded
						// under another MCODE sends this product to the update path.
						List<object> revalidateBatchID = bdConnection.Query("select distinct BATCH,MCODE from tblFreeStock where BATCH=@BATCH ", new { BATCH = prod.BATCH }).ToList();
						if (revalidateBatchID.Count() == 0)
						{
							if (prod.FREEQTY == 0)
							{
								FREEqty = 0;
								freeQty_Ratio = 0;
							}
							else
							{
								FREEqty = Convert.ToDecimal(prod.FREEQTY);
								// The ratio is the line quantity per free unit: Quantity 100 with
								// FREEQTY 10 gives 10. The zero check above keeps a FREEQTY of 0
								// from dividing by zero and stores 0 for both fields.
								freeQty_Ratio = Convert.ToDecimal(primaryDiscount) / Convert.ToDecimal(prod.FREEQTY);
							}
							string sql = @"INSERT INTO tblFreeStock (PRODUCTNAME,BATCH,DIS_AMT,DIS_RATE,WAREHOUSE,MCODE,COMPANYID,EXPDATE,FREEQTY_IN,FREEQTY_RATIO)values(@DESC,@BATCH,@PRIMARYDIS,@PRIMARYDISRATE,@WAREHOUSE,@MCODE,@COMPANYID,@EXPDATE,@FREEQTY,@FREEQTYRATIO)";
							bdConnection.Execute(sql,
									   new
									   {
										   DESC = prod.ITEMDESC,
										   COMPANYID = prod.COMPANYID,
										   MCODE = prod.MCODE,
										   BATCH = prod.BATCH,
										   PRIMARYDIS = primaryPercentage,
										   PRIMARYDISRATE = primaryDiscountRate,
										   prod.EXPDATE,
										   WAREHOUSE = "Free Warehouse",
										   FREEQTY = FREEqty,
										   FREEQTYRATIO = freeQty_Ratio
									   });
						}
						else
						{
							// Only rows whose ratio is still 0 qualify for a refresh, so a batch
							// whose ratio is already set is left unchanged.
							List<object> revalidateBatchMcode = bdConnection.Query("select distinct BATCH,MCODE from tblFreeStock where BATCH=@BATCH AND FREEQTY_RATIO=0", new { BATCH = prod.BATCH }).ToList();
							if (revalidateBatchMcode.Count() > 0)
							{
								if (prod.FREEQTY == 0)
								{
									FREEqty = 0;
									freeQty_Ratio = 0;
								}
								else
								{
									FREEqty = Convert.ToDecimal(prod.FREEQTY);
									freeQty_Ratio = Convert.ToDecimal(primaryDiscount) / Convert.ToDecimal(prod.FREEQTY);
								}
								// The update narrows to BATCH and MCODE, so it writes nothing when
								// the batch's rows all belong to a different MCODE.
								string sql_update = @"update tblFreeStock set FREEQTY_IN=@FREEQTY,FREEQTY_RATIO=@FREEQTYRATIO where BATCH=@BATCH AND MCODE=@MCODE ";
								bdConnection.Execute(sql_update,
									   new
									   {
										   MCODE = prod.MCODE,
										   BATCH = prod.BATCH,
										   FREEQTY = FREEqty,
										   FREEQTYRATIO = freeQty_Ratio
									   });
							}
						}
					}
				}

			}
			catch (Exception ex)
			{
				throw;
			}


		}


		/// <summary>
		/// Approves a stock transfer only if every sale or sales-return line has enough stock in
		/// its warehouse, fiscal year and batch. All shortfalls are collected first and returned
		/// together as one error. Inventory is saved through the billing client only when there are
		/// none.
		/// </summary>
		public async Task<FunctionResponse> upateStockTransferApproval(ConnectingUser conUser)
		{
			string errorReport = "";
			foreach (TrnProd item in Main.ProdList)
			{
				if (item.TRANTYPE == "SA" || item.TRANTYPE == "SR")
				{
					bool allowSalesWhenStockIsZero;
					using (IDbConnection con = new System.Data.SqlClient.SqlConnection(ConnStr))
					{
						// The setting is read again for each SA or SR line; when it is true, the
						// stock check for that line is skipped entirely.
						allowSalesWhenStockIsZero = con.ExecuteScalar<bool>("Select ISNULL(AllowSalesWhenStockIsZero,0) From Setting");
					}
					if (!allowSalesWhenStockIsZero)
					{
						// The transaction here only scopes the stock read; nothing is written
						// through it.
						SqlTransactionHandler dbHandler = new SqlTransactionHandler(ConnStr);
						dbHandler.InitTransaction();
						using (IDbConnection connection = dbHandler.SQLConnection)
						{
							using (IDbTransaction transaction = dbHandler.SQLTransaction)
							{
								decimal stock = connection.ExecuteScalar<decimal>("Select ISNULL(SUM(STOCK),0) STOCK from stocksummary where MCODE =@MCODE And WAREHOUSE =@WH And PhiscalID = @PhiscalID and BatchID = @BatchID",
									new
									{
										item.MCODE,
										WH = item.WAREHOUSE,
										item.PhiscalID,
										BatchID = item.BATCHID

									},
									transaction);

								// Quantity 10 against stock 7 adds a line ending "stock short by
								// 3". Equal stock passes.
								if (stock < item.Quantity)
								{
									errorReport += "-" + item.ITEMDESC + "/" + item.BATCH + " - " + item.WAREHOUSE + " stock short by " + (item.Quantity - stock) + "\n";
								}
							}
						}
					}
				}
			}
			// Any shortfall stops the save, so no line of the transfer is saved when even one is
			// short.
			if (errorReport.Length != 0)
			{
				return new FunctionResponse
				{
					status = "error",
					result = errorReport
				};
			}
			IBilling billingHelper;
			billingHelper = new ClientBilling(conUser);
			// The first element of the returned array is used as the status and the second as a
			// message, so the array must have at least two entries.
			string[] responseResult = await billingHelper.SaveInventoryAsync(Main);
			return new FunctionResponse
			{
				status = responseResult[0],
				result = "\n" + ((responseResult[1] == null) ? "" : (responseResult[1] + "\n"))
			};
		}


		/// <summary>
		/// Writes the voucher's applied schemes into TRNSCHEMEAPPLIED, its per-line detail into
		/// TRNSCHEMEAPPLIED_DETAIL, and adds the amounts to the running totals in
		/// SCHEME_BUDGET_VS_APPLIED, all on the caller's transaction. When DMS schemes are present,
		/// earlier rows for the voucher are first copied to the log table and deleted, so a re-save
		/// replaces them. A credit-note voucher takes its own path and returns early.
		/// </summary>
		FunctionResponse SaveDmsSchemeToDataBase(IDbConnection saveCon, IDbTransaction saveTran)
		{
			try
			{
				string sql;

				List<TrnSchemeApplied> to_be_inserted = new List<TrnSchemeApplied>();
				//  For DMS
				if (Main.DmsSchemesApplied != null)
				{
					// Collapses DMS lines to one row per scheme with summed amounts: two S1 lines
					// of 50 and 30 become one S1 row of 80. These grouped rows carry no voucher
					// keys until the block below sets them.
					foreach (TrnSchemeApplied applied in Main.DmsSchemesApplied.GroupBy(x => x.SchemeNo).Select(r => new TrnSchemeApplied
					{
						discountamount = r.Sum(a => a.discountamount),
						SchemeNo = r.Key
					}))
					{
						to_be_inserted.Add(applied);
					}
				}
				foreach (var item in Main.ProdList.Where(x => x.SecondaryDiscount > 0.0M || x.PrimaryDiscount > 0.0M))
				{
					// A primary-scheme row is added for a discounted line with a scheme number
					// when its RealQty is not positive or no row with that number exists yet. A
					// second line with the same number and a positive RealQty is therefore not
					// added again.
					if (string.IsNullOrEmpty(item.PrimarySchemeNo) || !(item.RealQty > 0) || !to_be_inserted.Exists(x => x.PrimarySchemeNo == item.PrimarySchemeNo))
					{
						if (!string.IsNullOrEmpty(item.PrimarySchemeNo))
						{
							to_be_inserted.Add(new TrnSchemeApplied
							{
								VCHRNO = Main.VCHRNO,
								DIVISION = Main.DIVISION,
								PhiscalID = Main.PhiscalID,
								CompanyId = Main.COMPANYID,
								discountamount = 0,
								SchemeNo = "",
								PrimarySchemeAmount = item.PrimaryDiscount,
								PrimarySchemeNo = item.PrimarySchemeNo,
								MCODE = item.MCODE,
							});
						}

					}

				}

				// The log, delete and replace steps run only when there is at least one DMS
				// scheme; otherwise rows are inserted without clearing earlier ones for the
				// voucher.
				if (Main.DmsSchemesApplied != null && Main.DmsSchemesApplied.Count > 0)
				{
					foreach (TrnSchemeApplied item in to_be_inserted)
					{
						item.VCHRNO = Main.VCHRNO;
						item.DIVISION = Main.DIVISION;
						item.PhiscalID = Main.PhiscalID;
						item.CompanyId = Main.COMPANYID;
					}
					foreach (var item in Main.DmsSchemesApplied)
					{
						item.VCHRNO = Main.VCHRNO;
						item.DIVISION = Main.DIVISION;
						item.PhiscalID = Main.PhiscalID;
						item.CompanyId = Main.COMPANYID;
					}
					// Existing scheme rows for the voucher are copied to the log before the delete
					// below, so the old figures are kept once they are removed.
					sql = @"insert into LOG_TRNSCHEMEAPPLIED(VCHRNO ,DIVISION ,PhiscalID ,COMPANYID ,SchemeNo,SchemePercent ,SchemAmount,PrimarySchemeAmount,PrimarySchemeNo)
                    SELECT VCHRNO ,DIVISION ,PhiscalID ,COMPANYID ,SchemeNo,SchemePercent ,SchemAmount,PrimarySchemeAmount,PrimarySchemeNo
                    FROM TRNSCHEMEAPPLIED WHERE VCHRNO = @VCHRNO";
					saveCon.Execute(sql, new { VCHRNO = Main.VCHRNO }, saveTran);

					string deleteSQL = "DELETE FROM TRNSCHEMEAPPLIED WHERE VCHRNO = @VCHRNO";
					saveCon.Execute(deleteSQL, new { VCHRNO = Main.VCHRNO }, saveTran);

					// The first DMS row's VCHRNO was just set to Main.VCHRNO, so this tests the
					// voucher prefix, and that VCHRNO needs at least two characters for Substring
					// to succeed.
					if (Main.DmsSchemesApplied[0].VCHRNO.Substring(0, 2) == "CN")
					{

						sql = @"insert into TRNSCHEMEAPPLIED(VCHRNO ,DIVISION ,PhiscalID ,COMPANYID ,SchemeNo,SchemePercent ,SchemAmount,PrimarySchemeAmount,PrimarySchemeNo)
                    values(@VCHRNO ,@DIVISION ,@PhiscalID ,@CompanyId ,@SchemeNo,@SchemePercent ,@discountamount,@PrimarySchemeAmount,@PrimarySchemeNo)";
						// With a list argument, Dapper runs the statement once per element and
						// returns the total rows affected.
						int effectedRows = saveCon.Execute(sql, to_be_inserted, saveTran);

						string SqlTrnSchemeApplied_Detail = @"insert into TRNSCHEMEAPPLIED_DETAIL(VCHRNO ,DIVISION ,PhiscalID ,COMPANYID ,SchemeNo,SchemePercent ,SchemAmount,AppliedDate,MCODE,SchemeSlab )
                    values(@VCHRNO ,@DIVISION ,@PhiscalID ,@CompanyId ,@SchemeNo,@SchemePercent ,@discountamount,GETDATE(),@MCODE,@SchemeSlab )";
						// The credit-note detail also stores SchemeSlab, which the general detail
						// insert below omits.
						saveCon.Execute(SqlTrnSchemeApplied_Detail, Main.DmsSchemesApplied, saveTran);

						//   To Update in Scheme Table to check budget limit for DMS Scheme
						if (effectedRows > 0)
						{
							// Adds each DMS row's amount to its scheme's APPLIED total, or inserts
							// a new budget row when the company and scheme pair is missing. This
							// runs over all DMS lines, not the grouped rows.
							var SqlToInsert_UpdateSchemeBudget = @"merge SCHEME_BUDGET_VS_APPLIED as t
                        using(SELECT @COMPANYID COMPANYID,@SchemeNo SCHEMENO,@discountamount APPLIED, @BUDGET BUDGET,@DISTRIBUTORBUDGET DISTRIBUTORBUDGET,@PrimarySchemeNo PrimarySchemeNo,@PrimarySchemeAmount PrimarySchemeAmount) AS S
                        ON t.COMPANYID = S.COMPANYID AND T.SCHEMENO=S.SCHEMENO
                        WHEN MATCHED THEN
                        UPDATE SET T.APPLIED = T.APPLIED + S.APPLIED,LASTAPPLIEDDATE=GETDATE(),BUDGET = T.BUDGET
                        WHEN NOT MATCHED THEN
                        INSERT (COMPANYID,SCHEMENO,BUDGET,APPLIED,LASTAPPLIEDDATE,PrimarySchemeNo,PrimarySchemeAmount) VALUES(S.COMPANYID,S.SCHEMENO,S.BUDGET,S.APPLIED,GETDATE(),' ',0);";
							saveCon.Execute(SqlToInsert_UpdateSchemeBudget, Main.DmsSchemesApplied, saveTran);

							// Does the same for primary schemes, matched on PrimarySchemeNo and
							// accumulating PrimarySchemeAmount. A new row gets a blank SCHEMENO
							// and zero budget and applied amounts.
							SqlToInsert_UpdateSchemeBudget = @"merge SCHEME_BUDGET_VS_APPLIED as t
                        using(SELECT @COMPANYID COMPANYID,@SchemeNo SCHEMENO,@discountamount APPLIED, @BUDGET BUDGET,@DISTRIBUTORBUDGET DISTRIBUTORBUDGET,@PrimarySchemeNo PrimarySchemeNo,@PrimarySchemeAmount PrimarySchemeAmount) AS S
                        ON t.COMPANYID = S.COMPANYID AND T.PrimarySchemeNo=S.PrimarySchemeNo
                        WHEN MATCHED THEN
                        UPDATE SET T.PrimarySchemeAmount = T.PrimarySchemeAmount + S.PrimarySchemeAmount,LASTAPPLIEDDATE=GETDATE(),BUDGET = T.BUDGET
                        WHEN NOT MATCHED THEN
                        INSERT (COMPANYID,SCHEMENO,BUDGET,APPLIED,LASTAPPLIEDDATE,PrimarySchemeNo,PrimarySchemeAmount) VALUES(S.COMPANYID,' ',0,0,GETDATE(),S.PrimarySchemeNo,S.PrimarySchemeAmount);";
							saveCon.Execute(SqlToInsert_UpdateSchemeBudget, Main.DmsSchemesApplied, saveTran);
						}

						return new FunctionResponse
						{
							status = "ok",
							result = effectedRows.ToString() + " rows effected"
						};
					}


				}
				// The general path, which also serves vouchers other than credit notes after the
				// replace step above.
				sql = @"insert into TRNSCHEMEAPPLIED(VCHRNO ,DIVISION ,PhiscalID ,COMPANYID ,SchemeNo,SchemePercent ,SchemAmount,PrimarySchemeAmount,PrimarySchemeNo)
                    values(@VCHRNO ,@DIVISION ,@PhiscalID ,@CompanyId ,@SchemeNo,@SchemePercent ,@discountamount,@PrimarySchemeAmount,@PrimarySchemeNo)";
				var effectedRows1 = saveCon.Execute(sql, to_be_inserted, saveTran);

				if (Main.DmsSchemesApplied != null)
				{
					// This detail insert omits SchemeSlab.
					var SqlTrnSchemeApplied_Detail = @"insert into TRNSCHEMEAPPLIED_DETAIL(VCHRNO ,DIVISION ,PhiscalID ,COMPANYID ,SchemeNo,SchemePercent ,SchemAmount,AppliedDate,MCODE)
                    values(@VCHRNO ,@DIVISION ,@PhiscalID ,@CompanyId ,@SchemeNo,@SchemePercent ,@discountamount,GETDATE(),@MCODE )";
					saveCon.Execute(SqlTrnSchemeApplied_Detail, Main.DmsSchemesApplied, saveTran);
				}
				//   To Update in Scheme Table to check budget limit for DMS Scheme
				if (effectedRows1 > 0)
				{
					// Filter the records to be inserted
					List<TrnSchemeApplied> discountAppliedList = to_be_inserted.ToList().Where(x => x.discountamount > 0).ToList();
					// Only rows with a positive amount reach the budget merges, so the zero-amount
					// scheme part of a primary-scheme row does not create or touch a DMS budget
					// entry.
					List<TrnSchemeApplied> PrimarydiscountAppliedList = to_be_inserted.ToList().Where(x => x.PrimarySchemeAmount > 0).ToList();

					if (discountAppliedList.Count() > 0)
					{
						var SqlToInsert_UpdateSchemeBudget = @"merge SCHEME_BUDGET_VS_APPLIED as t
                        using(SELECT @COMPANYID COMPANYID,@SchemeNo SCHEMENO,@discountamount APPLIED, @BUDGET BUDGET,@DISTRIBUTORBUDGET DISTRIBUTORBUDGET,@PrimarySchemeNo PrimarySchemeNo,@PrimarySchemeAmount PrimarySchemeAmount) AS S
                        ON t.COMPANYID = S.COMPANYID AND T.SCHEMENO=S.SCHEMENO
                        WHEN MATCHED THEN
                        UPDATE SET T.APPLIED = T.APPLIED + S.APPLIED,LASTAPPLIEDDATE=GETDATE(),BUDGET = T.BUDGET
                        WHEN NOT MATCHED THEN
                        INSERT (COMPANYID,SCHEMENO,BUDGET,APPLIED,LASTAPPLIEDDATE,PrimarySchemeNo,PrimarySchemeAmount) VALUES(S.COMPANYID,S.SCHEMENO,S.BUDGET,S.APPLIED,GETDATE(),' ',0);";
						saveCon.Execute(SqlToInsert_UpdateSchemeBudget, discountAppliedList, saveTran);
					}

					// For Primary Scheme
					if (PrimarydiscountAppliedList.Count() > 0)
					{
						var SqlToInsert_UpdateSchemeBudget = @"merge SCHEME_BUDGET_VS_APPLIED as t
                        using(SELECT @COMPANYID COMPANYID,@SchemeNo SCHEMENO,@discountamount APPLIED, @BUDGET BUDGET,@DISTRIBUTORBUDGET DISTRIBUTORBUDGET,@PrimarySchemeNo PrimarySchemeNo,@PrimarySchemeAmount PrimarySchemeAmount) AS S
                        ON t.COMPANYID = S.COMPANYID AND T.PrimarySchemeNo=S.PrimarySchemeNo
                        WHEN MATCHED THEN
                        UPDATE SET T.PrimarySchemeAmount = T.PrimarySchemeAmount + S.PrimarySchemeAmount,LASTAPPLIEDDATE=GETDATE(),BUDGET = T.BUDGET
                        WHEN NOT MATCHED THEN
                        INSERT (COMPANYID,SCHEMENO,BUDGET,APPLIED,LASTAPPLIEDDATE,PrimarySchemeNo,PrimarySchemeAmount) VALUES(S.COMPANYID,' ',0,0,GETDATE(),S.PrimarySchemeNo,S.PrimarySchemeAmount);";
						saveCon.Execute(SqlToInsert_UpdateSchemeBudget, PrimarydiscountAppliedList, saveTran);
					}
				}


				return new FunctionResponse
				{
					status = "ok",
					result = effectedRows1.ToString() + " rows effected"
				};
			}
			catch (Exception ex)
			{
				throw ex;
			}
		}


		/// <summary>
		/// Returns the BATCHPRICE_MASTER ID for an item's batch code, or a newly issued code when
		/// the batch is not yet on file. The lookup and the sequence update both run on the given
		/// transaction, so both take effect or neither does.
		/// </summary>
		public string GetBatchIDInEditMode(string batch, string mcode, IDbTransaction tran)
		{
			UniqueCodeHelper uniqueCodeHelper = new UniqueCodeHelper();
			string sql = "Select ID from BATCHPRICE_MASTER where MCODE = @mcode and BATCHCODE = @batch";
			string BatchID = tran.Connection.ExecuteScalar<string>(sql, new { mcode = mcode, batch = batch }, tran);
			if (string.IsNullOrEmpty(BatchID))
			{
				// The code is read first and the sequence advanced after, so the returned code is
				// the one the sequence moves past. No BATCHPRICE_MASTER row is inserted here.
				BatchID = uniqueCodeHelper.GetMasterUniqueCode(tran, "BATCHPRICE_MASTER");
				uniqueCodeHelper.UpdateMasterSequence(tran, "BATCHPRICE_MASTER");
			}
			return BatchID;
		}

		/// <summary>
		/// Splits ordered lines against batch stock in one warehouse and returns the lines placed
		/// in the updated list, with shortfalls reported through outOfStockMessage. prodList must
		/// not be empty, because its first item supplies the fiscal year used for all items.
		/// </summary>
		public List<TrnProd> GetQuantitySplitStockWise_Refactor(List<TrnProd> prodList, string warehouse, out string outOfStockMessage)
		{
			outOfStockMessage = "";
			StringBuilder message = new StringBuilder("Ordered stock not available in some items: ");
			bool showMessage = false;
			int sn = 1;

			// Create a new list to hold the updated products
			List<TrnProd> updatedProdList = new List<TrnProd>();

			try
			{
				using (IDbConnection conn = new System.Data.SqlClient.SqlConnection(ConnStr))
				{
					conn.Open();
					using (IDbTransaction tran = conn.BeginTransaction())
					{
						var prodMcodes = prodList.Select(item => item.MCODE).ToList();
						// Stock for all items is fetched in one query before the loop, so each
						// item is matched against the same snapshot.
						var stockSummary = GetStockSummary(conn, tran, prodMcodes, warehouse, prodList[0].PhiscalID);

						foreach (var item in prodList)
						{
							// A line with no MCODE is recorded as a shortfall for its whole
							// quantity and is not added to the returned list here.
							if (item.MCODE == null)
							{
								HandleOutOfStockItem(conn, tran, item, ref message, ref showMessage, ref sn);
							}
							else
							{
								HandleInStockItem(conn, tran, stockSummary, item, updatedProdList, ref message, ref showMessage, ref sn);
							}
						}
						// Commit happens only after every item is handled. An exception disposes
						// the transaction uncommitted, which rolls back the remaining-stock rows
						// written so far.
						tran.Commit();
					}
				}

				if (showMessage)
				{
					// The trim removes the trailing ", " left by the last appended entry, for
					// example "...: 1) 5 stock currently unavailable for A, 2) 2 stock currently
					// unavailable for B".
					outOfStockMessage = message.ToString().TrimEnd(',', ' ');
				}
				else
				{
					outOfStockMessage = "";
				}
			}
			catch (Exception ex)
			{
				// Because out behaves like ref, the caller's variable holds this text when the
				// exception reaches it.
				outOfStockMessage = "An error occurred while processing the request.";
				throw;
			}

			// Return the updated product list
			return updatedProdList;

		}
		/// <summary>
		/// Returns batch stock rows with price and date details for the given items and warehouse,
		/// sorted by expiry date.
		/// </summary>
		private IEnumerable<object> GetStockSummary(IDbConnection conn, IDbTransaction tran, List<string> mcodeList, string warehouse, string phiscalId)
		{
			int IsCalnevioDMS = conn.ExecuteScalar<int>($"Select ISNULL(IsCalnevioDMS,0) From Setting", null, tran);
			int IsNordeTorDMS = conn.ExecuteScalar<int>($"Select ISNULL(IsNordeTorDMS,0) From Setting", null, tran);
			string additionalWhereClause = string.Empty;
			// The MRP filter is dropped when either DMS setting equals 1.
			if (IsCalnevioDMS != 1 && IsNordeTorDMS != 1)
			{
				additionalWhereClause = " AND B.MRP > 0";
			}

			// Stock is summed per item, warehouse, batch and fiscal year, and only positive totals
			// are kept. The fiscal-year test is part of the LEFT JOIN, so rows from other years
			// are not removed; they return with empty batch columns, and the MRP filter, when
			// applied, drops them because a null MRP fails "> 0".
			var string_qry = @"
        SELECT B.ID AS BATCHID, A.BATCH, A.STOCK, B.SELLRATEBEFORETAX, B.MRP, B.EXPDATE, B.MFGDATE, A.WAREHOUSE, A.MCODE
        FROM (
            SELECT MCODE, ISNULL(SUM(STOCK), 0) AS STOCK, WAREHOUSE, BATCH, BATCHID, PHISCALID
            FROM stocksummary
            WHERE MCODE IN @MCODE AND warehouse = @warehouse
            GROUP BY MCODE, WAREHOUSE, BATCH, BATCHID, PHISCALID
        ) A
        LEFT JOIN BATCHPRICE_MASTER B
        ON B.MCODE = A.MCODE AND B.BATCHCODE = A.BATCH AND B.ID = A.BATCHID AND A.PHISCALID = @phiscalid
        WHERE A.MCODE IN @MCODE AND A.STOCK > 0 " + additionalWhereClause + " ORDER BY B.EXPDATE ASC";


			// Dapper expands "IN @MCODE" into one parameter per list entry.
			return conn.Query(string_qry, new { MCODE = mcodeList, warehouse, phiscalid = phiscalId }, tran).ToList();

		}

		/// <summary>
		/// Records a shortfall for one item in the voucher's remaining-stock table and appends a
		/// numbered entry to the shared message. The delete before the insert keeps one current row
		/// per voucher and item on repeated calls. sn is advanced here, so entries are numbered in
		/// the order they are reported.
		/// </summary>
		private void HandleOutOfStockItem(IDbConnection conn, IDbTransaction tran, TrnProd item, ref StringBuilder message, ref bool showMessage, ref int sn, decimal? remainingQty = null)
		{
			// The uncovered quantity: the whole line unless the batches covered part of it.
			decimal shortQty = remainingQty ?? item.ALTERNATEQUANTIY;
			// Delete existing remaining stock details for the item
			conn.Execute($"DELETE FROM RMD_ORDERPROD_REMSTOCKDETAILS WHERE VCHRNO = @VCHRNO AND MCODE = @MCODE",
				new { VCHRNO = item.VCHRNO, MCODE = item.MCODE }, tran);

			// Insert new remaining stock details for the item
			conn.Execute(@"
        INSERT INTO RMD_ORDERPROD_REMSTOCKDETAILS
        (VCHRNO, DIVISION, PHISCALID, COMPANYID, MCODE, BATCH, REMAINING_ORDER_STOCK, STAMP)
        VALUES (@VCHRNO, @DIVISION, @PHISCALID, @COMPANYID, @MCODE, @BATCH, @REMAINING_ORDER_STOCK, GETDATE())",
				new
				{
					VCHRNO = item.VCHRNO,
					DIVISION = item.DIVISION,
					PHISCALID = item.PhiscalID,
					COMPANYID = item.COMPANYID,
					MCODE = item.MCODE,
					BATCH = item.BATCH,
					REMAINING_ORDER_STOCK = shortQty
				}, tran);

			// Append message for out-of-stock item
			showMessage = true;
			// An item short by 5 with sn 1 appends "1) 5 stock currently unavailable for
			// <ITEMDESC>, ".
			message.Append($"{sn}) {shortQty} stock currently unavailable for {item.ITEMDESC}, ");
			sn++;
		}


	}
}
