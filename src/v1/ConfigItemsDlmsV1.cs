/*
 * Declares the settings pages of models 208 and 308 that have no parameters of their own. Every
 * constructor only calls Init with the page ID, then either a caption ID or -1, then true. The
 * order of constructor arguments is not the same for every class, so callers must match each
 * signature exactly.
 */
using ZALTETRA.Config;

namespace v1
{
    // страницы настроек моделей 208 и 308 без параметров: номер и заголовок, которые дает модель
    class CDTItem : ConfigItem { public CDTItem(int idItem, int captionID) { Init(idItem, captionID, true); } }
    /// <summary>
    /// Like most pages here, this one passes -1 instead of a caption ID to Init.
    /// </summary>
    class CTarifItem : ConfigItem { public CTarifItem(int idItem, int index) { Init(idItem, -1, true); } }
    class CActiveItem : ConfigItem { public CActiveItem(int idItem, int index) { Init(idItem, -1, true); } }
    /// <summary>
    /// Here the caption ID comes first, before the page ID, which is the opposite of CDTItem.
    /// </summary>
    class CDopTarifItem : ConfigItem { public CDopTarifItem(int captionID, int idItem, int index) { Init(idItem, captionID, true); } }
    class CTransfItem : ConfigItem { public CTransfItem(int idItem, int index) { Init(idItem, -1, true); } }
    class CControlItem : ConfigItem { public CControlItem(int idItem, int index) { Init(idItem, -1, true); } }
    class CPKEItem : ConfigItem { public CPKEItem(int idItem, int index) { Init(idItem, -1, true); } }
    class CCENItem : ConfigItem { public CCENItem(int idItem, int index) { Init(idItem, -1, true); } }
    class CPrfItem : ConfigItem { public CPrfItem(int idItem, int index) { Init(idItem, -1, true); } }
    /// <summary>
    /// As with CDopTarifItem, the caption ID is the first argument and the page ID the second.
    /// </summary>
    class CEventItem : ConfigItem { public CEventItem(int captionID, int idItem, int index) { Init(idItem, captionID, true); } }
    /// <summary>
    /// Here the caption ID is the last argument, after the page ID and the index.
    /// </summary>
    class CReleItemByIndex : ConfigItem { public CReleItemByIndex(int idItem, int index, int captionID) { Init(idItem, captionID, true); } }
    class CLimZoneItem_ : ConfigItem { public CLimZoneItem_(int idItem, int index) { Init(idItem, -1, true); } }
    /// <summary>
    /// These pages take only the page ID and always pass -1 as the caption.
    /// </summary>
    class CMigLimItem : ConfigItem { public CMigLimItem(int idItem) { Init(idItem, -1, true); } }
    class CEnLimItem : ConfigItem { public CEnLimItem(int idItem) { Init(idItem, -1, true); } }
    class CMinLimItem : ConfigItem { public CMinLimItem(int idItem) { Init(idItem, -1, true); } }
    class CProtItem : ConfigItem { public CProtItem(int idItem) { Init(idItem, -1, true); } }
    /// <summary>
    /// The caption ID is the third argument, after the page ID and the port number.
    /// </summary>
    class CPortItem : ConfigItem { public CPortItem(int idItem, int port, int captionID) { Init(idItem, captionID, true); } }
    class CWINItem : ConfigItem { public CWINItem(int idItem) { Init(idItem, -1, true); } }
    class CJKIItem : ConfigItem { public CJKIItem(int idItem) { Init(idItem, -1, true); } }
    class CBeepItem : ConfigItem { public CBeepItem(int idItem) { Init(idItem, -1, true); } }
    class CHCLItem : ConfigItem { public CHCLItem(int idItem) { Init(idItem, -1, true); } }
}
