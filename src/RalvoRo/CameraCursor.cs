/*
 * Holds a texture set in the inspector.
 */
using UnityEngine;

namespace RalvoRo
{
    public class CameraCursor : MonoBehaviour {
        public Texture2D _texture;
    }
}
