using System;
using System.Collections;
using UnityEngine;

namespace RalvoRo
{
    /// <summary>
    /// A state of the player, one a Unity scene: it loads (async holds the scene load once started),
    /// then builds its world and UI and starts, and is updated and told of clicks while current.
    /// </summary>
    public abstract class IScene
    {
        protected AsyncOperation async;

        public abstract IEnumerator Load();
        public abstract void PrepareLoad();
        public abstract void Clear();
        public abstract Boolean IsEnd();
        public abstract void BuildUI();
        public abstract void BuildWorld();
        public abstract void Start();
        public abstract void Update(float deltaTime);
        public abstract void LateUpdate(float deltaTime);
        public abstract void FixedUpdate(float deltaTime);
        public abstract void OnMouseDown(SceneObj objScene);
        public abstract void OnMouseUp(SceneObj objScene);
    }
}
