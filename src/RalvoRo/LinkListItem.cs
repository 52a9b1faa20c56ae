/*
 * Empty MonoBehaviour with no fields or methods; it adds no behaviour.
 */
using RalvoRo;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace RalvoRo
{
    public class LinkListItem : MonoBehaviour
    {
    }
}
