using UnityEngine;

namespace RalvoRo
{
    /// <summary>
    /// The category panel beside the equipment list: a button a subject and a button a category of the category
    /// UI config; a category click tells OnCategorySelected the subject and the category.
    /// </summary>
    public class EquipmentsCategoryPanel : MonoBehaviour
    {
        public struct CategorySelectedStruct
        {
            public EquipmentsCategoryUIHelper.Subject subject;
            public EquipmentsCategoryUIHelper.Category category;
        }

        [SerializeField]
        private EquipmentsCategoryLevel1Button _subjectButton;

        [SerializeField]
        private EquipmentsCategoryLevel2Button _categoryButton;

        public CommonEvent1<CategorySelectedStruct> OnCategorySelected = new CommonEvent1<CategorySelectedStruct>();

        void Start()
        {
            EquipmentsCategoryUIHelper.EquipmentsCategoryUI config = EquipmentsCategoryUIHelper.Instance.EquipmentsCategories;
            if (config == null || config.Subjects == null)
            {
                return;
            }
            foreach (EquipmentsCategoryUIHelper.Subject subject in config.Subjects)
            {
                Instantiate(_subjectButton, _subjectButton.transform.parent).Subject = subject;
                if (subject.Categories == null)
                {
                    continue;
                }
                foreach (EquipmentsCategoryUIHelper.Category category in subject.Categories)
                {
                    EquipmentsCategoryLevel2Button button = Instantiate(_categoryButton, _categoryButton.transform.parent);
                    button.Category = category;
                    button.buttonClickEvent.AddListener(c => OnCategorySelected.Invoke(new CategorySelectedStruct { subject = subject, category = c }));
                }
            }
        }

        public void OnEquipmentsLeftPanelClose()
        {
            gameObject.SetActive(false);
        }
    }
}
