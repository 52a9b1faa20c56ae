/*
 * Scene state for "PlayerLaunch". BuildUI opens FullScreenLauchWnd through VLabUIComponent, while
 * Load starts nothing and returns null.
 */
using System;
using System.Collections;
using UnityEngine.SceneManagement;
using RalvoRo.UI;

namespace RalvoRo
{
    public class PlayerLauchScene : IScene
    {
        public static string GetSceneName()
        {
            return "PlayerLaunch";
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
            // IsEnd is true only once the inherited async operation exists and is done, and Load
            // here does not set it up.
            return async != null && async.isDone;
        }

        public override void BuildUI()
        {
            SingletonBehaviour<VLabUIComponent>.Instance.OpenWnd<FullScreenLauchWnd>();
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
