using UnityEngine;

namespace RalvoRo
{
    /// <summary>
    /// Places world-anchored popups: they are laid out for 1920x1080 and scaled to the screen.
    /// </summary>
    public static class UIUtil
    {
        public static void SetScale(Transform trans)
        {
            float scale = Mathf.Min(Screen.width / 1920f, Screen.height / 1080f);
            trans.localScale = new Vector3(scale, scale, 1);
        }

        /// <summary>
        /// Puts a UI object at a screen point plus an offset.
        /// </summary>
        public static void SetUIPos(GameObject ui, Vector3 screenPos, Vector2 offset)
        {
            ui.transform.position = new Vector3(screenPos.x + offset.x, screenPos.y + offset.y, ui.transform.position.z);
        }
    }
}
