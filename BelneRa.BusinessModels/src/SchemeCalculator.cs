/*
 * Works out promotional discounts for bill lines and splits each line into discounted and
 * undiscounted parts. CalculateScheme and CalculateMemberScheme first load every line into items,
 * along with its schemes from SchemeAndDiscountDataAccess, and register each scheme once in
 * schemes. Lines are then grouped by Mcode and ItemDesc. CalculateDiscount applies the schemes in
 * list order to a fresh working copy, so earlier schemes use up quantity before later ones see it.
 * Each portion a scheme takes goes into discountedList, and leftovers are added after it.
 * CreateNewTrnProds turns each of those entries into a clone of the matching original line.
 * schemeSuffle re-runs CalculateDiscount with a new order, so it relies on a calculation having
 * run first. CalculateTotalScheme works separately, spreading one bill-level discount over the
 * lines.
 */
using BelneRa.Models;

namespace BelneRa.BusinessModels;

public class SchemeCalculator
{
    /// <summary>
    /// Holds one entry per Mcode and ItemDesc pair; CalculateDiscount copies it again before each
    /// run.
    /// </summary>
    private List<SchemeItem> GroupSumList;
    /// <summary>
    /// Working clones whose qty and indDiscount go down as schemes take units; entries that reach
    /// zero are removed.
    /// </summary>
    private List<SchemeItem> remainingList;
    /// <summary>
    /// Output rows: one for each portion a scheme took, followed by whatever was left in
    /// remainingList.
    /// </summary>
    private List<SchemeItem> discountedList;
    private SchemeAndDiscountDataAccess SchemeData;
    private List<SchemeItem> items;

    public List<SchemeDiscount> schemes { get; set; }

    private List<SchemeDetail> schemeDetails { get; set; }

    /// <summary>
    /// The original lines, used as templates when building the result.
    /// </summary>
    private List<TrnProd> TrnprodList;
    private List<TrnProd> TrnProdDiscountedList;

    public SchemeCalculator(SchemeAndDiscountDataAccess schemeData = null)
    {
        schemes = new List<SchemeDiscount>();
        items = new List<SchemeItem>();
        // A data-access object can be passed in; otherwise a default one is created.
        SchemeData = schemeData ?? new SchemeAndDiscountDataAccess();
        TrnprodList = new List<TrnProd>();
    }

    public List<TrnProd> CalculateMemberScheme(List<TrnProd> trnProds, int schemeid)
    {
        // Unlike CalculateScheme, this keeps a reference to the caller's list rather than copying
        // it, and it does not sort schemes by priority.
        TrnprodList = trnProds;
        items = new List<SchemeItem>();
        foreach (var trnProd in trnProds)
            AddItemMemberScheme(trnProd.MCODE, trnProd.RealQty, trnProd.RATE, trnProd.INDDISCOUNT, schemeid, trnProd.ITEMDESC);
        sumItemsinList();
        CalculateDiscount();
        return CreateNewTrnProds("loayal");
    }

    public List<TrnProd> CalculateScheme(List<TrnProd> trnProds)
    {
        TrnprodList = new List<TrnProd>(trnProds);
        items = new List<SchemeItem>();
        foreach (var trnProd in trnProds)
            AddItem(trnProd.MCODE, trnProd.RealQty, trnProd.RATE, trnProd.INDDISCOUNT, trnProd.ITEMDESC);
        sumItemsinList();
        // OrderBy is a stable sort, so schemes with lower priority values run first and equal
        // priorities keep their insertion order. The schemes list is not cleared between calls on
        // the same instance.
        schemes = schemes.OrderBy(x => x.priority).ToList();
        CalculateDiscount();
        return CreateNewTrnProds("scheme");
    }

    /// <summary>
    /// getMemberPoints returns at least two values, and the earned rate is the second divided by
    /// the first. For example, values 100 and 1 give 0.01 per unit, so a net amount of 2500 earns
    /// 25 points. When the second value is zero, PointEarned is left unchanged.
    /// </summary>
    public void CalculateMemberPoints(decimal netAmnt, Customer BillCustomer)
    {
        var point = SchemeData.getMemberPoints(BillCustomer.MemberScheme);
        var mpn = point[0];
        var mpr = point[1];
        if (mpr != 0)
        {
            var pointinrate = mpr / mpn;
            BillCustomer.PointEarned = netAmnt * pointinrate;
        }
    }

