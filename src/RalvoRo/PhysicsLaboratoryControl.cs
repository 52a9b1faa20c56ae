using RalvoRo;
using UnityEngine;

namespace RalvoRo
{
    //仪表操作光源
    public class PhysicsLaboratoryControl : MonoBehaviour
    {
        [SerializeField]
        private GameObject _directionalLight;

        void Update()
        {

            // Both Ctrl and Alt must be held; either side of each counts.
            if ((Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl)) && (Input.GetKey(KeyCode.LeftAlt) || Input.GetKey(KeyCode.RightAlt)))
            {
                //快捷键Ctrl+Alt+I打开光源
                if (Input.GetKey(KeyCode.I))
                {
                    _directionalLight.SetActive(true);
                }

                //快捷键Ctrl+Alt+O关闭光源
                if (Input.GetKey(KeyCode.O))
                {
                    _directionalLight.SetActive(false);
                }
            }

        }
    }
}
