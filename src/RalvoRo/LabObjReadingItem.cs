/*
 * Holds a TextMeshPro value field and a legacy Text name field. As shown, SetData and SetTextColor
 * leave them untouched, and GetWidth returns 0.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace RalvoRo
{
    public class LabObjReadingItem : MonoBehaviour
    {
        [SerializeField]
        private TextMeshProUGUI _valueText;

        [SerializeField]
        private Text _nameText;


        public void SetData(string value, string name)
        {
           
        }

        public void SetData(string value)
        {
           
        }

        public float GetWidth()
        {
            return 0;
        }

        public void SetTextColor(Color color)
        {
          
        }
    }

}
