/*
 * Carries what a voucher printout needs in one object: company heading fields, the main
 * transaction record, and its product and transaction line lists, all filled by callers.
 */
using System.Collections.Generic;

namespace BelneRa.BusinessModels
{
    public class ResultToPrint
    {
        public string COMPANYNAME { get; set; }
        public string COMPANYADDRESS { get; set; }
        public string TELA { get; set; }
        public string TELB { get; set; }
        public string VAT { get; set; }
        public string EMAIL { get; set; }
        public TTrnMain TRNMAIN { get; set; }
        public List<TTrnProd> TRNPRODLIST { get; set; }
        public List<TTrnTran> TRNTRANLIST { get; set; }

    }
}
