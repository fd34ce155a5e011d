/*
 * Builds a text-printing layout for one voucher by filling JSON templates with company and voucher
 * values. getRawPrintFormat loads the header, footer, table template and paper width stored for a
 * name, and fills the header with company fields from GetCompany. It then runs a stored procedure
 * whose result sets supply voucher fields and line items, and substitutes those fields into
 * header, footer and table. replaceParameter does every substitution as plain text replacement of
 * lowercase "@key" tokens, so the templates must be valid JSON only after filling. The filled
 * strings are deserialized into the header, footer and table objects returned inside a
 * TextPrinting instance.
 */
using BelneRa.Models;
using System;
using Dapper;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using BelneRa.Helper;
using Newtonsoft.Json;
namespace BelneRa.DataAccessLayer
{
    public class PrintFormat
    {

        public dynamic getRawPrintFormat(string ConnStr, VoucherTypeEnum vtype, string vchrno, string division, string phiscalid, string vname, string title,string caption)
        {

            Dictionary<string, string> prm = new Dictionary<string, string>();
            int paperWidth = 0;

            string strHeader = "";
            string strFooter = "";
            TableText objTableText = null;
            string table = "";
            using (SqlConnection co = new SqlConnection(ConnStr))
            {
                TextPrinting objTextPrinting = new TextPrinting();
                // When no row matches the name, the templates stay empty and the paper width stays
                // 0.
                var row = co.Query("select * from printformat where vname=@vname", new { vname = vname }).FirstOrDefault();
                if (row != null)
                {
                    strHeader = row.header;
                    strFooter = row.footer;
                    paperWidth = row.paperwidth;
                    table = row.table;

                }
                // Company values are applied to the header only; footer and table receive just the
                // voucher values below.
                var param = setCompanyInfoParam(ConnStr);
               
                     param.Add("billtitle", title);

                strHeader = replaceParameter(strHeader, param);
                List<dynamic> id;
                SqlMapper.GridReader result = co.QueryMultiple("sp_getPrintFormat", new { vchrno = vchrno, division = division, phiscalid = phiscalid }, null, null, CommandType.StoredProcedure);
                if (result != null)
                {
                    // GridReader sets must be read in order, so the first set (one row of voucher
                    // fields) is read before the item set.
                    var param2 = (IDictionary<string, Object>)result.Read().FirstOrDefault();

                    id = result.Read().ToList();
                    // The third result set is read and discarded so the reader moves past it.
                    result.Read().ToList();
                    var keys = param2.Keys.ToArray();
                    
                        // The value at key position 11 of the first row's column order is the one
                        // spelled out in words, so the procedure's column order must not change.
                        var amountinwords = param2[keys[11]];
                        // The database function turns the number into words, and the result is
                        // wrapped as "Rs. ... only" under the "netamountinwords" key.
                        var amount = co.ExecuteScalar("SELECT dbo.Num_ToWords(@amountinwords)", new { amountinwords = amountinwords });

                        amount = "Rs. " + amount + " only";
                        param2.Add("netamountinwords", amount);
                    
                
                    param2.Add("copy_of_original", caption);
                    strHeader = replaceParameter(strHeader, param2);
                    strFooter = replaceParameter(strFooter, param2);
                    table = replaceParameter(table, param2);
                    if (!string.IsNullOrEmpty(table))
                    {
                        objTableText = JsonConvert.DeserializeObject<TableText>(table);
                        // Round-tripping the Dapper rows through JSON gives objects whose "sno"
                        // field can be read dynamically, and the items are sorted by it.
                        var orderitems = (from x in JsonConvert.DeserializeObject<List<dynamic>>(JsonConvert.SerializeObject(id)) orderby x.sno select x).ToList();
                        objTableText.gridData = orderitems;
                    }
                }
                objTextPrinting.paperwidth = paperWidth;
                objTextPrinting.header = JsonConvert.DeserializeObject<Header>(strHeader);
                objTextPrinting.footer = JsonConvert.DeserializeObject<Footer>(strFooter);
                objTextPrinting.table = objTableText;
                return objTextPrinting;
            }
        }

        private Dictionary<string, object> setCompanyInfoParam(string ConnStr)
        {
            Dictionary<string, object> paramList = new Dictionary<string, object>();
            Company comp = GetCompany(ConnStr);

            paramList.Add("company", comp.NAME);
            paramList.Add("Address", comp.ADDRESS);
            paramList.Add("telA", comp.TELA);
            paramList.Add("telB", comp.TELB);
            paramList.Add("VAT", "VAT No. : " + comp.VAT);
            paramList.Add("email", comp.EMAIL);
            paramList.Add("website", comp.WEBSITE);
            paramList.Add("fax", comp.FAX);
            paramList.Add("fiscalyear", comp.PhiscalID);
            return paramList;
        }