    public SchemeDetail CalculateTotalScheme(List<TrnProd> trnProds)
    {
        decimal disAmnt = 0;
        TrnprodList = trnProds;
        // Each line's net is its amount after individual discount, promotion and loyalty, and the
        // bill-level scheme is looked up on the sum of these.
        var totalPrice = TrnprodList.Sum(x => x.AMOUNT - x.INDDISCOUNT - x.PROMOTION - x.LOYALTY);
        var scheme = SchemeData.getTotalScheme(totalPrice);
        if (scheme == null) return scheme;
        // A null scheme or a gift-voucher scheme is returned without changing any line.
        if (!string.IsNullOrEmpty(scheme.GiftVoucher)) return scheme;
        // A percentage takes precedence over a fixed amount. For example, a total of 2000 at
        // DisRate 5 gives a discount of 100.
        if (scheme.DisRate > 0)
            disAmnt = totalPrice * scheme.DisRate / 100;
        else if (scheme.DisAmount > 0) disAmnt = scheme.DisAmount;

        foreach (var trnProd in trnProds)
        {
            var tp = trnProd.AMOUNT - trnProd.INDDISCOUNT - trnProd.PROMOTION - trnProd.LOYALTY;
            // Each line gets a pro-rata share, so with the figures above a line whose net is 500
            // receives 500 / 2000 * 100 = 25 as FLATDISCOUNT, replacing any earlier value.
            var dispAmnt = tp / totalPrice * disAmnt;
            trnProd.FLATDISCOUNT = dispAmnt;
            trnProd.SCHEMESAPPLIED = DiscountCalculator.GetSchemNames(trnProd, "total", "total");
        }

        return scheme;
    }

    private List<TrnProd> CreateNewTrnProds(string schemetype)
    {
        var trnProd = new List<TrnProd>();
        foreach (var disItem in discountedList)
        {
            // Grouping merged lines that share Mcode and ItemDesc, so the first such original line
            // is the template. One original line can therefore become several rows, one per
            // portion.
            var oldtrnProd =
                TrnprodList.Find(x => x.MCODE == disItem.Mcode && x.ITEMDESC == disItem.ItemDesc);
            if (oldtrnProd == null) continue;
            var newtrnprod = oldtrnProd.Clone() as TrnProd;

            newtrnprod.Quantity = disItem.qty;
            newtrnprod.RealQty = disItem.qty;
            
            newtrnprod.INDDISCOUNT = disItem.indDiscount;
            // The string "loayal" must match the one passed by CalculateMemberScheme; any other
            // value writes PROMOTION instead. Leftover rows carry a DiscountAmount of 0.
            if (schemetype == "loayal") newtrnprod.LOYALTY = disItem.DiscountAmount;
            else newtrnprod.PROMOTION = disItem.DiscountAmount;
            // AMOUNT is recomputed from the split quantity, so the rows for one item add back up
            // to its total quantity times RATE.
            newtrnprod.AMOUNT = disItem.qty * newtrnprod.RATE;
            newtrnprod.IndividualDiscount = new Discount { DiscountAmount = disItem.indDiscount };

            trnProd.Add(newtrnprod);
            newtrnprod.SCHEMESAPPLIED =
                DiscountCalculator.GetSchemNames(newtrnprod, disItem.SchemeName, schemetype);
        }

        return trnProd;
    }

    private List<TrnProd> CreateNewMemberTrnProds()
    {
        // Shares the total loyalty discount out by each line's share of AMOUNT. For example, a
        // line worth 250 of a 1000 total receives a quarter of a loyalty total of 40, which is 10.
        var totalLoyalty = discountedList.Sum(x => x.DiscountAmount);
        var totalAmount = TrnprodList.Sum(x => x.AMOUNT);
        var trnProd = new List<TrnProd>();
        foreach (var oldtrnprod in TrnprodList)
        {
            var perAmount = oldtrnprod.AMOUNT / totalAmount;
            var newLoyalty = perAmount * totalLoyalty;
            var newtrnProd = oldtrnprod.Clone() as TrnProd;
            newtrnProd.LOYALTY = newLoyalty;
            trnProd.Add(newtrnProd);
        }

        return trnProd;
    }

