using UnityEngine;

namespace RalvoRo
{
    /// <summary>
    /// The category panel beside the equipment list, hidden when the left panel closes;
    /// OnCategorySelected is its event of a chosen category.
    /// </summary>
    public class EquipmentsCategoryPanel : MonoBehaviour
    {
        public struct CategorySelectedStruct
        {
        }

        public CommonEvent1<CategorySelectedStruct> OnCategorySelected = new CommonEvent1<CategorySelectedStruct>();

        public void OnEquipmentsLeftPanelClose()
        {
            gameObject.SetActive(false);
        }
    }
}
