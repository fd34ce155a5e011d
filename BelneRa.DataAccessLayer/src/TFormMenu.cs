namespace BelneRa.DataAccessLayer
{
    /// <summary>
    /// An entry of the menu catalogue (FormMenu.MenuList, BillMenu.BillMenuList): a MENU /
    /// BILLINGMENU row. It is a FormMenu, which RefreshMenuTable relies on.
    /// </summary>
    public class TFormMenu : FormMenu
    {
    }
}