    private void AddItem(string mcode, decimal qty, decimal rate, decimal indDiscount, string ItemDesc)
    {
        var item = new SchemeItem(mcode, qty, rate, indDiscount, ItemDesc);
        // Every scheme the data layer returns for this Mcode is registered through AddScheme.
        item.schemes = SchemeData.getSchemes(mcode);
        items.Add(item);
        foreach (var cscheme in item.schemes) AddScheme(cscheme);
    }

    private void AddItemMemberScheme(string mcode, decimal qty, decimal rate, decimal indDiscount, int schemeid,
        string ItemDesc)
    {
        var item = new SchemeItem(mcode, qty, rate, indDiscount, ItemDesc);
        item.schemes = SchemeData.getSchemes(mcode);
        // Only the requested scheme id is kept, so only that scheme can apply.
        item.schemes.RemoveAll(x => x.schemeId != schemeid);
        items.Add(item);
        foreach (var cscheme in item.schemes) AddScheme(cscheme);
    }

    private void AddItemTotalScheme(string mcode, decimal qty, decimal rate, decimal indDiscount, string ItemDesc)
    {
        var item = new SchemeItem(mcode, qty, rate, indDiscount, ItemDesc);
        items.Add(item);
    }

    private void sumItemsinList()
    {
        // Quantity and individual discount are summed per group, but rate is a plain average that
        // ignores quantity. For example, lines at 10 and 12 give 11. The schemes list comes from
        // the first item with the same Mcode, whatever its ItemDesc.
        var query = from item in items
            group item by new { item.Mcode, item.ItemDesc }
            into itmGroup
            select new SchemeItem
            {
                Mcode = itmGroup.Key.Mcode,
                ItemDesc = itmGroup.Key.ItemDesc,
                qty = itmGroup.Sum(x => x.qty),
                indDiscount = itmGroup.Sum(x => x.indDiscount),
                rate = itmGroup.Average(x => x.rate),
                schemes = items.Find(itm => itm.Mcode == itmGroup.Key.Mcode).schemes
            };
        GroupSumList = query.ToList();
        // Clone is a memberwise copy, so qty changes on the working copy do not touch
        // GroupSumList, while the schemes list is shared.
        remainingList = new List<SchemeItem>(GroupSumList.Select(x => x.Clone() as SchemeItem).ToList());
    }

    private void AddScheme(SchemeDiscount cscheme)
    {
        // Scheme detail is fetched only the first time a schemeId and Mcode pair appears; later
        // duplicates are ignored.
        if (!schemes.Any(x => x.schemeId == cscheme.schemeId && x.Mcode == cscheme.Mcode))
        {
            cscheme.schemeDetail = SchemeData.getSchemDetails(cscheme);
            schemes.Add(cscheme);
        }
    }

    private void CalculateDiscount()
    {
        // For schemes typed exactly "combo", any item that meets some detail's DisQty marks the
        // scheme, and every marked scheme is removed below.
        foreach (var schem in schemes.Where(x => x.schemeType == "combo").ToList())
            foreach (var detailItm in schem.schemeDetail)
                if (items.Any(x => x.Mcode == detailItm.Mcode && x.qty >= detailItm.DisQty))
                    schem.isNotPresentInList = true;


        schemes.RemoveAll(x => x.isNotPresentInList);
        // A fresh copy means each run, including one from schemeSuffle, starts from the full
        // grouped quantities.
        remainingList = new List<SchemeItem>(GroupSumList.Select(x => x.Clone() as SchemeItem));
 
        discountedList = new List<SchemeItem>();
     
        foreach (var scheme in schemes) getDiscount(scheme);
        // Whatever no scheme used is added without a discount, so no quantity is lost from the
        // result.
        discountedList.AddRange(remainingList);
    }

