using System.Collections;
using RalvoRo;
using UnityEngine;

namespace VLabSceneMgr
{
    /// <summary>
    /// Runs the player's scene states (IScene): a state loads (its Unity scene, for those that have
    /// one), then builds its UI and world and starts; while it is the current one it gets the frames
    /// and the left mouse button. It is kept across scene loads.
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
            if (_current != null)
            {
                _current.Clear();
            }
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
            if (!_started)
            {
                return;
            }
            _current.Update(Time.deltaTime);
            if (Input.GetMouseButtonDown(0))
            {
                _current.OnMouseDown(new SceneObj());
            }
            if (Input.GetMouseButtonUp(0))
            {
                _current.OnMouseUp(new SceneObj());
            }
        }

        void LateUpdate()
        {
            if (_started)
            {
                _current.LateUpdate(Time.deltaTime);
            }
        }

        void FixedUpdate()
        {
            if (_started)
            {
                _current.FixedUpdate(Time.fixedDeltaTime);
            }
        }
    }
}
