/*
 * A cash denomination line whose AMOUNT follows its QTY. The constructor subscribes the object to
 * its own PropertyChanged event. When a QTY change arrives there, AMOUNT is set to BASEVALUE times
 * QTY. The same type also acts as a container: DenoList, created empty by the constructor, holds
 * child Denomination lines.
 */
using System;
using System.Collections.ObjectModel;

namespace BelneRa.Models
{
    public class Denomination : BaseModel
    {
        string _UserID;
        DateTime _TranDate;
        string _TerminalId;
        int _SessionId;
        string _DenominationName;
        int _Qty;
        double _BaseValue;
        double _Amount;
        ObservableCollection<Denomination> _DenoList;

        public string USERID
        {
            get { return _UserID; }
            set
            {
                _UserID = value;
                OnPropertyChanged("USERID");
            }
        }
        public DateTime TRNDATE
        {
            get { return _TranDate; }
            set
            {
                _TranDate = value;
                OnPropertyChanged("TRNDATE");
            }
        }
        public string TERMINALID
        {
            get { return _TerminalId; }
            set
            {
                _TerminalId = value;
                OnPropertyChanged("TERMINALID");
            }
        }
        public int SESSIONID
        {
            get { return _SessionId; }
            set
            {
                _SessionId = value;
                OnPropertyChanged("SESSIONID");
            }
        }
        public string DENO_NAME
        {
            get { return _DenominationName; }
            set
            {
                _DenominationName = value;
                OnPropertyChanged("DENO_NAME");
            }
        }
        public int QTY
        {
            get { return _Qty; }
            set
            {
                _Qty = value;
                OnPropertyChanged("QTY");
            }
        }
        /// <summary>
        /// Changing BASEVALUE alone does not update AMOUNT. For example, with BASEVALUE 500 and QTY
        /// 3, AMOUNT is 1500. Setting BASEVALUE to 1000 leaves AMOUNT at 1500 until QTY is set
        /// again.
        /// </summary>
        public double BASEVALUE
        {
            get { return _BaseValue; }
            set
            {
                _BaseValue = value;
                OnPropertyChanged("BASEVALUE");
            }
        }
        public double AMOUNT
        {
            get { return _Amount; }
            set
            {
                _Amount = value;
                OnPropertyChanged("AMOUNT");
            }
        }
        /// <summary>
        /// DIVISION and PhiscalID are auto-properties and send no change notice.
        /// </summary>
        public string DIVISION { get; set; }
        public string PhiscalID { get; set; }
        public ObservableCollection<Denomination> DenoList
        {
            get
            {
                return _DenoList;
            }
            set
            {
                _DenoList = value;
                OnPropertyChanged("DenoList");
            }
        }
        /// <summary>
        /// DenoList is assigned through its setter, so its notice goes out before the handler below
        /// is subscribed; the handler would ignore that name anyway.
        /// </summary>
        public Denomination()
        {
            DenoList = new ObservableCollection<Denomination>();
            this.PropertyChanged += Denomination_PropertyChanged;
        }

        /// <summary>
        /// The int QTY is widened to double for the product. The AMOUNT setter's own notice comes
        /// back here but fails the QTY test, so it does not loop. Any AMOUNT set directly is
        /// overwritten at the next QTY change.
        /// </summary>
        private void Denomination_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "QTY")
            {
                this.AMOUNT = this.BASEVALUE * this.QTY;
            }

        }
    }
}