    private void getDiscount(SchemeDiscount scheme)
    {
        // The match is case-sensitive; a scheme type not listed here adds nothing.
        switch (scheme.schemeType)
        {
            case "Combo":
                getComboFromList(scheme);

                break;
            case "Mcode":
            case "Mgroup":
            case "Parent":
            case "Discount":
                getDiscocuntFromList(scheme);

                break;
            case "Bulk":
                getBulkFromList(scheme);

                break;
            case "AnyItems":
                getisAnyFromList(scheme);

                break;
        }
    }

    /// <summary>
    /// The number of complete sets is the lowest of trunc(qty / DisQty) across all components, and
    /// a missing component makes it 0. For example, A with 7 units at DisQty 2 gives 3, and B with
    /// 5 units at DisQty 1 gives 5, so 3 sets are made: A gives up 6 units and B gives up 3.
    /// </summary>
    private void getComboFromList(SchemeDiscount scheme)
    {
        // Starting very high lets the first component's count always replace it.
        decimal MinQty = 100000000; // an unrealistically large minimum comboQty
        foreach (var schemeitm in scheme.schemeDetail)
        {
            var itm = remainingList.Find(x => x.Mcode == schemeitm.Mcode);
            if (itm == null)
            {
                MinQty = 0;
                break;
            }

            var itmComboQty = Math.Truncate(itm.qty / schemeitm.DisQty);
            if (itmComboQty < MinQty) MinQty = itmComboQty;
        }

        if (MinQty > 0)
            foreach (var itmFromSchem in scheme.schemeDetail)
            {
                var remitm = remainingList.Find(x => x.Mcode == itmFromSchem.Mcode);
                // This is the individual discount per unit. A percentage applies to the rate after
                // that discount, while a fixed amount applies per unit taken.
                var indDiscAmnt = remitm.indDiscount / remitm.qty;
                var actualItmQty = MinQty * itmFromSchem.DisQty;
                var actualIndDiscAmnt = indDiscAmnt * actualItmQty;
                decimal discountedAmnt;

                if (itmFromSchem.DisRate > 0)
                    discountedAmnt = (remitm.rate - indDiscAmnt) * (itmFromSchem.DisRate / 100) * actualItmQty;
                else
                    discountedAmnt = itmFromSchem.DisAmount * actualItmQty;

                discountedList.Add(new SchemeItem
                {
                    Mcode = remitm.Mcode,
                    rate = remitm.rate,
                    indDiscount = actualIndDiscAmnt,
                    schemeId = scheme.schemeId,
                    qty = actualItmQty,
                    DiscountAmount = discountedAmnt,
                    SchemeDisRate = itmFromSchem.DisRate,
                    SchemeDisAmount = itmFromSchem.DisAmount,
                    SchemeName = scheme.SchemeName,
                    ItemDesc = remitm.ItemDesc
                });
                remitm.qty -= actualItmQty;
                // The individual discount is rescaled to the remaining quantity, so the per-unit
                // figure stays the same.
                remitm.indDiscount = remitm.qty * indDiscAmnt;
            }

        remainingList.RemoveAll(x => x.qty == 0);
    }

    /// <summary>
    /// Each detail takes whole multiples of DisQty for its Mcode. A percentage applies to every
    /// unit taken, but a fixed amount is given once per block, not per unit. For example, 7 units
    /// at DisQty 3 make 2 blocks (6 units), so DisAmount 10 gives 20 and 1 unit is left.
    /// </summary>
    private void getBulkFromList(SchemeDiscount scheme)
    {
        foreach (var schemeItm in scheme.schemeDetail)
        {
            // Only an item holding at least one full block is matched.
            var itm = remainingList.Find(x => x.Mcode == schemeItm.Mcode && x.qty >= schemeItm.DisQty);
            if (itm != null)
            {
                var schemeqty = Math.Truncate(itm.qty / schemeItm.DisQty);
                var itmindDiscAmnt = itm.indDiscount / itm.qty;
                if (schemeqty > 0)
                {
                    var itmqty = schemeqty * schemeItm.DisQty;
                    var itmindDiscount = itmindDiscAmnt * itmqty;
                    decimal itmdiscountedamount;

                    if (schemeItm.DisRate > 0)
                        itmdiscountedamount = (itm.rate - itmindDiscAmnt) * (schemeItm.DisRate / 100) * itmqty;
                    else itmdiscountedamount = schemeItm.DisAmount * schemeqty;

                    discountedList.Add(new SchemeItem
                    {
                        Mcode = itm.Mcode,
                        rate = itm.rate,
                        indDiscount = itmindDiscount,
                        schemeId = scheme.schemeId,
                        qty = itmqty,
                        DiscountAmount = itmdiscountedamount,
                        SchemeDisRate = schemeItm.DisRate,
                        SchemeDisAmount = schemeItm.DisAmount,
                        SchemeName = scheme.schemeType,
                        ItemDesc = itm.ItemDesc
                    });
                    itm.qty -= itmqty;
                    itm.indDiscount = itmindDiscAmnt * itm.qty;
                    remainingList.RemoveAll(x => x.qty == 0);
                }
            }
        }
    }

