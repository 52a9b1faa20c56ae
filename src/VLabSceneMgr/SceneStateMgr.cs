using System.Collections;
using RalvoRo;
using UnityEngine;

namespace VLabSceneMgr
{
    /// <summary>
    /// Runs the player's scene state (IScene): the state loads (its Unity scene, for those that have
    /// one), then builds its UI and world and starts; then it gets the frames. It is kept across
    /// scene loads.
    /// </summary>
    public class SceneStateMgr : MonoBehaviour
    {
        private IScene _current;
        private bool _started;

        void Awake()
        {
            DontDestroyOnLoad(gameObject);
        }

        public void SwitchScene(IScene scene)
        {
            _current = scene;
            _started = false;
            scene.PrepareLoad();
            StartCoroutine(Enter(scene));
        }

        private IEnumerator Enter(IScene scene)
        {
            yield return scene.Load();
            while (!scene.IsEnd())
            {
                yield return null;
            }
            scene.BuildUI();
            scene.BuildWorld();
            scene.Start();
            _started = true;
        }

        void Update()
        {
            if (_started)
            {
                _current.Update(Time.deltaTime);
            }
        }
    }
}
