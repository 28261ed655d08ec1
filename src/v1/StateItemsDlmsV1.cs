/*
 * Builds tree items for the device state section: each one is a page in SectionType.STATE that
 * carries the number the caller passes. StateItemDlmsV1.GetItem does all the work. Each of the
 * thirteen one-line classes below forwards to it unchanged, so for the same number every one of
 * them returns the same kind of item.
 */
using ZALTETRA;

namespace v1
{
    /// <summary>
    /// Страницы состояния прибора: пункт раздела STATE с номером, который дает модель.
    /// </summary>
    static class StateItemDlmsV1
    {
        public static TreeItem GetItem(int idItem)
        {
            TreeItem item = new TreeItem();
            // The number goes first and the fixed values -1 and true follow it. A new TreeItem is
            // created on each call, so two calls with the same number give two separate objects.
            item.Init(idItem, -1, true, ItemType.PAGE, SectionType.STATE);
            return item;
        }
    }

    /// <summary>
    /// The classes from here to the end of the file differ only in name. A change to
    /// StateItemDlmsV1.GetItem therefore changes the items that all of them return.
    /// </summary>
    static class StateItemDlmsV1State { public static TreeItem GetItem(int idItem) { return StateItemDlmsV1.GetItem(idItem); } }
    static class StateItemDlmsV1Rele { public static TreeItem GetItem(int idItem) { return StateItemDlmsV1.GetItem(idItem); } }
    static class StateItemDlmsV1Tarif { public static TreeItem GetItem(int idItem) { return StateItemDlmsV1.GetItem(idItem); } }
    static class StateItemDlmsV1Pur { public static TreeItem GetItem(int idItem) { return StateItemDlmsV1.GetItem(idItem); } }
    static class StateItemDlmsV1Event { public static TreeItem GetItem(int idItem) { return StateItemDlmsV1.GetItem(idItem); } }
    static class StateItemDlmsV1Cnt { public static TreeItem GetItem(int idItem) { return StateItemDlmsV1.GetItem(idItem); } }
    static class StateItemDlmsV1Ene { public static TreeItem GetItem(int idItem) { return StateItemDlmsV1.GetItem(idItem); } }
    static class StateItemDlmsV1Elpl { public static TreeItem GetItem(int idItem) { return StateItemDlmsV1.GetItem(idItem); } }
    static class StateItemDlmsV1Pke { public static TreeItem GetItem(int idItem) { return StateItemDlmsV1.GetItem(idItem); } }
    static class StateItemDlmsV1Symon { public static TreeItem GetItem(int idItem) { return StateItemDlmsV1.GetItem(idItem); } }
    static class StateItemDlmsV1Date { public static TreeItem GetItem(int idItem) { return StateItemDlmsV1.GetItem(idItem); } }
    static class StateItemDlmsV1ImpPered { public static TreeItem GetItem(int idItem) { return StateItemDlmsV1.GetItem(idItem); } }
    static class StateItemDlmsV1Vect { public static TreeItem GetItem(int idItem) { return StateItemDlmsV1.GetItem(idItem); } }
}