        /// <summary>
        /// For a branch user, company details are replaced by the division row for the user's
        /// company id. Several values carry fixed label prefixes such as "Mobile: " and "Vat No: ".
        /// </summary>
        private Dictionary<string, object> setCompanyInfoParam(ConnectingUser connectingUser)
        {
            using (SqlConnection co = new SqlConnection(connectingUser.userConnectionString))
            {
                Company comp = co.Query<Company>(@"select DV.BRANCHNAME, DV.PARTYID PARTYAC, COMPANY.*,state_master.statename as STATENAME FROM COMPANY left join state_master on company.state=state_master.statecode
                                                            left join DIVISION dv on dv.INITIAL = company.INITIAL").FirstOrDefault();
                if (connectingUser.userProfile.CompanyInfo.ISBRANCH == 1)
                {
                    comp = co.QueryFirstOrDefault<Company>(@"SELECT 1 AS ISBRANCH, D.BRANCHNAME, D.PARTYID PARTYAC, isnull(D.TYPE, 0) TYPE,D.INITIAL, D.NAME, D.COMADD ADDRESS, D.TELA, D.TELB, C.FAX, C.VAT, D.EMAIL, C.WEBSITE, C.FBDATE, C.FEDATE, C.PhiscalID, D.COMID COMPANYID,
                                                                 D.ID ORG_TYPE, C.STATE, D.ADDRESS2, C.GSTNO, D.DISTRICT, D.CITY, D.CUSTOMERCODE, D.PINCODE, D.MERCHANTLEGALNAME, C.GSTTYPE, D.Declaration,D.CIN,D.BankName,D.AccountNo,D.IFSCCode,D.AcountHolder,D.BankBranch FROM DIVISION D, COMPANY C WHERE D.COMID = @COMID", new { COMID = connectingUser.userProfile.CompanyInfo.COMPANYID });
                }
                return new Dictionary<string, object>
                {
                    { "company", comp.NAME },
                    { "branch", comp.BRANCHNAME },
                    { "Address", comp.ADDRESS },
                    { "telA", comp.TELA },
                    { "telB", "Mobile: " + comp.TELB },
                    { "vatnocatpion", comp.VAT },
                    { "vat", "Vat No: " + comp.GSTNO },
                    { "PAN", "PAN No: " + comp.VAT },
                    { "email", comp.EMAIL },
                    { "website", comp.WEBSITE },
                    { "fax", comp.FAX },
                    { "fiscalyear", comp.PhiscalID },
                    { "declaration", comp.Declaration }
                };
            }
        }

        /// <summary>
        /// Returns the first company row with its state name, or null if the table is empty or the
        /// query throws.
        /// </summary>
        public Company GetCompany(string ConnectionString)
        {
            try
            {
                using (SqlConnection Con = new SqlConnection(ConnectionString))
                {
                    return Con.Query<Company>("select COMPANY.*,state_master.statename as STATENAME FROM COMPANY left join state_master on company.state=state_master.statecode").FirstOrDefault();
     }

            }
            catch (Exception)
            {

                return null;
            }
        }
        private String replaceParameter(String data, IDictionary<string, object> param)
        {

            var temp = "";
            foreach (var p in param.OrderByDescending(x => x.Key.Length)) 
            {
                if (p.Value != null)
                {
                    var key = "@" + (p.Key).ToLower();
                    // JsonConvert.ToString produces a quoted JSON string literal, and stripping
                    // the first and last characters keeps only the escaped content. A value such
                    // as He said "hi" therefore becomes He said \"hi\" and keeps the template
                    // parseable.
                    var val = JsonConvert.ToString(p.Value.ToString());
                    val = val.Substring(1, val.Length - 2);
                    temp = data.Replace(key, val);
                    data = temp;
                }
                else
                {
                    // A null value removes its placeholder entirely.
                    var key = "@" + (p.Key).ToLower();
                    var val = "";
                    temp = data.Replace(key, val);
                    data = temp;
                }
            }


            return temp;
        }
        /// <summary>
        /// Projects each data row onto the names in table.headercolumns, turning each value into a
        /// string and a null value into "". Header column names must be distinct because
        /// Dictionary.Add throws on a duplicate key.
        /// </summary>
        private object generateTable(dynamic data, dynamic table)
        {
            if (data == null)
            {
                return null;
            }
            if (table == null)
            {
                return null;
            }

            var dataset = new List<dynamic>();
            foreach (var item in data)
            {
                IDictionary<string, Object> dataItem = item;
                Dictionary<string, object> tableTempData1 = new Dictionary<string, object>();
                foreach (var row in table.headercolumns)
                {

                    tableTempData1.Add(row.name.ToString(), dataItem[row.name] != null ? dataItem[row.name].ToString() : "");
                }
                // Each projected row is wrapped in a MyDynObject before being added to the list
                // that is returned.
                var value = new MyDynObject(tableTempData1);
                dataset.Add(value);
                var valSerialized = JsonConvert.SerializeObject(dataset);
            }
            return dataset;
        }
    }
}
