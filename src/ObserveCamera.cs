/*
 * While this camera renders, every other lab object is hidden so the observed object appears
 * alone. OnPreRender disables each enabled renderer under each active lab object except
 * observeEquipObject, and deactivates the "Laboratory" root. OnPostRender turns back on exactly
 * what was recorded in the two lists. The lists are cleared at the start of each pre-render, so
 * they only hold what the current frame changed.
 */
using System.Collections.Generic;
using UnityEngine;
using RalvoRo;

public class ObserveCamera : MonoBehaviour
{
    public GameObject observeEquipObject;

    List<Renderer> listRenderer = new List<Renderer>();
    List<GameObject> listGameObject = new List<GameObject>();

    /// <summary>
    /// Looked up by name once in Start; stays null if no such object exists then.
    /// </summary>
    private GameObject _laboraryGO;

    private void Start()
    {
        _laboraryGO = GameObject.Find("Laboratory");
    }

    private void OnPreRender()
    {
        listRenderer.Clear();
        listGameObject.Clear();
        if (observeEquipObject != null)
        {
            var labObjDict = Singleton<LabObjectManager>.Instance.GetLabObjDict();
            foreach (var labObjInfo in labObjDict)
            {
                var labObjstruct = labObjInfo.Value;
                GameObject labObj = labObjstruct.labObj;
                if (labObj == observeEquipObject)
                    continue;
                if (!labObj.activeSelf)
                    continue;
                Renderer[] renderers = labObj.GetComponentsInChildren<Renderer>();//貌似是非常耗性能的
                if (renderers != null)
                {
                    foreach (var renderer in renderers)
                    {
                        // Only renderers that were enabled are recorded. Renderers that were
                        // already off therefore stay off after OnPostRender.
                        if (renderer.enabled)
                        {
                            renderer.enabled = false;
                            listRenderer.Add(renderer);
                        }
                    }
                }
            }

            if (_laboraryGO != null && _laboraryGO.activeSelf)
            {
                _laboraryGO.SetActive(false);
                listGameObject.Add(_laboraryGO);
            }
        }
    }

    private void OnPostRender()
    {
        if (observeEquipObject != null)
        {
            foreach (var renderer in listRenderer)
            {
                renderer.enabled = true;
            }
            foreach (var labObj in listGameObject)
            {
                labObj.SetActive(true);
            }
        }
    }
}
