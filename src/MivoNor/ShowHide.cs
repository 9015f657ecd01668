/*
 * Each frame, switches the target on only while at least one non-null menu panel has its own
 * active flag set.
 */
using UnityEngine;

namespace MivoNor
{
    public class ShowHide : MonoBehaviour
    {
        public GameObject[] menu;
        public GameObject target;
        private bool anyMenuOpen;

        private void Update()
        {
            // Reset every frame so the target turns off once all panels close.
            anyMenuOpen = false;

            //target is active while any menu is open
            foreach (GameObject panel in menu)
            { if (panel != null) if (panel.activeSelf) { anyMenuOpen = true; } }

            target.SetActive(anyMenuOpen);
        }
    }
}