    /// <summary>
    /// Discount-type schemes take the whole remaining quantity of each item that has a detail for
    /// its Mcode and that carries this scheme id.
    /// </summary>
    private void getDiscocuntFromList(SchemeDiscount scheme)
    {
        foreach (var qitem in remainingList)
        {
            var schemedis = scheme.schemeDetail.FirstOrDefault(x => x.Mcode == qitem.Mcode);
            if (schemedis != null)
                if (qitem.schemes.Any(x => x.schemeId == scheme.schemeId))
                    if (qitem.qty > 0)
                    {
                        var itmqty = qitem.qty;
                        var itmindDiscAmnt = qitem.indDiscount / qitem.qty;
                        var itmindDiscount = itmindDiscAmnt * itmqty;

                        decimal itmdiscountedamount;
                        if (schemedis.DisRate > 0)
                            itmdiscountedamount = (qitem.rate - itmindDiscAmnt) * (schemedis.DisRate / 100) * itmqty;
                        else itmdiscountedamount = schemedis.DisAmount * itmqty;

                        discountedList.Add(new SchemeItem
                        {
                            Mcode = qitem.Mcode,
                            rate = qitem.rate,
                            indDiscount = itmindDiscount,
                            DiscountAmount = itmdiscountedamount,
                            schemeId = scheme.schemeId,
                            qty = qitem.qty,
                            SchemeDisRate = schemedis.DisRate,
                            SchemeDisAmount = schemedis.DisAmount,
                            SchemeName = scheme.schemeType,
                            ItemDesc = qitem.ItemDesc
                        });
                        // Inside the loop only qty is zeroed; the removal waits until after the
                        // loop because changing the list during foreach would throw.
                        qitem.qty = 0;
                    }
        }

        remainingList.RemoveAll(x => x.qty == 0);
    }

