/*
 * Scene state for the "Launch" scene. Load starts nothing and returns null, and BuildUI
 * re-activates the existing FullScreenLauchWnd instance when there is one.
 */
using System;
using System.Collections;
using UnityEngine.SceneManagement;
using RalvoRo.UI;

namespace RalvoRo
{
    public class LauchScene : IScene
    {
        public static string GetSceneName()
        {
            return "Launch";
        }

        public override IEnumerator Load()
        {
            return null;
        }

        public override void PrepareLoad()
        {
        }

        public override void Clear()
        {
        }

        public override Boolean IsEnd()
        {
            // IsEnd is true only after the inherited async operation has been assigned and has
            // finished, and Load here does not assign it.
            return async != null && async.isDone;
        }

        public override void BuildUI()
        {
            if (null != FullScreenLauchWnd.Instance)
            {
                FullScreenLauchWnd.Instance.gameObject.SetActive(true);
            }
        }

        public override void BuildWorld()
        {
        }

        public override void Start()
        {
        }

        public override void Update(float deltaTime)
        {
        }

        public override void LateUpdate(float deltaTime)
        {
        }

        public override void FixedUpdate(float deltaTime)
        {
        }

        public override void OnMouseDown(SceneObj objScene)
        {
        }

        public override void OnMouseUp(SceneObj objScene)
        {
        }
    }
}
