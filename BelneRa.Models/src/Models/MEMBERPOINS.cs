/*
 * Plain data shapes for member points: a grade-point record per voucher, grade thresholds, a
 * message record with sync counters, and two message body shapes. MEMBERPOINS itself declares no
 * members.
 */
using System;

namespace BelneRa.Models.Models
{
    public class MEMBERPOINS
    {
    }

    public class MemberGradePoints
    {
        public string VCHRNO { get; set; }
        public string DIVISION { get; set; }
        public string MEMBERID { get; set; }
        /// <summary>
        /// AMOUNT is decimal while MEMTOTPOINT is double, so mixing them in arithmetic needs an
        /// explicit cast.
        /// </summary>
        public decimal AMOUNT { get; set; }
        public double MEMTOTPOINT { get; set; }
        public string REMARKS { get; set; }
        public string PHISCALID { get; set; }
        /// <summary>
        /// STAMP is a string here, unlike TRNDATE, so no date parsing or checking happens on
        /// assignment.
        /// </summary>
        public string STAMP { get; set; }
        public int MEMREDEEMPOINT { get; set; }
        public DateTime TRNDATE { get; set; }
        public string COMPANYID { get; set; }
        // The column COMPANY of MEMGRADETRAN, read by ReturnMembershipPoint, is the COMPANYID its insert binds.
        public string COMPANY { get { return COMPANYID; } set { COMPANYID = value; } }
        public string MCAT { get; set; }
        public int REFER_MODE { get; set; }
        public bool IsReferMode { get; set; }
    }

    public class MemberGrade
    {
        public string SCHEMEID { get; set; }
        public decimal GRADEVALUE { get; set; }
        public string PHISCALID { get; set; }
        public int GRADEPOINT { get; set; }
        public string MCAT { get; set; }
    }

    public class MemberPointMessage
    {
        public int MessageId { get; set; }
        public string MemId { get; set; }
        public string Type { get; set; }
        public string MessageHeader { get; set; }
        /// <summary>
        /// Typed object, so it can hold any body shape, such as MemPointMessageBody or
        /// MemPointMessageBody1. Readers must cast or inspect it before use.
        /// </summary>
        public object MessageBody { get; set; }
        public DateTime ExpiryDate { get; set; }
        public int RecheckInterval { get; set; }
        public string LastCheckTime { get; set; }
        public int MaxCheckSync { get; set; }
        public int SyncCount { get; set; }
        public int MessageStatus { get; set; }
    }

    public class MemPointMessageBody
    {
        public string vchrno { get; set; }
        public string fiscalid { get; set; }
        public string division { get; set; }
        public double pointsGained { get; set; }
        public decimal billamnt { get; set; }
    }

    /// <summary>
    /// Repeats the first three members of MemPointMessageBody, without pointsGained and billamnt.
    /// </summary>
    public class MemPointMessageBody1
    {
        public string vchrno { get; set; }
        public string fiscalid { get; set; }
        public string division { get; set; }
    }
}