    /// <summary>
    /// The items listed in the detail form one pool, and a set needs MinQty units drawn from any of
    /// them. A single item holding MinQty or more gives whole multiples on its own. Otherwise items
    /// build up until one of them completes the set: that item gives only the units still needed,
    /// and the earlier items give everything they hold. A fixed SchemeDisAmount is spread at
    /// SchemeDisAmount / MinQty per unit. For example, with MinQty 5 and amount 50, A with 2 units
    /// and B with 4 units give B 3 units at 30 and A 2 units at 20, leaving 1 unit of B.
    /// </summary>
    private void getisAnyFromList(SchemeDiscount scheme)
    {
        var matchItems = new List<SchemeItem>();
        foreach (var schemeItm in scheme.schemeDetail)
        {
            var itm = remainingList.Find(x => x.Mcode == schemeItm.Mcode && x.qty > 0);
            if (itm != null) matchItems.Add(itm);
        }

        // This check also ends the recursion once the pool holds fewer than MinQty units.
        if (matchItems.Sum(x => x.qty) < scheme.MinQty) return;
        decimal QtyAdded = 0;
        var remaining = new List<SchemeItem>();
        foreach (var itm in matchItems)
            if (QtyAdded > 0)
            {
                if (QtyAdded + itm.qty >= scheme.MinQty)
                {
                    var FilledQty = scheme.MinQty - QtyAdded;
                    var indDiscount1 = itm.indDiscount / itm.qty;
                    var indDiscnt1 = indDiscount1 * FilledQty;
                    decimal disCntAmnt1;
                    if (scheme.SchemeDisRate > 0)
                        disCntAmnt1 = (itm.rate - indDiscount1) * (scheme.SchemeDisRate / 100) * FilledQty;
                    else disCntAmnt1 = scheme.SchemeDisAmount / scheme.MinQty * FilledQty;

                    discountedList.Add(new SchemeItem
                    {
                        Mcode = itm.Mcode,
                        rate = itm.rate,
                        indDiscount = indDiscnt1,
                        DiscountAmount = disCntAmnt1,
                        schemeId = scheme.schemeId,
                        SchemeDisRate = scheme.SchemeDisRate,
                        qty = FilledQty,
                        SchemeDisAmount =
                            scheme.SchemeDisAmount,
                        SchemeName = scheme.SchemeName,
                        ItemDesc = itm.ItemDesc
                    });
                    itm.qty -= FilledQty;
                    itm.indDiscount = indDiscount1 * itm.qty;

                    foreach (var itm1 in remaining)
                    {
                        if (itm1.qty == 0) continue;
                        FilledQty = itm1.qty;
                        var inDiscount2 = itm1.indDiscount / itm1.qty;
                        var indDiscnt2 = inDiscount2 * FilledQty;
                        decimal disCntAmnt2;
                        if (scheme.SchemeDisRate > 0)
                            disCntAmnt2 = (itm1.rate - inDiscount2) * (scheme.SchemeDisRate / 100) * FilledQty;
                        else disCntAmnt2 = scheme.SchemeDisAmount / scheme.MinQty * FilledQty;
                        discountedList.Add(new SchemeItem
                        {
                            Mcode = itm1.Mcode,
                            rate = itm1.rate,
                            indDiscount = indDiscnt2,
                            DiscountAmount = disCntAmnt2,
                            schemeId = scheme.schemeId,
                            qty = itm1.qty,
                            SchemeDisAmount = scheme.SchemeDisAmount,
                            SchemeDisRate = scheme.SchemeDisRate,
                            SchemeName = scheme.SchemeName,
                            ItemDesc = itm1.ItemDesc
                        });
                        itm1.qty = 0;
                    }

                    remainingList.RemoveAll(x => x.qty == 0);
                    // Each call runs again on the reduced pool, so sets keep being taken until
                    // fewer than MinQty units remain; this pass's QtyAdded and remaining are spent.
                    getisAnyFromList(scheme);
                    return;
                }

                remaining.Add(itm);
                QtyAdded += itm.qty;
            }
            else
            {
                if (itm.qty >= scheme.MinQty)
                {
                    // A MinQty of zero stops here before it can be used as a divisor.
                    if (scheme.MinQty == 0) break;
                    var schemeqty = Math.Truncate(itm.qty / scheme.MinQty);
                    var itmQty = scheme.MinQty * schemeqty;
                    var indDiscount = itm.indDiscount / itm.qty;
                    var indDiscnt = indDiscount * itmQty;
                    decimal disCntAmnt;
                    if (scheme.SchemeDisRate > 0)
                        disCntAmnt = (itm.rate - indDiscount) * (scheme.SchemeDisRate / 100) * itmQty;
                    else disCntAmnt = scheme.SchemeDisAmount * schemeqty;

                    discountedList.Add(new SchemeItem
                    {
                        Mcode = itm.Mcode,
                        rate = itm.rate,
                        indDiscount = indDiscnt,
                        DiscountAmount = disCntAmnt,
                        schemeId = scheme.schemeId,
                        qty = itmQty,
                        SchemeDisRate = scheme.SchemeDisRate,
                        SchemeDisAmount = scheme.SchemeDisAmount,
                        SchemeName = scheme.schemeType,
                        ItemDesc = itm.ItemDesc
                    });
                    itm.qty -= itmQty;
                    itm.indDiscount = indDiscount * itm.qty;
                    remainingList.RemoveAll(x => x.qty == 0);
                    // The recursive call takes further sets from the reduced pool.
                    getisAnyFromList(scheme);
                    continue;
                }

                remaining.Add(itm);
                // The first item that falls short starts the running total.
                QtyAdded = itm.qty;
            }
    }

