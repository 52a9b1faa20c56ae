/*
 * Demo check for an Accordion: a coroutine fails if the first item is not open, then toggles the
 * items in turn and quits.
 */
namespace UIWidgets.Tests
{
    using System.Collections;
    using System.Collections.Generic;
    using UIWidgets;
    using UnityEngine;
    using UnityEngine.UI;

    /// <summary>
    /// Simple smoke test for demo.
    /// </summary>
    public class SmokeTest : MonoBehaviour
    {
        [SerializeField]
        Accordion accordion;

        // Use this for initialization
        void Start()
        {
            
        }

        IEnumerator SimpleCheck()
        {
            yield return new WaitForSeconds(5);
                    
            var items = accordion.Items;
                    
            // Runs after a 5 second wait. Both the item's Open flag and its content object's
            // active state must be true.
            if (!(accordion.Items[0].Open && accordion.Items[0].ContentObject.activeSelf))
            {
                throw new UnityException("Overview is not active!");
            }

            foreach (var item in items)
            {
                // The item named Exit is never toggled. Each toggle is followed by a 5 second
                // wait.
                if (((UnityEngine.Object)item.ToggleObject).name != "Exit")
                {
                    accordion.ToggleItem(item);
                    yield return new WaitForSeconds(5);
                }
            }

            Application.Quit();
        }
    }
}