    /// <summary>
    /// Each value is an index into the current schemes list. Those schemes move, as clones, to the
    /// front in the given order, and the rest follow in their existing order. An index out of range
    /// throws. Removal matches by schemeId, so every entry with that id is dropped and only its
    /// clone remains.
    /// </summary>
    public void schemeSuffle(int[] sequences)
    {
        var sortedschemelist = new List<SchemeDiscount>();
        foreach (var seq in sequences) sortedschemelist.Add(schemes[seq].Clone() as SchemeDiscount);

        foreach (var sch in sortedschemelist) schemes.RemoveAll(x => x.schemeId == sch.schemeId);


        sortedschemelist.AddRange(schemes);
        schemes = new List<SchemeDiscount>(sortedschemelist);
        CalculateDiscount();
    }
}

// Event annoucements
public class SchemeAddEventArg : EventArgs
{
    /// <summary>
    /// Carries the scheme passed to it for SchemeAddHanddler subscribers.
    /// </summary>
    public SchemeAddEventArg(SchemeDiscount newscheme)
    {
        scheme = newscheme;
    }

    public SchemeDiscount scheme { get; set; }
}

/// <summary>
/// One rule row of a scheme. Where both are set, DisRate takes precedence over DisAmount in every
/// calculation here.
/// </summary>
public class SchemeDetail
{
    public int schemeId { get; set; }
    public string Mcode { get; set; }
    public decimal DisQty { get; set; }
    public decimal DisRate { get; set; }
    public decimal DisAmount { get; set; }
    public decimal GreaterThan { get; set; }
    public decimal LessThan { get; set; }
    public string GiftVoucher { get; set; }
    public string SchemeName { get; set; }
}

public class SchemeDiscount : ICloneable
{
    public int schemeId { get; set; }
    public string schemeType { get; set; }
    public int priority { get; set; }
    public List<SchemeDetail> schemeDetail { get; set; }
    /// <summary>
    /// Set by CalculateDiscount; schemes with this flag are removed from the list before discounts
    /// are applied.
    /// </summary>
    public bool isNotPresentInList { get; set; } = false;
    /// <summary>
    /// The set size used by the AnyItems type.
    /// </summary>
    public int MinQty { get; set; }
    public decimal SchemeDisRate { get; set; }
    public decimal SchemeDisAmount { get; set; }
    public string SchemeName { get; set; }
    public string Mcode { get; set; }
    public string ComboId { get; set; }

    /// <summary>
    /// A memberwise clone, so the copy shares the schemeDetail list with the original.
    /// </summary>
    public object Clone()
    {
        return MemberwiseClone();
    }
}

/// <summary>
/// A grouped or split quantity of one item as it moves through the calculation. Clone copies member
/// by member, so clones share the schemes list.
/// </summary>
public class SchemeItem : ICloneable
{
    public SchemeItem()
    {
    }

    public SchemeItem(string mcode, decimal qty, decimal rate, decimal indDis, string ItemDesc)
    {
        Mcode = mcode;
        this.qty = qty;
        this.rate = rate;
        indDiscount = indDis;
        this.ItemDesc = ItemDesc;
    }

    public string ItemDesc { get; set; }
    public string Mcode { get; set; }
    public decimal qty { get; set; }
    public decimal rate { get; set; }
    public decimal indDiscount { get; set; }
    public decimal DiscountAmount { get; set; }
    public int schemeId { get; set; }
    public decimal SchemeDisRate { get; set; }
    public decimal SchemeDisAmount { get; set; }
    public string replacedMcode { get; set; }
    public List<SchemeDiscount> schemes { get; set; }
    public string SchemeName { get; set; }
    public decimal MinQty { get; set; }
    public string SchemeType { get; set; }

    public int priority { get; set; }

    public event EventHandler<SchemeAddEventArg> SchemeAddHanddler;

    //basic Event Handler
    public void OnSchemeAdded(SchemeAddEventArg schemeArg)
    {
        // Copying the delegate to a local keeps it fixed between the null check and the call. The
        // event is raised with a null sender.
        EventHandler<SchemeAddEventArg> handler = SchemeAddHanddler;
        if (handler != null && schemeArg != null) handler(null, schemeArg);
    }

    public object Clone()
    {
        return MemberwiseClone();
    }
}
